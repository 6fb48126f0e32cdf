using UnityEngine;
using System.Collections;

public class SlowTimeHandler : MonoBehaviour {

	// real seconds to slow time down to a stop (and back up again)
	public float scaleTime = 0.5f;

	// slows time to a stop; combos give it back after, menus leave it stopped until they unpause
	public void StartScaleTimeToStop (bool returnTime) {
		StopAllCoroutines ();
		StartCoroutine (ScaleTimeToStop (returnTime));
	}

	IEnumerator ScaleTimeToStop (bool returnTime) {
		float startScale = Time.timeScale;
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < startTime + scaleTime) {
			float scale = Mathf.Lerp (startScale, 0, (Time.realtimeSinceStartup - startTime) / scaleTime);
			Time.timeScale = scale;
			yield return null;
			// unpaused while slowing down (a quick buy or exit): time goes on
			if (Time.timeScale > scale) yield break;
		}
		Time.timeScale = 0;

		if (returnTime) {
			startTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < startTime + scaleTime) {
				Time.timeScale = Mathf.Lerp (0, 1, (Time.realtimeSinceStartup - startTime) / scaleTime);
				yield return null;
			}
			Time.timeScale = 1;
		}
	}

	public void HardStopTime () {
		StopAllCoroutines ();
		Time.timeScale = 0;
	}
}
