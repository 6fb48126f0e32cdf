/*
 * Pressing plays the button animation with a candy sound. At the end, a player holding at least
 * the level's saveMeCost in candy gets the purchase animation on the character, and otherwise the
 * in-game candy store opens.
 */
using UnityEngine;

public class OneMorePopButtonAnimationEvents : MonoBehaviour {

	public CharacterAnimationEvents characterAnimator;
	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	void OnEnable() {
	
	}	

	public void PlayAnimation() {
		this.thisAnimator.SetTrigger ("Press");
		Management.instance.GetSoundManager ().PlayCandyMagic ();
	}

	public void EndOfAnimation() {
		thisAnimator.SetTrigger ("End");
		// Example: 10 candy against a cost of 10 buys; 9 candy opens the store.
		if (Management.instance.GetPlayerManager ().playerCandyTotal >= Management.instance.GetLevelManager ().saveMeCost) {
			characterAnimator.PlayPurchasePopAnimation ();
		} else {
			Management.instance.GetActivationManager ().Activate (Management.instance.GetStoreManager ().gameCandyStore);
		}

	}
}
