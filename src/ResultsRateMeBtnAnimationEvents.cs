/*
 * Rate-me button on the results screen with two variants chosen by the time manager: the post-24
 * objects offer a candy reward and the pre-24 ones do not.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsRateMeBtnAnimationEvents : MonoBehaviour {

	public GameObject pre24Objects;
	public GameObject post24Objects;

	public Text freeCandyAmountText;

	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	void OnEnable() {
		// Example: a reward amount of 5 shows "+5".
		freeCandyAmountText.text = "+"+ Management.instance.GetLevelManager().candyForRateMeAmount;
		// Checked again on every enable, so the variant shown follows the current time state.
		if (Management.instance.GetTimeManager ().CheckIsPost24Behavior () == true) {
			pre24Objects.SetActive (false);
			post24Objects.SetActive (true);
		} else {
			pre24Objects.SetActive (true);
			post24Objects.SetActive (false);
		}
	}	

	public void PlayAnimation() {
		this.thisAnimator.SetTrigger ("Press");
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger ("End");
		// Reads the isPost24Behavior field instead of rerunning the check, so the branch follows
		// whatever value the field holds when the animation ends.
		if (Management.instance.GetTimeManager ().isPost24Behavior == true) {
			Management.instance.GetRateMeHandler ().RateMeWithCandy ();
		} else {
			// Without the reward, this runs the plain rate-me, shows the save-me button again and
			// logs the level to analytics.
			Management.instance.GetRateMeManager ().NoRewardsRateMe ();
			Management.instance.GetRateMeHandler().onResultsScript.ShowSaveMeBtn();
			string levelNumString = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
			GoogleAnalytics.Client.SendEventHit("RateMeNoBribePre24hrs", levelNumString, "RateMeNoBribePre24hrs", -1);
		}
	}
}
