/*
 * Drives one boost slot button. SetBoostType maps a type code from 0 to 5 onto exactly one visible
 * icon, one true flag, the button's interactable state and whether the count label shows.
 * PlayBoostAnimation later reads those flags to play the press animation on whichever icon is
 * showing, so SetBoostType must run first. SetBoostAmount and SetBoostCost only record values, and
 * the amount is also written to the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostButtonBehavior : MonoBehaviour {

	/// <summary>
	/// Count label, hidden when the slot is empty (type 0) and shown for types 1 to 5.
	/// </summary>
	public Text boostAmount;
	public GameObject emptyBoostImg;
	public GameObject bombBoostImg;
	public GameObject fireBoostImg;
	public GameObject zapBoostImg;
	public GameObject pushBoostImg;
	public GameObject pullBoostImg;

	/// <summary>
	/// After a valid SetBoostType call exactly one of these flags is true; an out-of-range call
	/// leaves them as they were.
	/// </summary>
	public bool isEmptyBoost;
	public bool isBombBoost;
	public bool isFireBoost;
	public bool isZapBoost;
	public bool isPushBoost;
	public bool isPullBoost;
	/// <summary>
	/// Set only through SetBoostAmount, which keeps it equal to the label text.
	/// </summary>
	public int boostNumber;
	public int boostCost;



	/// <summary>
	/// Tests the flags in the order bomb, fire, zap, push, pull and plays the first match, so an
	/// empty slot, or one never given a type, plays nothing.
	/// </summary>
	public void PlayBoostAnimation() {
		if(this.isBombBoost == true){
			this.bombBoostImg.GetComponent<BoostButtonAnimationEvents> ().PlayAnimation ();
		} else if (this.isFireBoost == true) {
			this.fireBoostImg.GetComponent<BoostButtonAnimationEvents> ().PlayAnimation ();
		} else if (this.isZapBoost == true) {
			this.zapBoostImg.GetComponent<BoostButtonAnimationEvents> ().PlayAnimation ();
		} else if (this.isPushBoost == true) {
			this.pushBoostImg.GetComponent<BoostButtonAnimationEvents> ().PlayAnimation ();
		} else if (this.isPullBoost == true) {
			this.pullBoostImg.GetComponent<BoostButtonAnimationEvents> ().PlayAnimation ();
		}


	}

	/// <summary>
	/// Codes are 0 empty, 1 bomb, 2 fire, 3 zap, 4 push and 5 pull. For example, SetBoostType(3)
	/// activates only zapBoostImg, sets only isZapBoost, makes the Button interactable and shows
	/// the count.
	/// </summary>
	public void SetBoostType(int type) {
		if (type == 0) {
			this.emptyBoostImg.SetActive (true);
			this.bombBoostImg.SetActive (false);
			this.fireBoostImg.SetActive (false);
			this.zapBoostImg.SetActive (false);
			this.pushBoostImg.SetActive(false);
			this.pullBoostImg.SetActive(false);
			this.isEmptyBoost = true;
			this.isBombBoost = false;
			this.isFireBoost = false;
			this.isZapBoost = false;
			this.isPushBoost = false;
			this.isPullBoost = false;
			// The empty slot cannot be pressed and shows no count.
			this.GetComponent<Button> ().interactable = false;
			this.boostAmount.gameObject.SetActive (false);
		}
		else if(type == 1){
			this.emptyBoostImg.SetActive (false);
			this.bombBoostImg.SetActive (true);
			this.fireBoostImg.SetActive (false);
			this.zapBoostImg.SetActive (false);
			this.pushBoostImg.SetActive(false);
			this.pullBoostImg.SetActive(false);
			this.isEmptyBoost = false;
			this.isBombBoost = true;
			this.isFireBoost = false;
			this.isZapBoost = false;
			this.isPushBoost = false;
			this.isPullBoost = false;
			this.GetComponent<Button> ().interactable = true;
			this.boostAmount.gameObject.SetActive (true);
		}
		else if(type == 2){
			this.emptyBoostImg.SetActive (false);
			this.bombBoostImg.SetActive (false);
			this.fireBoostImg.SetActive (true);
			this.zapBoostImg.SetActive (false);
			this.pushBoostImg.SetActive(false);
			this.pullBoostImg.SetActive(false);
			this.isEmptyBoost = false;
			this.isBombBoost = false;
			this.isFireBoost = true;
			this.isZapBoost = false;
			this.isPushBoost = false;
			this.isPullBoost = false;
			this.GetComponent<Button> ().interactable = true;
			this.boostAmount.gameObject.SetActive (true);
		}
		else if(type == 3){
			this.emptyBoostImg.SetActive (false);
			this.bombBoostImg.SetActive (false);
			this.fireBoostImg.SetActive (false);
			this.zapBoostImg.SetActive (true);
			this.pushBoostImg.SetActive(false);
			this.pullBoostImg.SetActive(false);
			this.isEmptyBoost = false;
			this.isBombBoost = false;
			this.isFireBoost = false;
			this.isZapBoost = true;
			this.isPushBoost = false;
			this.isPullBoost = false;
			this.GetComponent<Button> ().interactable = true;
			this.boostAmount.gameObject.SetActive (true);
		}
		else if(type == 4){
			this.emptyBoostImg.SetActive (false);
			this.bombBoostImg.SetActive (false);
			this.fireBoostImg.SetActive (false);
			this.zapBoostImg.SetActive (false);
			this.pushBoostImg.SetActive(true);
			this.pullBoostImg.SetActive(false);
			this.isEmptyBoost = false;
			this.isBombBoost = false;
			this.isFireBoost = false;
			this.isZapBoost = false;
			this.isPushBoost = true;
			this.isPullBoost = false;
			this.GetComponent<Button> ().interactable = true;
			this.boostAmount.gameObject.SetActive (true);
		}
		else if(type == 5){
			this.emptyBoostImg.SetActive (false);
			this.bombBoostImg.SetActive (false);
			this.fireBoostImg.SetActive (false);
			this.zapBoostImg.SetActive (false);
			this.pushBoostImg.SetActive(false);
			this.pullBoostImg.SetActive(true);
			this.isEmptyBoost = false;
			this.isBombBoost = false;
			this.isFireBoost = false;
			this.isZapBoost = false;
			this.isPushBoost = false;
			this.isPullBoost = true;
			this.GetComponent<Button> ().interactable = true;
			this.boostAmount.gameObject.SetActive (true);
		}
		else {
			// Any other code, such as 6 or -1, only logs, and the images, flags and button keep
			// their previous state.
			Debug.Log ("selected poppling type out of range!");
		}

	}

	/// <summary>
	/// Example: SetBoostAmount(4) shows "4" and stores 4.
	/// </summary>
	public void SetBoostAmount(int amount) {

		this.boostAmount.text = amount.ToString();
		this.boostNumber = amount;
	
	}

	/// <summary>
	/// Stores the cost only, and nothing on screen changes.
	/// </summary>
	public void SetBoostCost(int cost){
	
		this.boostCost = cost;
	}



}
