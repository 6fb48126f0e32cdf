/*
 * Drives the game's start through xUnit tests: a launch, then taps, presses and simulated time on
 * the loaded scene, checked against PlayerPrefs, UI text and active objects. Relaunching with true
 * is how the tests check that what one run saved comes back in the next. The heart test loses
 * level 0 through a helper and moves the saved regeneration time back to stand for time spent
 * closed. The Android test changes the static Application platform and streaming folder and puts
 * them back in a finally block, since later launches share them.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests {
	[Fact]
	public void A1_VersionIsReadAndTheGameSceneLoads () {
		Management m = Game.Launch ();
		Assert.Equal ("1.0.0", VersionNumberHandler.GetVersion ());
		Assert.Equal ("main", VersionNumberHandler.GetBranch ());
		Assert.True (m.gameStateHandler.CheckIfInMapMode ());
	}

	// on Android the file is downloaded; a download that fails still leads to the game
	[Fact]
	public void A1_AVersionFileThatFailsToDownloadOnAndroidStillLoadsTheGame () {
		string folder = Application.streamingAssetsPath;
		// On the Android platform, pointing the streaming folder at a subfolder named "missing"
		// makes the version file's download fail.
		Application.platform = RuntimePlatform.Android;
		Application.streamingAssetsPath = Path.Combine (folder, "missing");
		typeof (VersionNumberHandler).GetField ("fileData", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);	// a new app: nothing read yet
		try {
			Assert.True (Game.Launch ().gameStateHandler.CheckIfInMapMode ());
		} finally {
			// Runs even when the launch or assertion throws, so later tests launch with the
			// desktop platform and the real folder.
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.streamingAssetsPath = folder;
		}
	}

	[Fact]
	public void A2_FirstLaunchShowsStartValuesAndASecondLaunchRestoresTheSavedOnes () {
		Management m = Game.Launch ();
		PlayerHandler p = m.playerHandler;
		// A first launch shows the start values: 3 hearts, 20 candy and 0 stars.
		Assert.Equal (new[] { "3", "20", "0" }, new[] { p.uiMapHeartTotal.text, p.uiMapCandyTotal.text, p.uiMapStarScoreTotal.text });
		Assert.Equal (1, PlayerPrefs.GetInt ("FirstTimeInApp"));
		Assert.Equal (0, PlayerPrefs.GetInt ("TutorialMinisOn"));
		Assert.True (PlayerPrefs.HasKey ("DTAppStarted"));
		Assert.True (Game.Logged ("GA event: AppStartedFirstTime | StartApp | " + DateTime.UtcNow.ToShortDateString ()));
		// The candy pack is bought by method name and the heart pack through the map store's
		// buttons, and both should be saved for the relaunch.
		GameScene.Call (m.storeHandler, "PurchaseCandyPack0");
		Assert.True (GameScene.Press (GameScene.mapHeartStoreButton));
		Assert.True (GameScene.Press (GameScene.mapHeartPackButtons[0]));

		// the next launch restores the saved values
		p = Game.Launch (true).playerHandler;
		// These are the start values plus the purchases: 3 + 1 heart = 4 and 20 + 10 candy = 30.
		Assert.Equal (new[] { "4", "30", "0" }, new[] { p.uiMapHeartTotal.text, p.uiMapCandyTotal.text, p.uiMapStarScoreTotal.text });
	}

	[Fact]
	public void A4_LostHeartsComeBackAfterARestartLiveAndForTimeWhileClosed () {
		Game.Launch ();
		LoseLevel0 ();
		Assert.Equal (2, PlayerPrefs.GetInt ("HeartScore"));
		// This is set before the relaunch, which the test expects to read it into addHeartTime as
		// 20 s.
		PlayerPrefs.SetFloat ("HeartRechargeRate", 20f);

		// a restart at once: still 2, the heart comes back after addHeartTime (less the seconds closed) and is saved
		PlayerHandler p = Game.Launch (true).playerHandler;
		Assert.Equal ("2", p.uiMapHeartTotal.text);
		Assert.Equal (3, p.startHeartTotal);
		Assert.Equal (20f, p.addHeartTime);
		// Half of 20 s passes with no heart; the next 11 s bring the total to 21 s, past
		// addHeartTime, so the third heart returns.
		PlayerLoop.Run (p.addHeartTime / 2);
		Assert.Equal (2, p.playerHeartTotal);
		PlayerLoop.Run (p.addHeartTime / 2 + 1);
		Assert.Equal ("3", p.uiMapHeartTotal.text);
		Assert.Equal (3, PlayerPrefs.GetInt ("HeartScore"));
		Assert.True (p.heartFull.activeSelf);

		// a heart lost again, then the app stays closed longer than addHeartTime
		LoseLevel0 ();
		Assert.Equal (2, PlayerPrefs.GetInt ("HeartScore"));
		// With addHeartTime at 20, the saved time moves back 25 s, more than a full recharge, so
		// the relaunch finds the heart already due.
		ShiftLastHeartRegeneration (-(p.addHeartTime + 5));
		p = Game.Launch (true).playerHandler;
		Assert.Equal ("3", p.uiMapHeartTotal.text);
		Assert.Equal (3, PlayerPrefs.GetInt ("HeartScore"));

		// hours at full hearts, then a heart lost: its time starts at the loss, not at the last regeneration
		ShiftLastHeartRegeneration (-3 * 3600);
		LoseLevel0 ();
		// Had the time three hours back counted, this relaunch would show 3; showing 2 means the
		// recharge began at the loss.
		Assert.Equal ("2", Game.Launch (true).playerHandler.uiMapHeartTotal.text);
	}

	// plays level 0 with a tap that misses every poppler, gives up save me, waits for the results
	static void LoseLevel0 () {
		Game.Play (0);
		GameScene.Tap (new Vector2 (250, 400));
		// Steps simulated time for up to 60 s, giving up each time save me opens, and stops once
		// the results show.
		Assert.True (PlayerLoop.RunUntil (() => {
			if (GameScene.saveMeMenu.activeSelf)
				GameScene.Press (GameScene.giveUpButton);
			return GameScene.resultsMenu.activeSelf;
		}, 60f));
		// The lose text confirms the level ended as a loss and not a win.
		Assert.True (GameScene.management.gameStateHandler.loseText.gameObject.activeSelf);
		GameScene.Press (GameScene.resultsMapButton);
	}

	/// <summary>
	/// Reads the six saved parts of the last regeneration time as one UTC time, adds the seconds
	/// (negative to go back) and writes the parts back; DateTime carries across units, so 12:00:10
	/// less 25 s becomes 11:59:45.
	/// </summary>
	static void ShiftLastHeartRegeneration (float seconds) {
		string[] keys = { "Year", "Month", "Day", "Hour", "Minute", "Second" };
		int[] v = Array.ConvertAll (keys, k => PlayerPrefs.GetInt (k + "OfLastHeartRegeneration"));
		DateTime t = new DateTime (v[0], v[1], v[2], v[3], v[4], v[5], DateTimeKind.Utc).AddSeconds (seconds);
		int[] w = { t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second };
		for (int i = 0; i < keys.Length; i++)
			PlayerPrefs.SetInt (keys[i] + "OfLastHeartRegeneration", w[i]);
	}

	/// <summary>
	/// Gives the active flag of each listed image index, in the order listed, so Active (imgs, 4,
	/// 8, 9) yields three flags.
	/// </summary>
	static bool[] Active (GameObject[] imgs, params int[] which) {
		return Array.ConvertAll (which, i => imgs[i].activeSelf);
	}

	[Fact]
	public void B1_SavedScoresShowAsStarsTheNextLevelUnlockedAndTheRestLocked () {
		Management m = Game.LaunchWith (("LevelScore0", 2), ("LevelScore1", 3));
		ImgList[] levels = m.levelScoreImgHandler.levels;
		// Level 0 has score 2, and of its images 1 to 9 only 3 and 7 are active.
		Assert.Equal (new[] { false, false, true, false, false, false, true, false, false }, Active (levels[0].imgs, 1, 2, 3, 4, 5, 6, 7, 8, 9));
		// Level 1 has score 3, with images 4 and 8 on and 9 off.
		Assert.Equal (new[] { true, true, false }, Active (levels[1].imgs, 4, 8, 9));
		// Level 2 has no score yet but follows a scored level, so it is open and clickable.
		Assert.Equal (new[] { true, true, false, false }, Active (levels[2].imgs, 1, 5, 4, 9));
		Assert.True (GameScene.Clickable (GameScene.levelButtons[2]));
		for (int i = 3; i < levels.Length; i++) {
			// Every later level shows image 9, not 1, and ignores a click.
			Assert.Equal (new[] { true, false }, Active (levels[i].imgs, 9, 1));
			Assert.False (GameScene.ClickLevel (i));
		}
	}

	[Fact]
	public void B2_ALevelGroupMovingBlocksThePlayButton () {
		Management m = Game.Launch ();
		Assert.True (GameScene.ClickLevel (0));
		// While the group animates, play is refused and the start menu stays open; the animation's
		// end lets the press through.
		GameScene.levelGroups[0].StartofAnimation ();
		Assert.False (GameScene.Press (GameScene.playButton));
		Assert.True (GameScene.startLevelMenu.activeSelf);
		GameScene.levelGroups[0].EndOfAnimation ();
		Assert.True (GameScene.Press (GameScene.playButton));
		Assert.True (m.gameStateHandler.CheckIfInPlayMode ());
	}

	[Fact]
	public void B5_AGateOpensForEnoughStarsAndStaysShutForTooFew () {
		// The player has 8 stars and levels 0 to 3 scored; the gate costs 6, shown as "8/6".
		Management m = Game.LaunchWith (("StarScoreTotal", 8), ("LevelScore0", 1), ("LevelScore1", 1), ("LevelScore2", 1), ("LevelScore3", 1));
		StarGateBehavior gate = GameScene.gates[0];
		Assert.Equal ("8/6", gate.gateCostGroupText.text);
		// the shut gate lies over level 4, open after level 3
		Assert.False (GameScene.ClickLevel (4));
		// Called by name; since 8 ≥ 6 it asks to confirm, and the unlock leaves 8 − 6 = 2 stars,
		// saved and shown.
		GameScene.Call (gate, "UnlockGate");
		Assert.Equal ("Unlock gate for 6 stars?", GameScene.unlockGateMenu.message.text);
		Assert.True (GameScene.Press (GameScene.unlockButton));
		Assert.Equal (2, PlayerPrefs.GetInt ("StarScoreTotal"));
		Assert.Equal ("2", m.playerHandler.uiMapStarScoreTotal.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("StarGateUnlocked1"));
		Assert.False (gate.gameObject.activeSelf || GameScene.unlockGateMenu.gameObject.activeSelf);
		Assert.True (gate.gateOpenImg.activeSelf && gate.nextLevelGroupButton.activeSelf);
		// Opening the gate moves the map to level group 1, which gets a "Move" trigger.
		Assert.Equal (1, m.mapHandler.currentLevelGroup);
		Assert.Contains ("Move", m.mapHandler.levelGroups[1].triggers);
		Assert.True (GameScene.ClickLevel (4));

		// saved: open after a restart
		Game.Launch (true);
		gate = GameScene.gates[0];
		Assert.False (gate.gameObject.activeSelf);
		Assert.True (gate.gateOpenImg.activeSelf);

		// too few stars: the locked menu, nothing spent
		m = Game.LaunchWith (("StarScoreTotal", 5));
		gate = GameScene.gates[0];
		GameScene.Call (gate, "UnlockGate");
		Assert.False (GameScene.unlockGateMenu.gameObject.activeSelf);
		Assert.True (gate.gateLockedMenu.activeSelf);
		Assert.Equal ("5/6", gate.gateCostMenuText.text);
		Assert.True (gate.gameObject.activeSelf);
		Assert.Equal (5, m.playerHandler.playerStarScoreTotal);
		Assert.Equal (0, PlayerPrefs.GetInt ("StarGateUnlocked1"));
	}

	[Fact]
	public void F4_StoreLabelsShowThePackAmountsAndPricesInTheirStores () {
		StoreHandler s = Game.Launch ().storeHandler;
		// These are labels from the map and in-game stores, each paired by index with the store
		// object it must sit in.
		Text[] labels = { s.heartPackAmount0, s.heartPackCost1, s.candyPackAmount5, s.candyPackCost0, s.candyPackCost5, s.candyPackFreeVideoAmount,
			s.gameHeartPackCost0, s.gameCandyPackAmount1, s.gameCandyPackCost4, s.gameCandyPackFreeVideoAmount };
		Assert.Equal (new[] { "1", "25", "10000", "$0.99", "$99.99", "+5", "10", "100", "$49.99", "+5" }, Array.ConvertAll (labels, l => l.text));
		GameObject[] stores = { s.heartStore, s.heartStore, s.candyStore, s.candyStore, s.candyStore, s.candyStore,
			s.gameHeartStore, s.gameCandyStore, s.gameCandyStore, s.gameCandyStore };
		// Passing true to GetComponentsInChildren also searches inactive children, so a store that
		// is not open still counts.
		for (int i = 0; i < labels.Length; i++)
			Assert.Contains (labels[i], stores[i].GetComponentsInChildren<Text> (true));
	}
}
