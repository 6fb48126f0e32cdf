/*
 * Runs the map and in-game store screens for heart and candy packs. LoadStoreAmounts copies pack
 * amounts and prices from the inspector arrays into two parallel sets of labels, one for the map
 * store and one for the in-game store. Heart packs are bought with candy: each heart method checks
 * the player's candy total against the pack cost, then either grants the pack or swaps the heart
 * panel for the candy panel. The candy pack methods and the two OnPurchase callbacks turn on a
 * success or failure panel and send a Google Analytics event tagged with the current level and
 * where the purchase happened.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StoreHandler : MonoBehaviour {
	/// <summary>
	/// Panels for the map store. heartStore and candyStore are swapped when a heart pack is
	/// unaffordable, and the four result panels are shown after a purchase attempt.
	/// </summary>
	public GameObject heartStore;
	public GameObject candyStore;
	public GameObject heartPurchaseSuccess;
	public GameObject heartPurchaseFail;
	public GameObject candyPurchaseSuccess;
	public GameObject candyPurchaseFail;
	/// <summary>
	/// Parallel arrays indexed by pack number: heartPackCost[i] is paid in candy and buys
	/// heartPackAmount[i] hearts. Indexes 0 and 1 are read, so both arrays need at least two
	/// entries.
	/// </summary>
	public int[] heartPackCost;
	public int[] heartPackAmount;
	/// <summary>
	/// Candy packs, also indexed by pack number: candyPackCost is shown with a dollar sign and
	/// candyPackAmount is the candy granted. Indexes 0 to 5 are read, so both arrays need at least
	/// six entries.
	/// </summary>
	public float[] candyPackCost;
	public int[] candyPackAmount;

	/// <summary>
	/// Map store labels, with one amount label and one cost label per pack, filled by
	/// LoadStoreAmounts.
	/// </summary>
	public Text heartPackAmount0;
	public Text heartPackAmount1;
	public Text heartPackCost0;
	public Text heartPackCost1;
	public Text candyPackCost0;
	public Text candyPackAmount0;
	public Text candyPackCost1;
	public Text candyPackAmount1;
	public Text candyPackCost2;
	public Text candyPackAmount2;
	public Text candyPackCost3;
	public Text candyPackAmount3;
	public Text candyPackCost4;
	public Text candyPackAmount4;
	public Text candyPackCost5;
	public Text candyPackAmount5;
	public Text candyPackFreeVideoAmount;

	/// <summary>
	/// In-game copies of the map store panels and labels; the Game* methods use these so the same
	/// packs can be bought during a level.
	/// </summary>
	public GameObject gameHeartStore;
	public GameObject gameCandyStore;
	public GameObject gameHeartPurchaseSuccess;
	public GameObject gameHeartPurchaseFail;
	public GameObject gameCandyPurchaseSuccess;
	public GameObject gameCandyPurchaseFail;
	public Text gameHeartPackAmount0;
	public Text gameHeartPackAmount1;
	public Text gameHeartPackCost0;
	public Text gameHeartPackCost1;
	public Text gameCandyPackCost0;
	public Text gameCandyPackAmount0;
	public Text gameCandyPackCost1;
	public Text gameCandyPackAmount1;
	public Text gameCandyPackCost2;
	public Text gameCandyPackAmount2;
	public Text gameCandyPackCost3;
	public Text gameCandyPackAmount3;
	public Text gameCandyPackCost4;
	public Text gameCandyPackAmount4;
	public Text gameCandyPackCost5;
	public Text gameCandyPackAmount5;
	public Text gameCandyPackFreeVideoAmount;



	/// <summary>
	/// Must run after the arrays are filled and before the store is shown; it writes the same
	/// values into both label sets. A short array makes it throw IndexOutOfRangeException partway
	/// through, leaving the remaining labels unset. Heart costs get no prefix because they are
	/// candy, while candy costs get a dollar sign: 0.99f shows as "$0.99" and 1f as "$1", since
	/// float.ToString drops trailing zeros and uses the current culture's decimal separator.
	/// </summary>
	public void LoadStoreAmounts() {
		heartPackAmount0.text = heartPackAmount [0].ToString ();
		heartPackAmount1.text = heartPackAmount [1].ToString ();
		heartPackCost0.text = heartPackCost [0].ToString ();
		heartPackCost1.text = heartPackCost [1].ToString ();

		candyPackAmount0.text = candyPackAmount [0].ToString ();
		candyPackAmount1.text = candyPackAmount [1].ToString ();
		candyPackAmount2.text = candyPackAmount [2].ToString ();
		candyPackAmount3.text = candyPackAmount [3].ToString ();
		candyPackAmount4.text = candyPackAmount [4].ToString ();
		candyPackAmount5.text = candyPackAmount [5].ToString ();
		candyPackCost0.text = "$" + candyPackCost [0].ToString ();
		candyPackCost1.text = "$" + candyPackCost [1].ToString ();
		candyPackCost2.text = "$" + candyPackCost [2].ToString ();
		candyPackCost3.text = "$" + candyPackCost [3].ToString ();
		candyPackCost4.text = "$" + candyPackCost [4].ToString ();
		candyPackCost5.text = "$" + candyPackCost [5].ToString ();
		// The free video amount comes from the level manager and gets a plus sign, so 20 shows as
		// "+20".
		candyPackFreeVideoAmount.text = "+" + Management.instance.GetLevelManager ().freeCandyVideoAmount.ToString ();


		gameHeartPackAmount0.text = heartPackAmount [0].ToString ();
		gameHeartPackAmount1.text = heartPackAmount [1].ToString ();
		gameHeartPackCost0.text = heartPackCost [0].ToString ();
		gameHeartPackCost1.text = heartPackCost [1].ToString ();

		gameCandyPackAmount0.text = candyPackAmount [0].ToString ();
		gameCandyPackAmount1.text = candyPackAmount [1].ToString ();
		gameCandyPackAmount2.text = candyPackAmount [2].ToString ();
		gameCandyPackAmount3.text = candyPackAmount [3].ToString ();
		gameCandyPackAmount4.text = candyPackAmount [4].ToString ();
		gameCandyPackAmount5.text = candyPackAmount [5].ToString ();
		gameCandyPackCost0.text = "$" + candyPackCost [0].ToString ();
		gameCandyPackCost1.text = "$" + candyPackCost [1].ToString ();
		gameCandyPackCost2.text = "$" + candyPackCost [2].ToString ();
		gameCandyPackCost3.text = "$" + candyPackCost [3].ToString ();
		gameCandyPackCost4.text = "$" + candyPackCost [4].ToString ();
		gameCandyPackCost5.text = "$" + candyPackCost [5].ToString ();
		gameCandyPackFreeVideoAmount.text = "+" + Management.instance.GetLevelManager ().freeCandyVideoAmount.ToString ();
	}



	/// <summary>
	/// BUYING HEARTS, IN MAP
	/// </summary>
	public void PurchaseHeartPack0() {
		// The test uses >=, so exactly enough candy is enough: with candy 50 and cost 50 the
		// purchase goes ahead, while with candy 40 it takes the else branch. On success the hearts
		// are granted first, and then PurchaseHearts is handed the cost.
		if (Management.instance.GetPlayerManager ().playerCandyTotal >= heartPackCost [0]) {
			Management.instance.GetPlayerManager ().AddHeartSpecific (heartPackAmount [0]);
			Management.instance.GetPlayerManager ().PurchaseHearts (heartPackCost [0]);
			heartPurchaseSuccess.SetActive (true);

			// The event label is the current level, and the action names the pack, its cost and
			// the place, e.g. "AddHeartPack0/Cost:50/MapPurchase".
			string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
			GoogleAnalytics.Client.SendEventHit ("HeartPackPurchase", lvlStr, "AddHeartPack0/Cost:" + heartPackCost[0] + "/MapPurchase", GoogleAnalytics.Client.Dimension.None);

		} else {
			// If the player lacks the candy, the heart panel is hidden and the candy store is
			// opened in its place. No failure panel is shown on this path.
			heartStore.SetActive (false);
			candyStore.SetActive (true);
		}
	}

	/// <summary>
	/// BUYING HEARTS, IN GAME
	/// </summary>
	public void GamePurchaseHeartPack0() {
		// Same flow as PurchaseHeartPack0, but it drives the in-game panels and tags the event
		// GamePurchase.
		if (Management.instance.GetPlayerManager ().playerCandyTotal >= heartPackCost [0]) {
			Management.instance.GetPlayerManager ().AddHeartSpecific (heartPackAmount [0]);
			Management.instance.GetPlayerManager ().PurchaseHearts (heartPackCost [0]);
			gameHeartPurchaseSuccess.SetActive (true);

			string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
			GoogleAnalytics.Client.SendEventHit ("HeartPackPurchase", lvlStr, "AddHeartPack0/Cost:" + heartPackCost[0] + "/GamePurchase", GoogleAnalytics.Client.Dimension.None);

		} else {
			gameHeartStore.SetActive (false);
			gameCandyStore.SetActive (true);
		}
	}

	/// <summary>
	/// Pack 1 uses the same check and grant as pack 0; its event text says "AddMaxHearts" instead
	/// of a pack number.
	/// </summary>
	public void PurchaseHeartPack1() {
		if (Management.instance.GetPlayerManager ().playerCandyTotal >= heartPackCost [1]) {
			Management.instance.GetPlayerManager ().AddHeartSpecific (heartPackAmount [1]);
			Management.instance.GetPlayerManager ().PurchaseHearts (heartPackCost [1]);
			heartPurchaseSuccess.SetActive (true);

			string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
			GoogleAnalytics.Client.SendEventHit ("HeartPackPurchase", lvlStr, "AddMaxHearts/Cost:" + heartPackCost[1] + "/MapPurchase", GoogleAnalytics.Client.Dimension.None);

		} else {
			heartStore.SetActive (false);
			candyStore.SetActive (true);
		}
	}

	/// <summary>
	/// In-game counterpart of PurchaseHeartPack1, using the game panels and the GamePurchase tag.
	/// </summary>
	public void GamePurchaseHeartPack1() {
		if (Management.instance.GetPlayerManager ().playerCandyTotal >= heartPackCost [1]) {
			Management.instance.GetPlayerManager ().AddHeartSpecific (heartPackAmount [1]);
			Management.instance.GetPlayerManager ().PurchaseHearts (heartPackCost [1]);
			gameHeartPurchaseSuccess.SetActive (true);

			string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
			GoogleAnalytics.Client.SendEventHit ("HeartPackPurchase", lvlStr, "AddMaxHearts/Cost:" + heartPackCost[1] + "/GamePurchase", GoogleAnalytics.Client.Dimension.None);

		} else {
			gameHeartStore.SetActive (false);
			gameCandyStore.SetActive (true);
		}
	}

	/// <summary>
	/// BUYING CANDY, IN MAP
	/// </summary>
	public void PurchaseCandyPack0() {

		// There is no candy or cost check here. PurchaseCandy is given only the pack amount, and
		// the dollar cost appears only in the analytics text.
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [0]);
		candyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		// With amount 100 and cost 0.99, the action reads "Add 100 Candy/Cost:0.99/MapPurchase".
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[0].ToString() + " Candy/Cost:"+candyPackCost[0].ToString()+"/MapPurchase", GoogleAnalytics.Client.Dimension.None);
	}

	/// <summary>
	/// BUYING CANDY, IN GAME
	/// </summary>
	public void GamePurchaseCandyPack0() {

		// In-game version of PurchaseCandyPack0; only the success panel and the GamePurchase
		// suffix differ.
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [0]);
		gameCandyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[0].ToString() + " Candy/Cost:"+candyPackCost[0].ToString()+"/GamePurchase", GoogleAnalytics.Client.Dimension.None);
	}

	/// <summary>
	/// Packs 1 to 5 repeat pack 0 with their own index. Each map method shows candyPurchaseSuccess,
	/// and each Game method shows gameCandyPurchaseSuccess.
	/// </summary>
	public void PurchaseCandyPack1() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [1]);
		candyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[1].ToString() + " Candy/Cost:"+candyPackCost[1].ToString()+"/MapPurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void GamePurchaseCandyPack1() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [1]);
		gameCandyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[1].ToString() + " Candy/Cost:"+candyPackCost[1].ToString()+"/GamePurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void PurchaseCandyPack2() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [2]);
		candyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[2].ToString() + " Candy/Cost:"+candyPackCost[2].ToString()+"/MapPurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void GamePurchaseCandyPack2() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [2]);
		gameCandyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[2].ToString() + " Candy/Cost:"+candyPackCost[2].ToString()+"/GamePurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void PurchaseCandyPack3() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [3]);
		candyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[3].ToString() + " Candy/Cost:"+candyPackCost[3].ToString()+"/MapPurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void GamePurchaseCandyPack3() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [3]);
		gameCandyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[3].ToString() + " Candy/Cost:"+candyPackCost[3].ToString()+"/GamePurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void PurchaseCandyPack4() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [4]);
		candyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[4].ToString() + " Candy/Cost:"+candyPackCost[4].ToString()+"/MapPurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void GamePurchaseCandyPack4() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [4]);
		gameCandyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[4].ToString() + " Candy/Cost:"+candyPackCost[4].ToString()+"/GamePurchase", GoogleAnalytics.Client.Dimension.None);
	}

	/// <summary>
	/// Pack 5 is the highest index any method here reads directly, which is what sets the six-entry
	/// minimum for the candy arrays.
	/// </summary>
	public void PurchaseCandyPack5() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [5]);
		candyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[5].ToString() + " Candy/Cost:"+candyPackCost[5].ToString()+"/MapPurchase", GoogleAnalytics.Client.Dimension.None);
	}

	public void GamePurchaseCandyPack5() {
		Management.instance.GetPlayerManager ().PurchaseCandy (candyPackAmount [5]);
		gameCandyPurchaseSuccess.SetActive (true);
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[5].ToString() + " Candy/Cost:"+candyPackCost[5].ToString()+"/GamePurchase", GoogleAnalytics.Client.Dimension.None);
	}

	/// <summary>
	/// Index-driven form of the candy methods. purchasedPack selects the pack, and weAreInMap
	/// chooses between the map and in-game success panels and between the MapPurchase and
	/// GamePurchase suffixes. It does not call PurchaseCandy, so granting candy is left to the
	/// caller. An out-of-range purchasedPack throws at the analytics line, after the panel has
	/// already been shown.
	/// </summary>
	public void OnPurchaseSuccess(bool weAreInMap, int purchasedPack){
		if(weAreInMap)
			candyPurchaseSuccess.SetActive (true);
		else
			gameCandyPurchaseSuccess.SetActive (true);

		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		string logicPlacePurchase = weAreInMap? "MapPurchase" : "GamePurchase";
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchase", lvlStr, "Add " + candyPackAmount[purchasedPack].ToString() + " Candy/Cost:"+candyPackCost[purchasedPack].ToString()+"/" + logicPlacePurchase, GoogleAnalytics.Client.Dimension.None);
	}
	/// <summary>
	/// Mirrors OnPurchaseSuccess for a failed purchase. It shows a failure panel and logs under
	/// CandyPackPurchaseFail with the suffix MapPurchaseFail or GamePurchaseFail; no player data is
	/// touched.
	/// </summary>
	public void OnPurchaseFailure(bool areWeInMap, int purchasedPack){
		if(areWeInMap)
			candyPurchaseFail.SetActive (true);
		else
			gameCandyPurchaseFail.SetActive (true);

		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		string logicPlacePurchase = areWeInMap? "MapPurchaseFail" : "GamePurchaseFail";
		GoogleAnalytics.Client.SendEventHit ("CandyPackPurchaseFail", lvlStr, "Add " + candyPackAmount[purchasedPack].ToString() + " Candy/Cost:"+candyPackCost[purchasedPack].ToString()+"/" + logicPlacePurchase, GoogleAnalytics.Client.Dimension.None);
	}
}
