using UnityEngine;

public class TrailRendererHelper : MonoBehaviour {

	// clear the trail so the pooled one doesn't streak from where it was last
	public void StartResetTrail () {
		ParticleSystem trail = GetComponent<ParticleSystem> ();
		trail.Stop ();
		trail.Clear ();
	}
}
