/*
 * Plays the Press animation on a button and fires End when the clip ends, with no other action.
 */
using UnityEngine;

public class OkBtnAnimationEvents : MonoBehaviour {


	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	void OnEnable() {
	
	}	

	public void StartofAnimation() {
		
	}

	public void PlayAnimation() {
		this.thisAnimator.SetTrigger ("Press");
	
	
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");
	}
}
