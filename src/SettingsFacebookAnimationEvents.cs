/*
 * When the press animation ends, reopens the Facebook login and then plays the map settings
 * button's animation.
 */
using UnityEngine;

public class SettingsFacebookAnimationEvents : MonoBehaviour {

	public ButtonAnimationEvents mapSettingsButtonAnimationEvents;

	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	public void PlayAnimation() {
		this.thisAnimator.SetTrigger ("Press");
	}

	public void EndOfAnimation() {
		this.thisAnimator.SetTrigger("End");
		Management.instance.GetFaceBookHandler ().ReopenLogin ();
		this.mapSettingsButtonAnimationEvents.PlayAnimation ();
	}
}
