/*
 * At the end of the press animation, runs the rate-me flow and sends an analytics event labelled
 * with the current level number.
 */
using UnityEngine;

public class RateMeBtnAnimationEvents : MonoBehaviour {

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
		Management.instance.GetRateMeManager ().RateMe ();
		string levelNumString = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
		// The event uses the same text for category and action, the level as its label and -1 as
		// its value.
		GoogleAnalytics.Client.SendEventHit("RateMeBribePost24hrs", levelNumString, "RateMeBribePost24hrs", -1);
	}
}
