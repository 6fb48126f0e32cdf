/*
 * On enable, scores the level and, when the saved-score check returns a positive count, saves the
 * score and adds that many stars to the map; then the rate button shows instead of the save
 * button.
 */
using UnityEngine;

public class OnResultsMenuEnable : MonoBehaviour {

	public GameObject rateMeBtn;
	public GameObject saveMeBtn;

	void OnEnable () {
		PlayerHandler playerManager = Management.instance.GetPlayerManager ();

		// save the level's stars, only the new ones go to the total
		playerManager.GetCurrentScore ();
		playerManager.SetFakeStarScoreTotal ();
		int newStars = playerManager.CheckStarScoreAgainstSavedScore ();
		if (newStars > 0) {
			playerManager.SavePlayerScoreInScoreHandler ();
			playerManager.AddStarScoreTotalToMapUI (newStars);
		}

		rateMeBtn.SetActive (true);
		saveMeBtn.SetActive (false);
	}

	public void ShowSaveMeBtn () {
		rateMeBtn.SetActive (false);
		saveMeBtn.SetActive (true);
	}
}
