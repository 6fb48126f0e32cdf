/*
 * Runs a gate that blocks the next level group until the player spends stars on it. On Start and
 * on every enable it reads the saved gate flag for levelGroupLocked. A value of 1 hides the gate
 * and shows the next group's button and the open image; any other value loads the cost and shows
 * the player's total against it. UnlockGate sends the player to the unlock menu or the locked
 * menu. OnConfirmedUnlock spends the stars, saves the gate and advances the map.
 */
using UnityEngine;
using UnityEngine.UI;


public class StarGateBehavior : MonoBehaviour {
	public GameObject lockedGate;
	public GameObject nextLevelGroupButton;
	public GameObject cost;
	public GameObject gateLockedMenu;
	public GameObject gateOpenImg;
	
	public Text gateCostGroupText;
	public Text gateCostMenuText;
	public int starCost;
	
	public int levelGroupLocked;
	
	public UnlockGateMenu unlockMenu;
	
	public bool isLocked;
	
	void Start () {
		if(Management.instance.GetPlayerManager().GetStarGateData(levelGroupLocked) == 1)
		{
			UnlockGateIfSavedUnlocked();
			// Only Start clears isLocked; the enable path leaves it unchanged.
			isLocked = false;
		}
		else {
			starCost = Management.instance.GetLevelManager().levelGateLockedCost[levelGroupLocked];
			// The label reads owned/cost, so 12 stars against a cost of 30 shows 12/30.
			gateCostGroupText.text = Management.instance.GetPlayerManager().playerStarScoreTotal.ToString() + "/" + starCost.ToString();
		}
	}

	void OnEnable()
	{
		if(Management.instance.GetPlayerManager().GetStarGateData(levelGroupLocked) == 1)
		{
			UnlockGateIfSavedUnlocked();
		}
		else {
			starCost = Management.instance.GetLevelManager().levelGateLockedCost[levelGroupLocked];
			gateCostGroupText.text = Management.instance.GetPlayerManager().playerStarScoreTotal.ToString() + "/" + starCost.ToString();
		}
	}
	
	public void OpenUnlockGateMenu()
	{
		Management.instance.GetSoundManager().PlayLocked();
				
		unlockMenu.currentStargate = this;
		unlockMenu.RefreshDisplay();
		unlockMenu.gameObject.SetActive(true);
	}
	
	public void UnlockGate()
	{
		// With enough stars, the unlock menu is pointed at this gate and refreshed before it is
		// shown. Otherwise the locked menu shows the same owned/cost text.
		if(Management.instance.GetPlayerManager().playerStarScoreTotal >= starCost)
		{
			unlockMenu.currentStargate = this;
			unlockMenu.RefreshDisplay();
			unlockMenu.gameObject.SetActive(true);
		}
		else {
			Management.instance.GetSoundManager().PlayLocked();
			
			gateLockedMenu.SetActive(true);
			gateCostMenuText.text = Management.instance.GetPlayerManager().playerStarScoreTotal.ToString() + "/" + starCost.ToString();
		}
	}
	
	public void RefreshGateCostToUI()
	{
		gateCostGroupText.text = Management.instance.GetPlayerManager().playerStarScoreTotal.ToString() + "/" + starCost.ToString();
	}
	
	public void OnConfirmedUnlock()
	{
		//save player star
		Management.instance.GetPlayerManager().playerStarScoreTotal -= starCost;
		// Saving right after the subtraction stores the reduced total, so 45 stars minus a cost of
		// 30 leaves 15.
		Management.instance.GetPlayerManager().SavePlayerStarScoreTotal();
		Management.instance.GetPlayerManager().SetPlayerStarScoreTotalToUI();
		
		Management.instance.GetSoundManager().PlayOpen();
		
		Management.instance.GetPlayerManager().SaveStarGateData(levelGroupLocked);
		gameObject.SetActive(false);
		nextLevelGroupButton.SetActive(true);
		
		gateOpenImg.SetActive(true);
		
		unlockMenu.gameObject.SetActive(false);
		
		Management.instance.GetMapManager().NextLevelGroup();
	}
	
	public void UnlockGateIfSavedUnlocked()
	{
		gameObject.SetActive(false);
		nextLevelGroupButton.SetActive(true);
		
		gateOpenImg.SetActive(true);
	}
	
	public void LockGate()
	{
		gameObject.SetActive(true);
		nextLevelGroupButton.SetActive(false);
		
		gateOpenImg.SetActive(false);
	}
}
