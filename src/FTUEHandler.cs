/*
 * Runs the scripted first-play tutorial. It starts the tutorial level, spawns popplings from the
 * pool at fixed anchor spots with set directions, and flags chosen units on their PopplerBehavior.
 * Each tutorial step shows its panel and then calls HardStopTime on the slow-time manager, so play
 * freezes while the panel is up. Most steps wait a short delay in a coroutine before doing this.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FTUEHandler : MonoBehaviour {
	/// <summary>
	/// Only cleared by SetIsFTUEActiveFalse in this class.
	/// </summary>
	public bool isFTUEActive;
	public GameObject pfxUIHolderGame;
	/// <summary>
	/// The anchoredPosition of each slot is copied into a spawned unit's localPosition under
	/// unitGO, so these are read as coordinates in unitGO's space.
	/// </summary>
	public RectTransform ftueSpawnPos01;
	public RectTransform ftueSpawnPos02;
	public RectTransform ftueSpawnPos03;
	public RectTransform ftueSpawnPos04;
	public RectTransform ftueSpawnPos05;

	public GameObject FTUEIntroBG;
	public GameObject FTUEOnePop;
	public GameObject FTUEChainPop;
	public GameObject FTUESpecialPop;
	public GameObject FTUESpecialPopEffect;
	public GameObject FTUEPropBurnChain;
	public GameObject FTUEChainOver;
	public GameObject FTUEStarReached;
	public GameObject FTUECandyScore;
	public GameObject FTUEUseCandyForSpell;
	public GameObject tapToContinueText;
	public Button tapToContinueButton;
	public FTUECandyGift ftueCandyGift;
	public GameObject candyGiftIcon;
	public GameObject FTUEMapHolder;
	public GameObject FTUEGameHolder;
	public GameObject FTUEFirstPopHolder;

	public void SetIsFTUEActiveFalse(){
		isFTUEActive = false;
	}

	/// <summary>
	/// selectedLevel must be set to "0" before SetCurrentLevel so that level becomes current. The
	/// level is then marked as not a repeat, the panel on canvasAnimators index 2 is opened, and
	/// StartLevel(true) runs last.
	/// </summary>
	public void FTUEFirstPop(){
		Management.instance.GetLevelManager ().selectedLevel = "0";
		Management.instance.GetLevelManager ().SetCurrentLevel ();
		
		
		Management.instance.GetPlayerManager ().isLevelRepeat = false;
		Management.instance.GetScreenManager ().OpenPanel (Management.instance.GetScreenManager ().canvasAnimators [2]);
		Management.instance.GetLevelManager ().StartLevel (true);
	}

	public void TurnOnSelectBoostTapToCont(){
		tapToContinueText.SetActive (true);
		tapToContinueButton.interactable = true;
	}

	public void IncrementFTUECandyTotal(){
		// Only copies the player manager's current playerCandyTotal into the gift label; the total
		// itself is not changed here.
		ftueCandyGift.playerCandy.text = Management.instance.GetPlayerManager ().playerCandyTotal.ToString ();
	}

	public void SpawnOnePoppling(){
		// SetParent with worldPositionStays false keeps the spawn's local values, so localPosition
		// set next is measured under unitGO.
		GameObject go = PoolMaster.SpawnRandomReference( "Poppling", Vector3.zero, Quaternion.identity );
		if( go != null ){
			go.transform.SetParent(Management.instance.GetLevelManager().unitGO.gameObject.transform, false);
			go.transform.localPosition = ftueSpawnPos01.anchoredPosition;
		}

		// Each unit gets a random Regular-size poppler look, is sent "Down" and is flagged
		// isFTUEUnit01.
		go.GetComponent<PopplerScript> ().SetPopplerProperties (PopplerManager.Instance.GetRandomPoppler (PopplerManager.PopplerSize.Regular));
		go.GetComponent<PopplerBehavior> ().SetFTUEDirection("Down");
		go.GetComponent<PopplerBehavior>().isFTUEUnit01 = true;
	}
	
	public void StartSpawnMultiplePopplings(){
		StartCoroutine (SpawnMultiplePopplings ());
	}

	/// <summary>
	/// Waits 1 s, then spawns four units one second apart, about 5 s in all. Unit 0 goes to slot 02
	/// heading Down and is flagged isFTUEUnit02. Units 1 to 3 go to slots 03 to 05 heading Right,
	/// RightDown and LeftDown.
	/// </summary>
	IEnumerator SpawnMultiplePopplings(){
		yield return new WaitForSeconds (1.0f);

		for (int i = 0; i < 4; i++) {
			GameObject go = PoolMaster.SpawnRandomReference( "Poppling", Vector3.zero, Quaternion.identity );
			if( go != null ){
				go.transform.SetParent(Management.instance.GetLevelManager().unitGO.gameObject.transform, false);
			}
			go.GetComponent<PopplerScript> ().SetPopplerProperties (PopplerManager.Instance.GetRandomPoppler (PopplerManager.PopplerSize.Regular));

			if(i == 0){
				go.transform.localPosition = ftueSpawnPos02.anchoredPosition;
				go.GetComponent<PopplerBehavior>().isFTUEUnit02 = true;
				go.GetComponent<PopplerBehavior>().SetFTUEDirection("Down");
			}else if(i == 1){
				go.transform.localPosition = ftueSpawnPos03.anchoredPosition;
				go.GetComponent<PopplerBehavior>().SetFTUEDirection("Right");
			}else if(i == 2){
				go.transform.localPosition = ftueSpawnPos04.anchoredPosition;
				go.GetComponent<PopplerBehavior>().SetFTUEDirection("RightDown");
			}else if(i == 3){
				go.transform.localPosition = ftueSpawnPos05.anchoredPosition;
				go.GetComponent<PopplerBehavior>().SetFTUEDirection("LeftDown");
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	public void SpawnBoostFTUEUnits(){
		// Pooled pop effects under popPfxHolder are despawned before ten new units are spawned.
		if(Management.instance.GetLevelManager ().popPfxHolder.transform.childCount > 0){
			for(int i = 0; i < Management.instance.GetLevelManager ().popPfxHolder.transform.childCount; i++){
				PoolMaster.Despawn(Management.instance.GetLevelManager ().popPfxHolder.transform.GetChild (i).gameObject);
			}
		}
		for (int i = 0; i < 10; i++) {
			GameObject go = PoolMaster.SpawnRandomReference( "Poppling", Vector3.zero, Quaternion.identity );
			if( go != null ){
				go.transform.SetParent(Management.instance.GetLevelManager().unitGO.gameObject.transform, false);
				// All ten units start at unitGO's origin.
				go.transform.localPosition = Vector3.zero;
			}
			go.GetComponent<PopplerScript> ().SetPopplerProperties (PopplerManager.Instance.GetRandomPoppler (PopplerManager.PopplerSize.Regular));

			// Only the sixth unit (i == 5) is flagged isFTUEUnit05.
			if(i == 5){
				go.GetComponent<PopplerBehavior>().isFTUEUnit05 = true;
			}
		}
	}

	public void EnableUnit01FTUE(){
		StartCoroutine (DelayEnableUnit01FTUE ());
	}

	/// <summary>
	/// The delayed steps share one pattern: wait 0.5 s of scaled time, then show the panel and
	/// hard-stop time. Scaled time still runs during the wait, so the freeze comes after it.
	/// </summary>
	IEnumerator DelayEnableUnit01FTUE(){
		yield return new WaitForSeconds (0.5f);
		FTUEOnePop.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}

	public void EnableUnit02FTUE(){
		StartCoroutine (DelayEnableUnit02FTUE ());
	}

	IEnumerator DelayEnableUnit02FTUE(){
		yield return new WaitForSeconds (0.5f);
		FTUEChainPop.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}

	public void EnableUnitFirePoppling(){
		StartCoroutine (DelayEnableUnitFirePoppling ());
	}

	IEnumerator DelayEnableUnitFirePoppling(){
		yield return new WaitForSeconds (0.5f);
		FTUESpecialPop.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}

	public void EnableSpecialPopEffect(){
		StartCoroutine (DelayEnableSpecialPopEffect ());
	}

	IEnumerator DelayEnableSpecialPopEffect(){
		// Pop effects are despawned at once, before the 0.5 s delay.
		for(int i = 0; i < Management.instance.GetLevelManager ().popPfxHolder.transform.childCount; i++){
			PoolMaster.Despawn(Management.instance.GetLevelManager ().popPfxHolder.transform.GetChild (i).gameObject);
		}
		yield return new WaitForSeconds (0.5f);
		FTUESpecialPopEffect.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}

	public void EnableUnit05FTUE(){
		StartCoroutine (DelayEnableUnit05FTUE ());
	}
	
	IEnumerator DelayEnableUnit05FTUE(){
		yield return new WaitForSeconds (0.5f);
		FTUEPropBurnChain.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}

	/// <summary>
	/// Unlike the steps above, this step and the star step show their panel and stop time at once,
	/// with no delay.
	/// </summary>
	public void EnableChainOverFTUE(){
		FTUEChainOver.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}

	public void EnableStarReachedFTUE(){
		FTUEStarReached.SetActive (true);
		Management.instance.GetSlowTimeManager ().HardStopTime ();
	}
}
