/*
 * When the unlock button's press animation ends, fires End and tells the unlock gate menu that the
 * unlock was confirmed.
 */
using UnityEngine;

public class UnlockButtonAnimationEvents : MonoBehaviour {

	public UnlockGateMenu unlockGateMenuScript;

	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	public void PlayAnimation() {
		this.thisAnimator.SetTrigger ("Press");


	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");
		this.unlockGateMenuScript.OnConfirmedUnlock ();



	}
}
