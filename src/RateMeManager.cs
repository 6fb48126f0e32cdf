using UnityEngine;
using UnityEngine.UI;
using System;

public class RateMeManager : MonoBehaviour {

	public GameObject rateMePopup;
	public Text messageText;
	public GameObject rewardHolder;
	public Image rewardIcon;
	public Text rewardText;
	public string noBribeMessage = "Enjoying the game? Please rate us!";

	private IRateMeCompatible compatibleController;
	private Action<double> onUserRated;
	private double bribe;

	void Start () {
		compatibleController = Management.instance.GetRateMeHandler ();
	}

	// popup with a reward for rating
	public void Show (string message, Sprite rewardIconSprite, string rewardString, Action<double> onUserRatedCallback, double bribeAmount) {
		if (compatibleController.DidUserRateAppYet ()) {
			return;
		}

		onUserRated = onUserRatedCallback;
		bribe = bribeAmount;

		messageText.text = message;
		rewardIcon.sprite = rewardIconSprite;
		rewardText.text = rewardString;
		rewardHolder.SetActive (true);
		rateMePopup.SetActive (true);
	}

	public void ShowNoBribe () {
		if (compatibleController.DidUserRateAppYet ()) {
			return;
		}

		onUserRated = null;
		bribe = 0;

		messageText.text = noBribeMessage;
		rewardHolder.SetActive (false);
		rateMePopup.SetActive (true);
	}

	// the user agreed to rate: give the reward and send them to the store
	public void RateMe () {
		if (onUserRated != null) {
			onUserRated (bribe);
			onUserRated = null;
		}
		compatibleController.OnUserRatedPreventFurtherRating ();
		OpenStorePage ();
		Hide ();
	}

	// rating without a reward, straight to the store
	public void NoRewardsRateMe () {
		onUserRated = null;
		compatibleController.OnUserRatedPreventFurtherRating ();
		OpenStorePage ();
	}

	public void Hide () {
		rateMePopup.SetActive (false);
	}

	void OpenStorePage () {
		// the store page is the device's, not the game's
		Debug.Log ("RateMe: opening the store page to rate the app");
	}
}
