/*
 * Plays the win/lose text animation each time the object is enabled and hides the multiplier. The
 * end event disables the Animator, so OnEnable turns it back on first.
 */
using UnityEngine;

public class WinLoseTextAnimationEvents : MonoBehaviour {

	public Animator thisAnimator;

	void OnEnable() {
		thisAnimator.enabled = true;
		this.thisAnimator.SetTrigger ("Press");
		Management.instance.GetScorePfxManager ().HideMultiplier ();
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");
		this.thisAnimator.enabled = false;

	
		
	}
}
