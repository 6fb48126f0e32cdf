/*
 * When the press animation ends, this closes the save-me menu, resumes the paused game and hides
 * the score multiplier. PlayAnimation starts it with the Press trigger, and the clip's end event
 * calls EndOfAnimation.
 */
using UnityEngine;

public class GiveUpButtonAnimationEvents : MonoBehaviour {

	public GameObject saveMeMenu;

	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	void OnEnable() {
	
	}	

	public void PlayAnimation() {
		this.thisAnimator.SetTrigger ("Press");
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");
		Management.instance.GetActivationManager ().Deactivate (this.saveMeMenu);
		Management.instance.GetGameStateManager ().UnPauseGame ();
		Management.instance.GetScorePfxManager ().HideMultiplier ();
	}
}
