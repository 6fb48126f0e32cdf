/*
 * Music on/off toggle. The stored MusicVolume decides the starting state, and PlayAnimation flips
 * isOff and the sound manager's isMusicOff together. The clip end events start or stop the menu or
 * game music, depending on isMapSettings, and save the volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMusicAnimationEvents : MonoBehaviour {

	public Animator thisAnimator;
	public bool isMapSettings;
	public bool isOff;

	// Use this for initialization
	void Start () {

		// Defaults to 0.25 when nothing is stored. Only an exact 0 starts the toggle off; any
		// other value leaves isOff as it is.
		float musicSettings = PlayerPrefs.GetFloat ("MusicVolume",0.25f);
		if (musicSettings == 0) {
			thisAnimator.SetTrigger ("InitOff");
			isOff = true;
			Management.instance.GetSoundManager ().isMusicOff = true;
		}
	}

	/// <summary>
	/// Repeats the check from Start on each enable.
	/// </summary>
	void OnEnable() {

		float musicSettings = PlayerPrefs.GetFloat ("MusicVolume",0.25f);
		if (musicSettings == 0) {
			thisAnimator.SetTrigger ("InitOff");
			isOff = true;
			Management.instance.GetSoundManager ().isMusicOff = true;
		}
	}

	public void PlayAnimation() {
	
		// Which trigger fires depends on the state before the flip.
		if (isOff == true) {
			thisAnimator.SetTrigger ("Off");
			isOff = false;
			Management.instance.GetSoundManager ().isMusicOff = false;
		} else {
			thisAnimator.SetTrigger ("On");
			isOff = true;
			Management.instance.GetSoundManager ().isMusicOff = true;
		}
	
	}

	public void EndOfAnimationOn() {
		if (isMapSettings == true) {
			Management.instance.GetSoundManager ().PlayMenuMusic ();
		} else {
			Management.instance.GetSoundManager ().PlayGameMusic ();
		}
		// 0.25 is saved for on and 0 for off, matching the value Start treats as off.
		Management.instance.GetSoundManager ().SaveMusicSetting(0.25f);
	}

	public void EndOfAnimationOff() {
		if (isMapSettings == true) {
			Management.instance.GetSoundManager ().StopMenuMusic ();

		} else {
			Management.instance.GetSoundManager ().StopGameMusic ();
		}
		Management.instance.GetSoundManager ().SaveMusicSetting(0f);
	}
}
