/*
 * Restarts the current level from the results screen once the replay button's press animation
 * ends. It resets the level, game state, score UI and pop counts, then starts the level again
 * marked as a repeat.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayLevelBtnAnimationEvents : MonoBehaviour {

	public GameObject resultsMenu;
	public GameObject startLevelMenu;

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
		thisAnimator.SetTrigger ("End");
		Management.instance.GetActivationManager ().Deactivate (this.resultsMenu);
		Management.instance.GetLevelManager ().ResetLevel ();
		Management.instance.GetGameStateManager ().EndGame (false,false);
		// Disabling the Animator and toggling its object off and back on returns the third canvas
		// animator to its entry state, so the Open trigger below plays from the start.
		Management.instance.GetScreenManager ().canvasAnimators[2].enabled = false;
		Management.instance.GetScreenManager ().canvasAnimators[2].gameObject.SetActive (false);
		Management.instance.GetScreenManager ().canvasAnimators[2].gameObject.SetActive (true);
		Management.instance.GetScreenManager ().canvasAnimators[2].enabled = true;
		Management.instance.GetScreenManager ().canvasAnimators[2].SetTrigger ("Open");
		Management.instance.GetPlayerManager ().SetPlayerStarScoreTotalToUI ();
		Management.instance.GetPlayerManager ().ResetPopCounts ();
		Management.instance.GetGameStateManager().buttonsGameAnimator.SetBool("Open",false);
		// Raised before StartLevel(false) runs.
		Management.instance.GetPlayerManager ().isLevelRepeat = true;
		Management.instance.GetLevelManager ().StartLevel (false);
	}
}
