using UnityEngine;
using UnityEngine.UI;

public class FTUECandyGift : MonoBehaviour {

	public Text playerCandy;
	public int candyAmount = 3;

	// the gift opens: its candies fly to the candy counter, the last one to arrive lets the player go on
	void OnEnable () {
		Management.instance.GetPlayerManager ().FTUECandyCount = candyAmount;
		for (int i = 0; i < candyAmount; i++) {
			GameObject candy = Instantiate (Management.instance.GetScorePfxManager ().candyPrefab, Vector3.zero, Quaternion.identity);
			candy.transform.SetParent (Management.instance.GetScorePfxManager ().candyHolder.transform, false);
			// SetParent with worldPositionStays false keeps local values, so the world position is
			// set afterwards to start each candy on the gift.
			candy.transform.position = transform.position;
			candy.GetComponent<CandyBehavior> ().isFTUECandy = true;
		}
	}
}
