/*
 * Plays the points text animation once per run. The flag blocks repeat Start triggers until the
 * end event or a re-enable clears it, and the end event also restores the text colour.
 */
using UnityEngine;

public class PlayerGamePointsAnimationEvents : MonoBehaviour {
	
	Animator thisAnimator;
	bool isAnimating;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	void OnEnable() {
		isAnimating = false;
	}	

	public void StartofAnimation() {
		// Calls made while the animation is running are ignored.
		if (isAnimating == false) {
			this.thisAnimator.SetTrigger ("Start");
			isAnimating = true;
		}
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");	
		isAnimating = false;
		Management.instance.GetScorePfxManager ().ReturnPlayerGamePointsTextColor ();
	}
}
