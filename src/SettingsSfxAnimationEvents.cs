/*
 * Sound effects on/off toggle. The stored SfxVolume decides the starting state, and PlayAnimation
 * flips isOff and the sound manager's isSfxOff together. The end events set every effect level,
 * save it and, when turning on, play a pop.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsSfxAnimationEvents : MonoBehaviour {

	public Animator thisAnimator;
	public bool isOff;

	// Use this for initialization
	void Start () {
		// Replaces the Inspector-assigned Animator with the one on this object.
		thisAnimator = this.gameObject.GetComponent<Animator> ();	

		// Defaults to 1 when nothing is stored; only an exact 0 starts the toggle off.
		float sfxSettings = PlayerPrefs.GetFloat ("SfxVolume",1f);
		if (sfxSettings == 0) {
			thisAnimator.SetTrigger ("InitOff");
			isOff = true;
			Management.instance.GetSoundManager ().isSfxOff = true;
		}
	}

	void OnEnable() {
		
		float sfxSettings = PlayerPrefs.GetFloat ("SfxVolume",1f);
		if (sfxSettings == 0) {
			thisAnimator.SetTrigger ("InitOff");
			isOff = true;
			Management.instance.GetSoundManager ().isSfxOff = true;
		}
	}	

	public void PlayAnimation(){
		
		if (isOff == true) {
			thisAnimator.SetTrigger ("On");
			isOff = false;
			Management.instance.GetSoundManager ().isSfxOff = false;
		} else {
			thisAnimator.SetTrigger ("Off");
			isOff = true;
			Management.instance.GetSoundManager ().isSfxOff = true;
		}


	}

	public void EndOfAnimationOn() {
		Management.instance.GetSoundManager ().SetAllSfxLevels(1f);
		Management.instance.GetSoundManager ().SaveSfxSettings(1f);
		// Played after the levels have been set back to 1.
		Management.instance.GetSoundManager ().PlayPop ();
	}

	public void EndOfAnimationOff() {
		Management.instance.GetSoundManager ().SetAllSfxLevels(0f);
		Management.instance.GetSoundManager ().SaveSfxSettings(0f);
	}
}
