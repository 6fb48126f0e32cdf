/*
 * Toggles an in-game settings panel held as this object's first child; the sound, music, blank and
 * exit buttons only log their press.
 */
using UnityEngine;

public class GameSettingsButtonBehavior : MonoBehaviour {

	private GameObject mPannelHolder;

	void Awake(){

		// The panel is the first child, so the child order in the hierarchy matters.
		mPannelHolder = transform.GetChild (0).gameObject;

		if (!mPannelHolder) {
			Debug.LogError("Could not find the settings holder for in game settings!");
		}
	}
	
	public void EnableSettingsPannel () {
		// Each call flips the panel between shown and hidden.
		if (mPannelHolder.activeSelf) {
			mPannelHolder.SetActive(false);
		}
		else {
			mPannelHolder.SetActive(true);
		}
	}
	
	public void SoundButton(){
			Debug.Log("Sound button pressed!");			
	}
	
	public void MusicButton(){
			Debug.Log("Music button pressed!");
	}
	
	public void BlankButton(){
			Debug.Log("Blank button pressed!");
	}
	
	public void ExitButton(){
			Debug.Log("Exit button pressed!");
	}	
}
