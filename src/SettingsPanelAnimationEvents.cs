/*
 * Abandons a level in progress and returns to the map. DespawnAllActiveGameObjects returns star,
 * unit, pop and candy effects to the pool, zeroes game points, takes one heart if any remain,
 * hides this object, ends the game and opens the map panel. Each holder is emptied the same way:
 * copy its children into a list, despawn the list, clear it, and repeat until the holder has no
 * children.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsPanelAnimationEvents : MonoBehaviour {

	public Animator canvasMap;
	public Animator settingsPanelAnimator;
	public ButtonAnimationEvents settingsButton;

	Animator thisAnimator;

	void Start () {

	}

	void OnEnable() {
	
	}	

	public void StartofAnimation() {
		
	}

	public void EndOfAnimationOpen() {
	
	}

	public void EndOfAnimationClosed (){
	
	}

	public void DespawnAllActiveGameObjects() {
		List<Transform> unitObjects = new List<Transform> ();
		List<Transform> poppingObjects = new List<Transform> ();
		List<Transform> candyObjects = new List<Transform> ();
		List<Transform> starObjects = new List<Transform> ();

		//Despawn Star PFX
		while (Management.instance.GetGameStateManager ().finalStarPfx.Count> 0) {
			foreach (Transform starGO in Management.instance.GetGameStateManager ().finalStarPfx) {
				PoolMaster.Despawn (starGO.gameObject);
			}
			Management.instance.GetGameStateManager ().finalStarPfx.Clear ();
		}

		//Despawn Star01 Pfx
		while (Management.instance.GetScorePfxManager ().sliderHandleReached01.transform.childCount > 0) {
			foreach (Transform starGO01 in Management.instance.GetScorePfxManager ().sliderHandleReached01.transform) {
				starObjects.Add (starGO01.transform);
			}
			foreach (Transform star01 in starObjects) {
				PoolMaster.Despawn (star01.gameObject);
			}
			starObjects.Clear ();
		}

		//Despawn Star02 Pfx
		while (Management.instance.GetScorePfxManager ().sliderHandleReached02.transform.childCount > 0) {
			foreach (Transform starGO02 in Management.instance.GetScorePfxManager ().sliderHandleReached02.transform) {
				starObjects.Add (starGO02.transform);
			}
			foreach (Transform star02 in starObjects) {
				PoolMaster.Despawn (star02.gameObject);
			}
			starObjects.Clear ();
		}

		//Despawn Star03 Pfx
		while (Management.instance.GetScorePfxManager ().sliderHandleReached03.transform.childCount > 0) {
			foreach (Transform starGO03 in Management.instance.GetScorePfxManager ().sliderHandleReached03.transform) {
				starObjects.Add (starGO03.transform);
			}
			foreach (Transform star03 in starObjects) {
				PoolMaster.Despawn (star03.gameObject);
			}
			starObjects.Clear ();
		}

		// Despawn Unit Objects
		while (Management.instance.GetLevelManager().unitGO.transform.childCount > 0) {
			foreach (Transform unitGO in Management.instance.GetLevelManager().unitGO.transform) {
				// A unit with exactly one child has that child despawned first. A unit with two or
				// more children keeps them, and only the unit itself is despawned below.
				if (unitGO.childCount == 1) {
					PoolMaster.Despawn (unitGO.GetChild (0).gameObject);
				} 
				unitObjects.Add (unitGO.transform);
			}

			foreach (Transform baseUnit in unitObjects) {
				PoolMaster.Despawn (baseUnit.gameObject);
			}
			unitObjects.Clear ();

		}

		// Despawn popping Objects
		while (Management.instance.GetLevelManager().popPfxHolder.transform.childCount > 0) {
			foreach (Transform popObject in Management.instance.GetLevelManager().popPfxHolder.transform) {
				poppingObjects.Add (popObject.transform);
			}
			foreach (Transform popPfxObject in poppingObjects) {
				PoolMaster.Despawn (popPfxObject.gameObject);
			}
			poppingObjects.Clear ();
		}

		// Despawn candy Objects
		while (Management.instance.GetScorePfxManager ().candyHolder.transform.childCount > 0) {
			foreach (Transform candyPfxGO in Management.instance.GetScorePfxManager ().candyHolder.transform) {
				candyObjects.Add (candyPfxGO.transform);
			}
			foreach (Transform candyPfx in candyObjects) {
				PoolMaster.Despawn (candyPfx.gameObject);
			}
			candyObjects.Clear ();
		}

		// Points are reset before EndGame runs.
		Management.instance.GetPlayerManager ().playerGamePointTotal = 0;

		// Leaving costs a heart. At 0 hearts nothing is taken, so the total does not go below zero
		// here.
		if (Management.instance.GetPlayerManager ().playerHeartTotal > 0) {
			Management.instance.GetPlayerManager ().SubtractHeart ();
			Management.instance.GetPlayerManager ().SetPlayerHeartTotalToUI ();
			
		} 
		// The method keeps running after the object is hidden, so the calls that follow still
		// execute.
		this.gameObject.SetActive (false);
		Management.instance.GetGameStateManager().EndGame (false,false);
		Management.instance.GetScreenManager ().OpenPanel (canvasMap);
	}
}
