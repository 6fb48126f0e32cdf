/*
 * Shows one of up to eight poppling child objects on an ice block, chosen by a set of type flags
 * that are read from or written to a CSV type number. ApplyCSVType turns a number string such as
 * "3" into a single true flag. EnablePopplingType then maps the first true flag to listIndex and
 * popplingTypeString and activates only the matching entry of popplingTypes. OnEnable runs the
 * same selection again whenever the block is reused, and ReturnTypeForCSV turns the flags back
 * into the number string.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBlockSpawnsBehavior : MonoBehaviour {

	public List<GameObject> popplingTypes = new List<GameObject>();

	public int numberOfPopplings;
	public bool isReg, isFire, isZap, isBomb, isPush, isPull, isMulti, isMini;

	public string popplingTypeString;
	public int listIndex;

	void OnEnable(){
		collider2D.enabled = true;
		EnablePopplingType ();
	}

	public void ApplyCSVType (string typeNumString){
		// All flags are cleared first so only one can be true. A string outside "0" to "7" leaves
		// them all false, and listIndex then keeps its earlier value.
		isReg = isFire = isZap = isBomb = isPush = isPull = isMulti = isMini = false;
		if (typeNumString == "0") {
			isReg = true;
		}
		if (typeNumString == "1") {
			isFire = true;
		}
		if (typeNumString == "2") {
			isZap = true;
		}
		if (typeNumString == "3") {
			isBomb = true;
		}
		if (typeNumString == "4") {
			isPush = true;
		}
		if (typeNumString == "5") {
			isPull = true;
		}
		if (typeNumString == "6") {
			isMulti = true;
		}
		if (typeNumString == "7") {
			isMini = true;
		}
		EnablePopplingType ();
	}//end ApplyCSVType

	/// <summary>
	/// The checks run in the same order as EnablePopplingType, so the first true flag wins. For
	/// example, isFire gives "1". If no flag is true, the last listIndex is returned.
	/// </summary>
	public string ReturnTypeForCSV (){
		if (isReg) {
			listIndex = 0;
		} else if (isFire) {
			listIndex = 1;
		} else if (isZap) {
			listIndex = 2;
		} else if (isBomb) {
			listIndex = 3;
		} else if (isPush) {
			listIndex = 4;
		} else if (isPull) {
			listIndex = 5;
		} else if (isMulti) {
			listIndex = 6;
		} else if (isMini) {
			listIndex = 7;
		}
		return listIndex.ToString ();
	}//end ReturnTypeForCSV

	void EnablePopplingType(){
		
		if (isReg) {
			listIndex = 0;
			popplingTypeString = "regPoppling";
		} else if (isFire) {
			listIndex = 1;
			popplingTypeString = "firePoppling";
		} else if (isZap) {
			listIndex = 2;
			popplingTypeString = "zapPoppling";
		} else if (isBomb) {
			listIndex = 3;
			popplingTypeString = "bombPoppling";
		} else if (isPush) {
			listIndex = 4;
			popplingTypeString = "pushPoppling";
		} else if (isPull) {
			listIndex = 5;
			popplingTypeString = "pullPoppling";
		} else if (isMulti) {
			listIndex = 6; 
			popplingTypeString = "multiPoppling";
		} else if (isMini) {
			listIndex = 7;
			popplingTypeString = "miniPoppling";
		}
		
		// The object at listIndex is activated and every other entry is deactivated. For example,
		// listIndex 3 shows only popplingTypes[3]. If the list has fewer entries than listIndex +
		// 1, all of them end up inactive.
		for (int i = 0; i < popplingTypes.Count; i++) {
			if (i == listIndex) {
				popplingTypes [i].SetActive (true);
			} else {
				popplingTypes [i].SetActive (false);
			}
		}//end index for
	}//end EnablePopplingType();

}
