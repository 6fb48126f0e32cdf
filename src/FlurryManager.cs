/*
 * Gives a lazily found or created single instance, and reports a level's end as a Unity log line
 * with its level, result and stars.
 */
using UnityEngine;

public class FlurryManager : MonoBehaviour {

	public enum FlurryFirstTimeCheckPoints {
		Cancelled,
		Failed,
		Successful
	}

	static FlurryManager instance = null;
	public static FlurryManager Instance {
		get {
			// An existing component in the scene is used first; a new object named FlurryManager
			// is created only when none is found.
			if (!instance) {
				instance = FindObjectOfType (typeof(FlurryManager)) as FlurryManager;
				if (!instance) {
					GameObject GO = new GameObject ("FlurryManager");
					instance = GO.AddComponent<FlurryManager> ();
				}
			}
			return instance;
		}
	}

	// flurry itself is not part of the game: report the event
	public void LogLevelEnd (FlurryFirstTimeCheckPoints result, int starScore) {
		string level = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		Debug.Log ("Flurry LevelEnd: level " + level + ", " + result.ToString () + ", stars " + starScore.ToString ());
	}
}
