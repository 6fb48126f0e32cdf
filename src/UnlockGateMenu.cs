/*
 * Shows a star-cost unlock prompt for currentStargate and forwards the player's confirmation to
 * that gate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockGateMenu : MonoBehaviour {

	public StarGateBehavior currentStargate;
	
	public Text message;


	public void OnConfirmedUnlock()
	{
		currentStargate.OnConfirmedUnlock();
	}

	public void RefreshDisplay()
	{
		message.text = "Unlock gate for "+currentStargate.starCost.ToString()+" stars?";
	}
}
