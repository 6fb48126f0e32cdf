/*
 * Runs the boost purchase panel: it shows the selected boost's amount, cost and icon, puts preview
 * copies of that boost in a cage, and charges candy when the player buys it. SetBoostData reads
 * currentBoost and sets boostName, and SpawnCageBoosts later uses that name to pick which pooled
 * prefab to place. Enabling the panel calls the slow-time manager and fills the cage if a boost is
 * set. Buying or disabling the panel despawns everything under cageSpawnPosition. currentBoost
 * must be assigned before the panel is enabled or bought from.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BoostPurchasePanelBehavior : MonoBehaviour {

	public GameObject boostPurchasePanel;
	public GameObject scoreBar;
	public GameObject emptyBoostImg;
	public GameObject bombBoostImg;
	public GameObject fireBoostImg;
	public GameObject zapBoostImg;
	public GameObject pushBoostImg;
	public GameObject pullBoostImg;
	public Text boostAmount;
	public Text boostCost;
	/// <summary>
	/// The boost button whose boostNumber, boostCost and type flags this panel shows and sells;
	/// SetBoostData and SpawnCageBoosts both read it.
	/// </summary>
	public BoostButtonBehavior currentBoost;

	/// <summary>
	/// One of "Empty", "Bomb", "Fire", "Zap", "Push" or "Pull", as set by SetBoostData;
	/// SpawnCageBoosts matches it exactly and the analytics label starts with it.
	/// </summary>
	public string boostName;

	/// <summary>
	/// Parent for the caged previews; DespawnCageBoosts clears every child it has, whatever spawned
	/// it.
	/// </summary>
	public GameObject cageSpawnPosition;
	
	private void OnEnable() {
		Management.instance.GetSlowTimeManager().StartScaleTimeToStop(false);

		// Without a selected boost there is nothing to preview, so the cage stays empty.
		if (currentBoost != null) {
			SpawnCageBoosts();
		}
	}

	/// <summary>
	/// Spawns boostNumber pooled copies of the named boost under the cage; for example "Fire" with
	/// boostNumber 3 places three PopplerFire objects. A count of 1 and the loop give the same
	/// result, a count of 0 or less spawns nothing, and "Empty" or any unmatched name spawns
	/// nothing.
	/// </summary>
	public void SpawnCageBoosts() {
		int numToSpawn = currentBoost.boostNumber;
		string typeToSpawn = boostName.ToString();

		if (typeToSpawn == "Bomb") {
			if (numToSpawn == 1) {
				// The spawn position is the cage's own localPosition, and SetParent with false
				// keeps the object's local values instead of its world placement under the new
				// parent.
				var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerBomb", cageSpawnPosition.transform.localPosition);
				if (spawnedPoppler != null) {
					spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);
					
					// The layer and sorting layer set here are the ones DespawnCageBoosts sets
					// back to 8 and 0 on cage children that have exactly one child.
					spawnedPoppler.layer = 13;
					spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
				}
			}
			else {
				for (var i = 0; i < numToSpawn; i++) {
					var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerBomb", cageSpawnPosition.transform.localPosition);
					if (spawnedPoppler != null) {
						spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);
						
						spawnedPoppler.layer = 13;
						spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
					}
				}
			}
		}
		else if (typeToSpawn == "Fire") {
			if (numToSpawn == 1) {
				// Fire, Zap, Push and Pull previews also get zero velocity so the pooled body does
				// not move inside the cage; the bomb branch leaves velocity alone.
				var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerFire", cageSpawnPosition.transform.localPosition);
				if (spawnedPoppler != null) {
					spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

					spawnedPoppler.layer = 13;
					spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
					spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				}
			}
			else {
				for (var i = 0; i < numToSpawn; i++) {
					var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerFire", cageSpawnPosition.transform.localPosition);
					if (spawnedPoppler != null) {
						spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

						spawnedPoppler.layer = 13;
						spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
						spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
				}
			}
		}
		else if (typeToSpawn == "Zap") {
			if (numToSpawn == 1) {
				var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerZap", cageSpawnPosition.transform.localPosition);
				if (spawnedPoppler != null) {
					spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

					spawnedPoppler.layer = 13;
					spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
					spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				}
			}
			else {
				for (var i = 0; i < numToSpawn; i++) {
					var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerZap", cageSpawnPosition.transform.localPosition);
					if (spawnedPoppler != null) {
						spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

						spawnedPoppler.layer = 13;
						spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
						spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
				}
			}
		}
		else if (typeToSpawn == "Push") {
			if (numToSpawn == 1) {
				var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerPush", cageSpawnPosition.transform.localPosition);
				if (spawnedPoppler != null) {
					spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

					spawnedPoppler.layer = 13;
					spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
					spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				}
			}
			else {
				for (var i = 0; i < numToSpawn; i++) {
					var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerPush", cageSpawnPosition.transform.localPosition);
					if (spawnedPoppler != null) {
						spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

						spawnedPoppler.layer = 13;
						spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
						spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
				}
			}
		}
		else if (typeToSpawn == "Pull") {
			if (numToSpawn == 1) {
				var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerPull", cageSpawnPosition.transform.localPosition);
				if (spawnedPoppler != null) {
					spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

					spawnedPoppler.layer = 13;
					spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
					// Unscaled update mode lets the Pull animator run whatever Time.timeScale is,
					// and the "Cage" trigger selects its caged animation.
					spawnedPoppler.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
					spawnedPoppler.GetComponent<Animator>().SetTrigger("Cage");
					spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				}
			}
			else {
				for (var i = 0; i < numToSpawn; i++) {
					var spawnedPoppler = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerPull", cageSpawnPosition.transform.localPosition);
					if (spawnedPoppler != null) {
						spawnedPoppler.transform.SetParent(cageSpawnPosition.transform, false);

						spawnedPoppler.layer = 13;
						spawnedPoppler.GetComponent<SpriteRenderer>().sortingLayerID = 5;
						spawnedPoppler.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
						spawnedPoppler.GetComponent<Animator>().SetTrigger("Cage");
						spawnedPoppler.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes every child of the cage and returns it to the pool. It collects the children into a
	/// list first, because despawning while iterating the transform directly would change the set
	/// being walked. The outer while repeats until childCount reaches zero.
	/// </summary>
	public void DespawnCageBoosts() {
		List<Transform> cageChildList = new List<Transform>();
		
		while (cageSpawnPosition.transform.childCount > 0) {
			foreach (Transform cageChild in cageSpawnPosition.transform) {
				cageChildList.Add(cageChild.transform);
			}

			foreach (Transform cageChild in cageChildList) {
				// A cage child with exactly one child of its own gets layer and sorting values
				// reset, and that inner child is despawned first, before the child itself.
				if (cageChild.childCount == 1) {
					cageChild.gameObject.layer = 8;
					cageChild.GetComponent<SpriteRenderer>().sortingLayerID = 0;
					PoolMaster.Despawn(cageChild.GetChild(0).gameObject);
				}

				PoolMaster.Despawn(cageChild.gameObject);
			}

			cageChildList.Clear();
		}
	}

	/// <summary>
	/// Fills the panel from currentBoost. The type flags are tested in the order empty, bomb, fire,
	/// zap, push, pull, and the first true one wins: its icon is the only one shown and boostName
	/// gets its label. If no flag is set, only a log is written and the icons and boostName keep
	/// their previous state.
	/// </summary>
	public void SetBoostData(GameObject button) {
		boostAmount.text = currentBoost.boostNumber.ToString();
		boostCost.text = currentBoost.boostCost.ToString();
		if (currentBoost.isEmptyBoost) {
			emptyBoostImg.SetActive(true);
			bombBoostImg.SetActive(false);
			fireBoostImg.SetActive(false);
			zapBoostImg.SetActive(false);
			pushBoostImg.SetActive(false);
			pullBoostImg.SetActive(false);
			boostName = "Empty";
		}
		else if (currentBoost.isBombBoost) {
			emptyBoostImg.SetActive(false);
			bombBoostImg.SetActive(true);
			fireBoostImg.SetActive(false);
			zapBoostImg.SetActive(false);
			pushBoostImg.SetActive(false);
			pullBoostImg.SetActive(false);
			boostName = "Bomb";
		}
		else if (currentBoost.isFireBoost) {
			emptyBoostImg.SetActive(false);
			bombBoostImg.SetActive(false);
			fireBoostImg.SetActive(true);
			zapBoostImg.SetActive(false);
			pushBoostImg.SetActive(false);
			pullBoostImg.SetActive(false);
			boostName = "Fire";
		}
		else if (currentBoost.isZapBoost) {
			emptyBoostImg.SetActive(false);
			bombBoostImg.SetActive(false);
			fireBoostImg.SetActive(false);
			zapBoostImg.SetActive(true);
			pushBoostImg.SetActive(false);
			pullBoostImg.SetActive(false);
			boostName = "Zap";
		}
		else if (currentBoost.isPushBoost) {
			emptyBoostImg.SetActive(false);
			bombBoostImg.SetActive(false);
			fireBoostImg.SetActive(false);
			zapBoostImg.SetActive(false);
			pushBoostImg.SetActive(true);
			pullBoostImg.SetActive(false);
			boostName = "Push";
		}
		else if (currentBoost.isPullBoost) {
			emptyBoostImg.SetActive(false);
			bombBoostImg.SetActive(false);
			fireBoostImg.SetActive(false);
			zapBoostImg.SetActive(false);
			pushBoostImg.SetActive(false);
			pullBoostImg.SetActive(true);
			boostName = "Pull";
		}
		else {
			Debug.Log("No Boost Type Selected!");
		}
	}
	
	/// <summary>
	/// Buys the current boost if the player's candy covers it. For example, a total of 50 and a
	/// cost of 30 leaves 20, which is saved and shown before the level manager instantiates the
	/// boosts. Otherwise the candy store is opened and nothing is charged.
	/// </summary>
	public void BuyBoost() {
		if (Management.instance.GetPlayerManager().playerCandyTotal >= currentBoost.boostCost) {
			Management.instance.GetPlayerManager().playerCandyTotal = Management.instance.GetPlayerManager().playerCandyTotal - currentBoost.boostCost;		
			Management.instance.GetPlayerManager().SavePlayerCandyScore ();
			Management.instance.GetPlayerManager().SetPlayerCandyTotalToUI();
			Management.instance.GetLevelManager().InstantiateBoosts(currentBoost);
			boostPurchasePanel.SetActive(false);
			
			// The button's type is reset to 0 only when the FTUE game object is inactive, so
			// during the FTUE the button keeps its boost.
			if (currentBoost != null && !Management.instance.GetPlayerManager().FTUEGame.activeSelf) {
				currentBoost.SetBoostType(0);
			}
			DespawnCageBoosts();

			String sceneName = Management.instance.GetLevelManager().GetCurrentLevel().ToString();

			// The label combines name, amount and cost as read from the UI texts, for example
			// "Bomb/Amount:3/Cost:30".
			GoogleAnalytics.Client.SendEventHit("PurchaseBoost", sceneName, boostName + "/Amount:" + boostAmount.text + "/Cost:" + boostCost.text, -1);
		}
		else {
			Management.instance.GetStoreManager().gameCandyStore.SetActive(true);
		}
	}

	/// <summary>
	/// Closing the panel in any way also empties the cage, so previews never outlive it.
	/// </summary>
	private void OnDisable() {
		boostPurchasePanel.SetActive (false);
		
		DespawnCageBoosts();
	}
}
