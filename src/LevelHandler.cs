using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelHandler : MonoBehaviour {

	//level data
	public TextAsset csvFile;
	public int[] unitCount;
	public int[] unitFireCount;
	public int[] unitZapCount;
	public int[] unitPushCount;
	public int[] unitPullCount;
	public int[] unitMultiCount;
	public int[] unitMiniCount;
	public int[] starScore01;
	public int[] starScore02;
	public int[] starScore03;
	public int[] candyScore;
	public int[] candyDropAmount;
	public int[] numIceForScore;
	public string[] boostData;
	public string[] propData;

	//stars needed to open each level group's gate
	public int[] levelGateLockedCost = new int[] { 0, 6 };

	//points
	public int regPopPoint = 10;
	public int miniPopPoint = 5;
	public int firePopPoint = 20;
	public int zapPopPoint = 20;
	public int pushPopPoint = 20;
	public int pullPopPoint = 20;
	public int multiPopPoint = 10;
	public int bombPopPoint = 30;
	public int propPoint = 15;
	public int comboActive = 1;

	//economy
	public int saveMeCost = 5;
	public int candyForRateMeAmount = 10;
	public int freeCandyVideoAmount = 5;
	public float heartRechargeRate = 300f;
	public int boost0UnlockLevel = 2;
	public int boost1UnlockLevel = 4;
	public int boost2UnlockLevel = 6;

	//current level
	public string selectedLevel = "0";
	public int level;

	//scene
	public GameObject popPfxHolder;
	public GameObject unitGO;
	public GameObject gameCanvas;
	public GameObject propsHolder;
	public GameObject spawnHolder;
	public GameObject defaultAreaGO;
	public PropSpawnHandler propSpawner;

	//called from Management before the player data is loaded
	public void LoadLevelData () {
		string[,] grid = DownloadNImport.ParseCSV (csvFile.text);
		int levelCount = grid.GetLength (1);

		unitCount = new int[levelCount];
		unitFireCount = new int[levelCount];
		unitZapCount = new int[levelCount];
		unitPushCount = new int[levelCount];
		unitPullCount = new int[levelCount];
		unitMultiCount = new int[levelCount];
		unitMiniCount = new int[levelCount];
		starScore01 = new int[levelCount];
		starScore02 = new int[levelCount];
		starScore03 = new int[levelCount];
		candyScore = new int[levelCount];
		candyDropAmount = new int[levelCount];
		numIceForScore = new int[levelCount];
		boostData = new string[levelCount];
		propData = new string[levelCount];

		for (int i = 0; i < levelCount; i++) {
			unitCount [i] = int.Parse (grid [1, i]);
			unitFireCount [i] = int.Parse (grid [2, i]);
			unitZapCount [i] = int.Parse (grid [3, i]);
			unitPushCount [i] = int.Parse (grid [4, i]);
			unitPullCount [i] = int.Parse (grid [5, i]);
			unitMultiCount [i] = int.Parse (grid [6, i]);
			unitMiniCount [i] = int.Parse (grid [7, i]);
			starScore01 [i] = int.Parse (grid [8, i]);
			starScore02 [i] = int.Parse (grid [9, i]);
			starScore03 [i] = int.Parse (grid [10, i]);
			candyScore [i] = int.Parse (grid [11, i]);
			candyDropAmount [i] = int.Parse (grid [12, i]);
			numIceForScore [i] = int.Parse (grid [13, i]);
			boostData [i] = grid [14, i];
			propData [i] = grid [42, i];	//row 43, the same cell LevelPropCsvPullHandler reads
		}
	}

	public int GetLevelCount () {
		return propData.Length;
	}

	public int GetCurrentLevel () {
		return level;
	}

	//a map level button's onClick: the level to play and the start-level menu's title
	public void SelectLevel (int levelNum) {
		selectedLevel = levelNum.ToString ();
		Management.instance.GetStartLevelMenuManager ().startLevelTitle.text = "Level " + (levelNum + 1).ToString ();
	}

	//the level picked on the map (or by the FTUE)
	public void SetCurrentLevel () {
		level = int.Parse (selectedLevel);
	}

	//isFromMap: true from the map's play button and the FTUE, false on replay and next level
	public void StartLevel (bool isFromMap) {
		PlayerHandler player = Management.instance.GetPlayerManager ();
		GameStateHandler gameState = Management.instance.GetGameStateManager ();

		ResetLevel ();
		Management.instance.GetTimeManager ().UnPauseGame ();
		gameState.GameStateToPlay ();
		gameState.DeactivateWinLoseText ();
		gameState.buttonsGameAnimator.SetBool ("Open", false);
		gameState.pointsBar.SetActive (true);

		player.SetSliderMaxValue ();
		player.ResetPopCounts ();

		//props and spawn boxes, then the popplers in their boxes
		propSpawner.SpawnProps (level);
		SpawnUnits ("regPoppling", unitCount [level]);
		SpawnUnits ("miniPoppling", unitMiniCount [level]);
		SpawnUnits ("multiPoppling", unitMultiCount [level]);
		SpawnUnits ("firePoppling", unitFireCount [level]);
		SpawnUnits ("zapPoppling", unitZapCount [level]);
		SpawnUnits ("pushPoppling", unitPushCount [level]);
		SpawnUnits ("pullPoppling", unitPullCount [level]);

		//only popplers tagged "Poppler" (regular and mini) count down numPopLeft when popped
		player.numPopLeft = unitCount [level] + unitMiniCount [level];

		Management.instance.GetStartLevelMenuManager ().SetBoostCostsToUI ();
		SetTutorials ();

		if (isFromMap) {
			Management.instance.GetSoundManager ().SwitchToGameMusic ();
		}
	}

	//clears what a play of the level leaves behind: ice popplers still coming, props and spawn boxes
	public void ResetLevel () {
		StopAllCoroutines ();
		ClearHolder (propsHolder);
		ClearHolder (spawnHolder);
	}

	public void NextLevelClicked () {
		bool isLastInGroup = IsLastInGroup ();
		Management.instance.GetGameStateManager ().EndGame (true, isLastInGroup);

		if (isLastInGroup) {
			//the next group waits behind its star gate, back to the map's level selection
			ResetLevel ();
			Management.instance.GetGameStateManager ().GameStateToMap ();
			Management.instance.GetScreenManager ().OpenPanel (Management.instance.GetScreenManager ().canvasAnimators [1]);
		} else {
			selectedLevel = (level + 1).ToString ();
			SetCurrentLevel ();
			Management.instance.GetPlayerManager ().SetPlayerStarScoreTotalToUI ();
			Management.instance.GetPlayerManager ().isLevelRepeat = false;
			StartLevel (false);
		}
	}

	//bought boosts fly in from the bottom of the play area
	public void InstantiateBoosts (BoostButtonBehavior boost) {
		//the purchase panel stopped time, play goes on as they fly in
		Management.instance.GetTimeManager ().UnPauseGame ();
		RectTransform area = defaultAreaGO.GetComponent<RectTransform> ();
		Vector3 startPos = new Vector3 (area.localPosition.x, area.localPosition.y - area.rect.height / 2, 0);

		for (int i = 0; i < boost.boostNumber; i++) {
			Vector3 endPos = RandomPointIn (area);

			if (boost.isBombBoost) {
				PopplerBombBehavior bomb = SpawnUnit ("bombPoppling", startPos).GetComponent<PopplerBombBehavior> ();
				bomb.isBoost = true;
				bomb.ReleaseBoost (startPos, endPos);
			} else if (boost.isFireBoost) {
				PopplerFireBehavior fire = SpawnUnit ("firePoppling", startPos).GetComponent<PopplerFireBehavior> ();
				fire.isBoost = true;
				fire.ReleaseBoost (startPos, endPos);
			} else if (boost.isZapBoost) {
				PopplerZapBehavior zap = SpawnUnit ("zapPoppling", startPos).GetComponent<PopplerZapBehavior> ();
				zap.isBoost = true;
				zap.ReleaseBoost (startPos, endPos);
			} else if (boost.isPushBoost || boost.isPullBoost) {
				PopplerPushPullBehavior pushPull = SpawnUnit (boost.isPushBoost ? "pushPoppling" : "pullPoppling", startPos).GetComponent<PopplerPushPullBehavior> ();
				pushPull.isBoost = true;
				pushPull.ReleaseBoost (startPos, endPos);
			}
		}
	}

	//the popplers a melted ice block lets out, one after the other
	public IEnumerator InstantiateIcePopplers (int count, Vector3 localPosition, string popplingType) {
		if (popplingType == "regPoppling" || popplingType == "miniPoppling") {
			Management.instance.GetPlayerManager ().numPopLeft += count;
		}

		for (int i = 0; i < count; i++) {
			SpawnUnit (popplingType, localPosition);
			Management.instance.GetPlayerManager ().isPopping = true;
			yield return new WaitForSeconds (0.1f);
		}
	}

	void SpawnUnits (string popplingType, int count) {
		for (int i = 0; i < count; i++) {
			SpawnUnit (popplingType, SpawnPoint (popplingType));
		}
	}

	//takes a poppler from its pool and puts it on the board, regular ones get their look (mini, regular or mega)
	GameObject SpawnUnit (string popplingType, Vector3 localPosition) {
		GameObject go = null;

		if (popplingType == "regPoppling" || popplingType == "miniPoppling" || popplingType == "multiPoppling") {
			PopplerManager.PopplerSize size = PopplerManager.PopplerSize.Regular;
			if (popplingType == "miniPoppling") {
				size = PopplerManager.PopplerSize.Mini;
			} else if (popplingType == "multiPoppling") {
				size = PopplerManager.PopplerSize.Mega;
			}
			go = PoolMaster.SpawnRandomReference ("Poppling", Vector3.zero, Quaternion.identity);
			go.GetComponent<PopplerScript> ().SetPopplerProperties (PopplerManager.Instance.GetRandomPoppler (size));
		} else {
			go = PoolMaster.SpawnReference ("PopplingsSpecial", ReturnSpecialReference (popplingType));
		}

		go.transform.SetParent (unitGO.transform, false);
		go.transform.localPosition = localPosition;

		//bombs only move once given a direction
		if (popplingType == "bombPoppling") {
			go.GetComponent<PopplerBombBehavior> ().SetDirection ();
		}
		return go;
	}

	string ReturnSpecialReference (string popplingType) {
		switch (popplingType) {
		case "firePoppling":
			return "PopplerFire";
		case "zapPoppling":
			return "PopplerZap";
		case "bombPoppling":
			return "PopplerBomb";
		case "pushPoppling":
			return "PopplerPush";
		case "pullPoppling":
			return "PopplerPull";
		default:
			Debug.Log ("No poppler for " + popplingType);
			return null;
		}
	}

	//a random point in a spawn box for this kind, else in a box for anything, else in the play area
	Vector3 SpawnPoint (string popplingType) {
		List<RectTransform> boxes = new List<RectTransform> ();
		List<RectTransform> anythingBoxes = new List<RectTransform> ();

		foreach (Transform child in spawnHolder.transform.GetChild (level)) {
			SpawnBoxHandler box = child.GetComponent<SpawnBoxHandler> ();
			if (box.isAnything) {
				anythingBoxes.Add (child.GetComponent<RectTransform> ());
			} else if (IsBoxFor (box, popplingType)) {
				boxes.Add (child.GetComponent<RectTransform> ());
			}
		}

		if (boxes.Count == 0) {
			boxes = anythingBoxes;
		}
		if (boxes.Count == 0) {
			return RandomPointIn (defaultAreaGO.GetComponent<RectTransform> ());
		}
		return RandomPointIn (boxes [Random.Range (0, boxes.Count)]);
	}

	bool IsBoxFor (SpawnBoxHandler box, string popplingType) {
		switch (popplingType) {
		case "regPoppling":
			return box.isReg;
		case "firePoppling":
			return box.isFire;
		case "zapPoppling":
			return box.isZap;
		case "pushPoppling":
			return box.isPush;
		case "pullPoppling":
			return box.isPull;
		case "multiPoppling":
			return box.isMulti;
		case "miniPoppling":
			return box.isMini;
		default:
			return false;
		}
	}

	Vector3 RandomPointIn (RectTransform area) {
		float x = Random.Range (-area.rect.width / 2, area.rect.width / 2);
		float y = Random.Range (-area.rect.height / 2, area.rect.height / 2);
		return new Vector3 (area.localPosition.x + x, area.localPosition.y + y, 0);
	}

	//removes the spawned props and spawn boxes of every level
	void ClearHolder (GameObject holder) {
		List<Transform> props = new List<Transform> ();
		foreach (Transform levelHolder in holder.transform) {
			foreach (Transform prop in levelHolder) {
				props.Add (prop);
			}
		}
		foreach (Transform prop in props) {
			prop.SetParent (null, false);
			Destroy (prop.gameObject);
		}
	}

	//the last level of a map group (its button sits under another group than the next level's)
	bool IsLastInGroup () {
		LevelScoreImgHandler levelStarGO = Management.instance.GetLevelStarGOManager ();
		if (level + 1 >= GetLevelCount ()) {
			return true;
		}
		return levelStarGO.levels [level].imgs [0].transform.parent != levelStarGO.levels [level + 1].imgs [0].transform.parent;
	}

	//tutorials: the first pop on level 0, boosts where the first boost unlocks, minis where they come
	void SetTutorials () {
		PlayerHandler player = Management.instance.GetPlayerManager ();
		if (level == 0) {
			player.SetTutorialData (player.GetTutorialData () == 1);
		} else if (level == boost0UnlockLevel) {
			player.TurnOnBoostFTUE ();
		} else if (unitMiniCount [level] > 0) {
			player.TurnOnMinisFTUE ();
		} else {
			player.SetTutorialData (false);
		}
	}
}
