/*
 * Drives the game's candy, heart, ad, rate-me and boost purchases through presses and clicks in a
 * launched scene, then checks that the saved PlayerPrefs, the handlers' totals and the on-screen
 * text agree. Most tests begin with Game.Launch, or with the LaunchWith helper below to preset
 * prefs, and use Game.Play(n) to enter level n. A fresh launch holds 20 candy, as F3 and F6 read
 * back. Unibiller answers every purchase as failed, so paid candy is granted only by calling the
 * store's grant methods by name or through Unibiller.CompletePurchase.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class EconomyTests {
	// a restart with these saved prefs: level 0 scored (level 1 open) and the given candy
	static Management LaunchWith (int candy) {
		return Game.LaunchWith (("LevelScore0", 1), ("CandyScore", candy));
	}

	[Fact]
	public void F1_HeartPackBoughtWithCandyOrCandyStoreOpens () {
		Management m = Game.Launch ();
		Assert.True (GameScene.Press (GameScene.mapHeartStoreButton));
		// Pack 0 costs 10 of the 20 starting candy: hearts rise to 4 and candy falls to 10, and
		// the map total shows the new amount.
		Assert.True (GameScene.Press (GameScene.mapHeartPackButtons[0]));
		Assert.Equal (4, PlayerPrefs.GetInt ("HeartScore"));
		Assert.Equal (10, PlayerPrefs.GetInt ("CandyScore"));
		Assert.Equal ("10", m.playerHandler.uiMapCandyTotal.text);
		Assert.True (m.storeHandler.heartPurchaseSuccess.activeSelf);

		// With 10 candy left, pack 1 is out of reach, so instead of a purchase the heart store
		// closes and the candy store opens, with both totals unchanged.
		Assert.True (GameScene.Press (GameScene.mapHeartPackButtons[1]));
		Assert.False (m.storeHandler.heartStore.activeSelf);
		Assert.True (m.storeHandler.candyStore.activeSelf);
		Assert.Equal (4, PlayerPrefs.GetInt ("HeartScore"));
		Assert.Equal (10, PlayerPrefs.GetInt ("CandyScore"));
	}

	[Fact]
	public void F2_CandyPackIsGivenInMapAndGame () {
		Management m = Game.Launch ();
		// The grant methods are called by name, skipping billing: map pack 2 adds 200 (20 to 220)
		// and in-game pack 0 adds 20 (220 to 240), each showing its own success panel.
		GameScene.Call (m.storeHandler, "PurchaseCandyPack2");
		Assert.Equal (220, PlayerPrefs.GetInt ("CandyScore"));
		Assert.True (m.storeHandler.candyPurchaseSuccess.activeSelf);
		GameScene.Call (m.storeHandler, "GamePurchaseCandyPack0");
		Assert.Equal (240, PlayerPrefs.GetInt ("CandyScore"));
		Assert.True (m.storeHandler.gameCandyPurchaseSuccess.activeSelf);
	}

	[Fact]
	public void F3_CandyPacksFailUnpaidInBothStoresAndACompletedPurchaseAddsCandy () {
		Management m = Game.Launch ();
		Assert.True (GameScene.Press (GameScene.mapCandyStoreButton));
		// A pack button starts a Unibiller purchase, which fails unpaid, so the fail panel shows
		// and candy stays at 20.
		Assert.True (GameScene.Click (GameScene.mapCandyPackButtons[1]));
		Assert.True (m.storeHandler.candyPurchaseFail.activeSelf);
		Assert.False (m.storeHandler.candyPurchaseSuccess.activeSelf);
		Assert.Equal (20, m.playerHandler.playerCandyTotal);

		// in a level, the candy store that the too dear heart pack opens
		Assert.True (GameScene.Press (GameScene.mapCandyStoreExitButton));
		Game.Play (0);
		Assert.True (GameScene.Press (GameScene.gameGetHeartsButton));
		Assert.True (GameScene.Press (GameScene.gameHeartPackButtons[1]));
		Assert.True (GameScene.Click (GameScene.gameCandyPackButtons[0]));
		Assert.True (m.storeHandler.gameCandyPurchaseFail.activeSelf);
		Assert.Equal (20, m.playerHandler.playerCandyTotal);

		// Completing "100 Candies" adds 100 (20 to 120); the player is in a level, so the in-game
		// total and the in-game success panel update.
		Unibiller.CompletePurchase ("100 Candies");
		Assert.Equal (120, PlayerPrefs.GetInt ("CandyScore"));
		Assert.Equal ("120", m.playerHandler.uiGameCandyTotal.text);
		Assert.True (m.storeHandler.gameCandyPurchaseSuccess.activeSelf);
	}

	[Fact]
	public void F5_FinishedAdGivesCandyUpToTheDailyCapInPlay () {
		Management m = Game.Launch ();
		Game.Play (0);
		// too little candy for the big heart pack: the candy store opens
		Assert.True (GameScene.Press (GameScene.gameGetHeartsButton));
		Assert.True (GameScene.Press (GameScene.gameHeartPackButtons[1]));
		Assert.Equal ("+5", GameScene.freeCandyVideoButton.freeCandyAmountText.text);
		// Four ads are watched, but the cap is 3 views of 5 candy each, so candy ends at 20 + 3 ×
		// 5 = 35; once capped, the candy video is hidden, the save-me holder is shown, and the
		// score effect shows the last +5.
		for (int i = 1; i <= 4; i++)
			Assert.True (GameScene.Press (GameScene.freeCandyVideoButton));
		Assert.Equal (35, PlayerPrefs.GetInt ("CandyScore"));
		Assert.Equal (3, m.videoHandler.viewingsCurrent);
		Assert.True (m.videoHandler.saveMeHolder.activeSelf);
		Assert.False (m.videoHandler.candyVideoHolder.activeSelf);
		Assert.Equal ("+5", m.scorePfxHandler.pfxHolderGame.GetComponentInChildren<UnityEngine.UI.Text> ().text);
	}

	[Fact]
	public void F6_TheHeartStoresVideoGivesAHeart () {
		Management m = Game.Launch ();
		// A heart is taken first; the heart store's video then brings HeartScore to 3 and leaves
		// the 20 candy untouched.
		m.playerHandler.SubtractHeart ();
		Assert.True (GameScene.Press (GameScene.mapHeartStoreButton));
		Assert.True (GameScene.Click (GameScene.mapHeartsVideoButton));
		Assert.Equal (3, PlayerPrefs.GetInt ("HeartScore"));
		Assert.Equal ("3", m.playerHandler.uiMapHeartTotal.text);
		Assert.Equal (20, m.playerHandler.playerCandyTotal);
	}

	[Fact]
	public void F7_AfterADayTheResultsRateMeOffersCandyAndRatingGivesIt () {
		Management m = Game.Launch ();
		// The app start time is stored two days back, in the invariant-culture form, so the
		// results screen shows the post-24-hour objects with a +10 offer.
		PlayerPrefs.SetString ("DTAppStarted", DateTime.UtcNow.AddDays (-2).ToString (CultureInfo.InvariantCulture));
		Game.Play (0);
		Game.ToResults ();
		Assert.True (GameScene.resultsRateMeButton.post24Objects.activeSelf);
		Assert.Equal ("+10", GameScene.resultsRateMeButton.freeCandyAmountText.text);
		int candy = m.playerHandler.playerCandyTotal;

		// Pressing opens the popup with the same +10, hides the rate-me button and shows the
		// save-me button; rating then adds exactly 10 to the candy read before.
		Assert.True (GameScene.Press (GameScene.resultsRateMeButton));
		Assert.True (GameScene.rateMePopup.activeSelf);
		Assert.Equal ("+10", m.rateMeManager.rewardText.text);
		Assert.False (GameScene.resultsRateMeButton.gameObject.activeSelf);
		Assert.True (GameScene.resultsMenuScript.saveMeBtn.activeSelf);

		Assert.True (GameScene.Press (GameScene.rateMeButton));
		Assert.Equal (candy + 10, PlayerPrefs.GetInt ("CandyScore"));
		Assert.False (GameScene.rateMePopup.activeSelf);

		// rated: after a restart the bribe is not offered again
		Game.Launch (true);
		Game.Play (0);
		Game.ToResults ();
		Assert.True (GameScene.Press (GameScene.resultsRateMeButton));
		Assert.False (GameScene.rateMePopup.activeSelf);
	}

	[Fact]
	public void F7_WithinADayTheRateMeHasNoReward () {
		Management m = Game.Launch ();
		Game.Play (0);
		Game.ToResults ();
		// Right after launch the results show the pre-24-hour objects; pressing marks the app
		// rated (DidUserRateAppYet 1), adds no candy and logs RateMeNoBribePre24hrs.
		Assert.True (GameScene.resultsRateMeButton.pre24Objects.activeSelf);
		int candy = m.playerHandler.playerCandyTotal;
		Assert.True (GameScene.Press (GameScene.resultsRateMeButton));
		Assert.Equal (1, PlayerPrefs.GetInt ("DidUserRateAppYet"));
		Assert.Equal (candy, m.playerHandler.playerCandyTotal);
		Assert.True (Game.Logged ("RateMeNoBribePre24hrs"));
	}

	[Fact]
	public void F8_RateMePopupClosesOrRatesForHearts () {
		Management m = Game.Launch ();
		Game.Play (0);
		// TemptWithNothing opens the popup with its reward holder hidden; closing it plays the
		// character's tear effect.
		GameScene.Call (m.rateMeHandler, "TemptWithNothing");
		Assert.True (GameScene.rateMePopup.activeSelf);
		Assert.False (m.rateMeManager.rewardHolder.activeSelf);
		Assert.True (GameScene.Press (GameScene.rateMeCloseButton));
		Assert.False (GameScene.rateMePopup.activeSelf);
		Assert.True (m.characterHandler.loseTearPfx.isPlaying);

		// Two hearts are taken before TemptWithHearts; rating brings HeartScore back to 3 and
		// marks the app rated.
		m.playerHandler.SubtractHeart ();
		m.playerHandler.SubtractHeart ();
		GameScene.Call (m.rateMeHandler, "TemptWithHearts");
		Assert.Equal ("5 hearts!", m.rateMeManager.rewardText.text);
		Assert.True (GameScene.Press (GameScene.rateMeButton));
		Assert.Equal (3, PlayerPrefs.GetInt ("HeartScore"));
		Assert.Equal (1, PlayerPrefs.GetInt ("DidUserRateAppYet"));
		// rated once: no more popups
		GameScene.Call (m.rateMeHandler, "TemptWithHearts");
		Assert.False (GameScene.rateMePopup.activeSelf);
	}

	[Fact]
	public void F9_BoostBoughtWithCandyIsQueuedForTheLevel () {
		Management m = LaunchWith (20);
		Game.Play (1);
		// In level 1, boost panel 0 holds Fire at 10 candy, with one caged unit on layer 13.
		BoostPurchasePanelBehavior panel = GameScene.boostPurchasePanels[0];
		Assert.True (GameScene.ClickBoost (0));
		Assert.Equal ("Fire", panel.boostName);
		Assert.Equal ("10", panel.boostCost.text);
		Assert.Equal (1, panel.cageSpawnPosition.transform.childCount);
		Assert.Equal (13, panel.cageSpawnPosition.transform.GetChild (0).gameObject.layer);
		int units = m.levelHandler.unitGO.transform.childCount;

		// Buying takes 10 of the 20 candy, adds one unit under unitGO and closes the panel; the
		// cage is emptied, and the slot's boost becomes an empty one that can no longer be
		// clicked.
		Assert.True (GameScene.Click (GameScene.boostBuyButtons[0]));
		Assert.Equal (10, PlayerPrefs.GetInt ("CandyScore"));
		Assert.Equal (units + 1, m.levelHandler.unitGO.transform.childCount);
		Assert.False (panel.gameObject.activeSelf);
		Assert.Equal (0, panel.cageSpawnPosition.transform.childCount);
		Assert.True (panel.currentBoost.isEmptyBoost);
		Assert.False (GameScene.Clickable (panel.currentBoost.gameObject));
	}

	// two pull boosts in the cage play their cage animation, also while time is stopped
	[Fact]
	public void F9_EveryCagedPullBoostPlaysItsCageAnimationInStoppedTime () {
		Game.LaunchWith (("LevelScore0", 1), ("LevelScore1", 1), ("LevelScore2", 1), ("CandyScore", 20));
		// With levels 0 to 2 scored, level 3's first panel offers Pull with two caged units.
		Game.Play (3);
		BoostPurchasePanelBehavior panel = GameScene.boostPurchasePanels[0];
		Assert.True (GameScene.ClickBoost (0));
		Assert.Equal ("Pull", panel.boostName);
		Assert.Equal (2, panel.cageSpawnPosition.transform.childCount);
		foreach (Transform caged in panel.cageSpawnPosition.transform) {
			Animator animator = caged.GetComponent<Animator> ();
			// Each caged Animator must run on unscaled time and have Cage as its last trigger.
			Assert.Equal (AnimatorUpdateMode.UnscaledTime, animator.updateMode);
			Assert.Equal ("Cage", animator.triggers[animator.triggers.Count - 1]);
		}
	}

	[Fact]
	public void F9_TooLittleCandyOpensTheCandyStore () {
		Management m = LaunchWith (5);
		Game.Play (1);
		// 5 candy is below the 10 that the Fire boost costs, so buying opens the in-game candy
		// store, and neither the candy nor the unit count changes.
		Assert.True (GameScene.ClickBoost (0));
		int units = m.levelHandler.unitGO.transform.childCount;
		Assert.True (GameScene.Click (GameScene.boostBuyButtons[0]));
		Assert.True (m.storeHandler.gameCandyStore.activeSelf);
		Assert.Equal (5, m.playerHandler.playerCandyTotal);
		Assert.Equal (units, m.levelHandler.unitGO.transform.childCount);
	}

	[Fact]
	public void F10_BoughtBoostIsReleasedIntoTheLevel () {
		Management m = LaunchWith (20);
		Game.Play (1);
		// bought at once, while time is still slowing down
		GameScene.ClickBoost (0);
		GameScene.Click (GameScene.boostBuyButtons[0]);
		// The bought unit is found among unitGO's children as the PopplerFireBehavior flagged
		// isBoost; it starts on layer 11.
		PopplerFireBehavior boost = null;
		foreach (Transform unit in m.levelHandler.unitGO.transform)
			if (unit.GetComponent<PopplerFireBehavior> () != null && unit.GetComponent<PopplerFireBehavior> ().isBoost)
				boost = unit.GetComponent<PopplerFireBehavior> ();
		Assert.NotNull (boost);
		Vector3 start = boost.transform.localPosition;
		Assert.Equal (11, boost.gameObject.layer);

		// After 1.2 seconds of the loop, the unit must be on layer 8 with its collider on.
		PlayerLoop.Run (1.2f);
		Assert.Equal (8, boost.gameObject.layer);
		Assert.True (boost.GetComponent<Collider2D> ().enabled);
		// it flew from the bottom edge to its point in the play area (not 1 unit, as MoveTowards gave)
		Assert.True (Vector3.Distance (boost.transform.localPosition, start) > 20f);
	}

	[Fact]
	public void F11_SampleAdControllerPaysPerViewUpToItsCap () {
		// The loop and all prefs are cleared so the controller starts alone; Step lets it run a
		// frame before the ads.
		PlayerLoop.Reset ();
		PlayerPrefs.DeleteAll ();
		ExampleCompatibleController ads = new GameObject ("Ads").AddComponent<ExampleCompatibleController> ();
		PlayerLoop.Step ();
		for (int i = 0; i < 4; i++)
			ads.RunAd ();
		// Four ads against a cap of 3 views pay 30, that is 10 per view.
		Assert.Equal (30, ads.currency);
		Assert.Equal (3, ads.viewingsCurrent);

		// the views wait to be freed across a restart
		UnityEngine.Object.Destroy (ads.gameObject);
		// The new controller, made after the old one is destroyed and a frame has passed, reads
		// back 3 views rather than starting at 0.
		PlayerLoop.Step ();
		ads = new GameObject ("Ads").AddComponent<ExampleCompatibleController> ();
		PlayerLoop.Step ();
		Assert.Equal (3, ads.viewingsCurrent);
	}
}
