/*
 * Keeps the map manager's isMoving flag true only while this group's animation runs: the clip's
 * start event raises it, and its end event or any re-enable lowers it.
 */
using UnityEngine;

public class LevelGroupAnimationEvents : MonoBehaviour {

	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	

	}

	void OnEnable () {
		Management.instance.GetMapManager ().isMoving = false;
	}

	public void StartofAnimation() {
		Management.instance.GetMapManager ().isMoving = true;
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");
		// Disabling the Animator after End stops it from playing further until something enables
		// it again.
		this.thisAnimator.enabled = false;
		Management.instance.GetMapManager ().isMoving = false;
	}
}
