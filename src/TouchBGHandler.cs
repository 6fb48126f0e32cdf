/*
 * Turns taps on the game background into pop placements. In first-time-user mode a tap only
 * records its position, and FTUEPositionPopOnButtonClick later spends a pop there. In play mode,
 * each tap with pops left spends one at once, and a tap with none left shows a no-pops message
 * unless a win, lose, results or save-me panel is up. DeployPopper spawns the pooled pop effect
 * and logs the time into the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TouchBGHandler : MonoBehaviour, IPointerClickHandler {
	public RectTransform bgGameRT;
	public Camera gameCamera;
	public Camera gameUICamera;

	public bool isFTUE;
	public Vector3 FTUETouchPos = Vector3.zero;
	public GameObject currentUserPosPop;

	public GameObject winText;
	public GameObject loseText;
	public GameObject resultsPanel;
	public GameObject saveMePanel;
	/// <summary>
	/// Holds the output of the latest screen-to-local conversion and is shared by both tap
	/// branches.
	/// </summary>
	public Vector2 wP = Vector2.zero;

	public void OnPointerClick (PointerEventData data) {
		if (isFTUE == true) {
			// This branch converts through gameUICamera, while the play branch uses gameCamera.
			RectTransformUtility.ScreenPointToLocalPointInRectangle (bgGameRT, data.position, gameUICamera, out wP);
			FTUETouchPos = new Vector3 (wP.x, wP.y, 0);

		} else if (Management.instance.GetGameStateManager ().CheckIfInPlayMode () == true &&
			Management.instance.GetPlayerManager ().playerPopCount >= 1) {

			if (Management.instance.GetSettingsManager ().gameSettingsPanel.activeSelf == true) {
				Management.instance.GetSettingsManager ().gameSettingsPanel.SetActive (false);
			}

			// A pop is spent only when the conversion succeeds, that is, when the tap ray meets
			// the background rect's plane; otherwise the tap does nothing beyond closing the
			// settings panel.
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle (bgGameRT, data.position, gameCamera, out wP)) {
				Vector3 lP = new Vector3 (wP.x, wP.y, 0);
				Management.instance.GetCharacterHandler ().PlayFirstTouchAnimation (lP);
				Management.instance.GetPlayerManager ().playerPopCount--;
				Management.instance.GetPlayerManager ().isPopping = true;
			}
		} else if (Management.instance.GetGameStateManager ().CheckIfInPlayMode () == true && Management.instance.GetPlayerManager ().playerPopCount == 0 &&
			winText.activeSelf == false && loseText.activeSelf == false && resultsPanel.activeSelf == false &&
			saveMePanel.activeSelf == false) {
			Management.instance.GetCharacterHandler ().TurnOnNoPopsMsg ();
		}
	}

	/// <summary>
	/// Uses the stored FTUE position, or Vector3.zero if no tap was recorded, and decrements
	/// playerPopCount without checking it first.
	/// </summary>
	public void FTUEPositionPopOnButtonClick() {
		Management.instance.GetCharacterHandler ().PlayFirstTouchAnimation (FTUETouchPos);
		Management.instance.GetPlayerManager ().playerPopCount--;
		Management.instance.GetPlayerManager ().isPopping = true;
	}

	public void DeployPopper(Vector3 lP) {
		// The effect is spawned at the origin and then parented with worldPositionStays false, so
		// lP is applied in the holder's local space. If the pool returns null, the effect is
		// skipped but the event is still sent.
		GameObject popperPfx = PoolMaster.SpawnReference ("PopPfxUserPop", "PopPfxUser", Vector3.zero);
		if (popperPfx != null) {
			popperPfx.transform.SetParent (Management.instance.GetLevelManager ().popPfxHolder.transform, false);
			popperPfx.transform.localPosition = lP;		
		}

		//SendEvent:
		string popTime = Management.instance.GetTimeManager ().ReturnCurrentTimeSinceLevelStart ();
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("LevelTimeBeforePopPlaced", lvlStr, popTime + " seconds", GoogleAnalytics.Client.Dimension.None);

	}

}
