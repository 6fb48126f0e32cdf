using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapHandler : MonoBehaviour {

	public bool isMoving;

	// the map's level groups, each animator moves the map to its group
	public Animator[] levelGroups;
	public int currentLevelGroup;

	public void StartSetLevelGroupToLastPlayed () {
		StartCoroutine (SetLevelGroupToLastPlayed ());
	}

	IEnumerator SetLevelGroupToLastPlayed () {
		yield return null;

		// the group of the newest unlocked level, found when the map stars were loaded
		Animator lastPlayedGroup = Management.instance.GetPlayerManager ().levelGroup;
		int group = 0;
		for (int i = 0; i < levelGroups.Length; i++) {
			if (levelGroups[i] == lastPlayedGroup) {
				group = i;
			}
		}
		MoveToLevelGroup (group);
	}

	public void NextLevelGroup () {
		if (currentLevelGroup < levelGroups.Length - 1) {
			MoveToLevelGroup (currentLevelGroup + 1);
		}
	}

	void MoveToLevelGroup (int group) {
		currentLevelGroup = group;
		levelGroups[group].enabled = true;
		levelGroups[group].SetTrigger ("Move");
	}

	public void ActivateStarGatesOpened () {
		List<StarGateBehavior> gates = Management.instance.GetLevelStarGOManager ().gates;
		for (int i = 0; i < gates.Count; i++) {
			if (Management.instance.GetPlayerManager ().GetStarGateData (gates[i].levelGroupLocked) == 1) {
				gates[i].UnlockGateIfSavedUnlocked ();
			}
		}
	}
}
