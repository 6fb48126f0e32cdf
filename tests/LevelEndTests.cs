/*
 * Tests of how a level ends and what follows: running out of pops, the save-me offer (buying a pop
 * with candy or giving up), win and lose texts, hearts, saved stars and the stars that fly to the
 * total, unlocking the next level, and the Next, Replay and map buttons on the results. Each test
 * starts a fresh engine through Game.Launch or Game.LaunchWith, so PlayerPrefs and the board never
 * carry over from another test. PlayOnce drives a real single tap on level 0. EndWithPoints
 * instead writes the score and pop count straight into PlayerHandler and lets the game's own
 * end-of-level check take over. Shows advances simulated frames until a menu or text appears.
 */
using UnityEngine;
using Xunit;

public class LevelEndTests {
	// level 0 played with one tap, its ten popplers held where they start: at the centre the chain pops all ten
	// (3 stars), in a corner none
	static Management PlayOnce (Vector2 tap) {
		// Launch clears PlayerPrefs, so candy, hearts and saved stars start from the boot values;
		// the tests below measure against those.
		Game.Launch ();
		// Play turns level 0's lesson off, so the tap below reaches the board rather than the
		// tutorial.
		Management m = Game.Play (0);
		// Zeroing every velocity keeps the ten popplers where they spawned, so the result of the
		// tap does not depend on how far they have drifted.
		foreach (Transform unit in m.levelHandler.unitGO.transform)
			unit.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		// Taps are in board coordinates with the origin at the centre: (0, 0) lands among the
		// popplers, while (250, -400) in the corner reaches none.
		GameScene.Tap (tap);
		return m;
	}

	/// <summary>
	/// Runs frames until the object is active, for at most the given seconds of simulated time; it
	/// returns false on a timeout, which callers assert against.
	/// </summary>
	static bool Shows (GameObject go, float seconds = 30f) {
		return PlayerLoop.RunUntil (() => go.activeSelf, seconds);
	}

	/// <summary>
	/// A centre tap pops all ten, so the results menu is expected without any save-me offer.
	/// </summary>
	static Management Win () {
		Management m = PlayOnce (Vector2.zero);
		Assert.True (Shows (GameScene.resultsMenu));
		return m;
	}

	/// <summary>
	/// A corner tap pops nothing, and with the only pop spent the game offers the save-me menu
	/// instead of ending.
	/// </summary>
	static Management SaveMeOffered () {
		Management m = PlayOnce (new Vector2 (250, -400));
		Assert.True (Shows (GameScene.saveMeMenu));
		return m;
	}

	// the level ends with these points, its one pop used without a tap
	static Management EndWithPoints (Management m, int points) {
		// Setting the points directly stands in for scoring; clearing the pop count makes the
		// end-of-level check see no pops left, as if the one pop had been used.
		m.playerHandler.playerGamePointTotal = points;
		m.playerHandler.playerPopCount = 0;
		// The win text is what these tests wait for, so the points passed in must reach at least
		// one star.
		Assert.True (Shows (m.gameStateHandler.winText.gameObject));
		return m;
	}

	[Fact]
	public void E1_LevelEndsOnceOutOfPopsAndTheChainIsOver () {
		Management m = PlayOnce (Vector2.zero);
		// After 0.1 s the tap has spent the pop, but the chain is still popping, so the end
		// coroutine must not have started yet.
		PlayerLoop.Run (0.1f);
		Assert.Equal (0, m.playerHandler.playerPopCount);
		Assert.True (m.playerHandler.isPopping);
		Assert.False (m.gameStateHandler.isCoroutineStarted);
		// The end starts only once popping stops; the 30 s cap leaves room for the whole chain to
		// run its course.
		Assert.True (PlayerLoop.RunUntil (() => m.gameStateHandler.isCoroutineStarted, 30f));
		Assert.Equal (0, m.playerHandler.numPopLeft);
		Assert.Equal (0, m.levelHandler.unitGO.transform.childCount);
	}

	[Fact]
	public void E2_SaveMeSpendsCandyForOneMorePop () {
		Management m = SaveMeOffered ();
		// The first save-me costs 5 candy.
		Assert.Equal ("5", m.gameStateHandler.saveMeCost.text);
		Assert.True (GameScene.Press (GameScene.oneMorePopButton));
		// Pressing the button only starts the purchase animation; the purchase itself happens in
		// the animation's EndOfAnimation handler, which is invoked by hand here.
		Assert.Contains ("PurchasePop", GameScene.characterSaveMe.GetComponent<Animator> ().triggers);
		GameScene.Call (GameScene.characterSaveMe, "EndOfAnimation");
		Assert.False (GameScene.saveMeMenu.activeSelf);
		// Candy drops by the cost shown: 20 before, 15 after paying 5.
		Assert.Equal (15, PlayerPrefs.GetInt ("CandyScore"));
		Assert.Equal (1, m.playerHandler.playerPopCount);
		Assert.True (m.gameStateHandler.saveMeText.activeSelf);
		Assert.Equal (1, m.gameStateHandler.howManyTimesUsedSaveMe);
		// the bought pop plays on: a tap at the centre wins the level
		GameScene.Tap (Vector2.zero);
		Assert.True (Shows (GameScene.resultsMenu));
		Assert.True (m.gameStateHandler.winText.gameObject.activeSelf);
	}

	[Fact]
	public void E2_ShortOfCandyOpensTheCandyStore () {
		Management m = SaveMeOffered ();
		// 3 candy is below the cost of 5, so the press must open the store and leave candy and
		// pops untouched.
		m.playerHandler.playerCandyTotal = 3;
		GameScene.Press (GameScene.oneMorePopButton);
		Assert.True (m.storeHandler.gameCandyStore.activeSelf);
		// The save-me menu stays open behind the store, so the player can still buy or give up
		// afterwards.
		Assert.True (GameScene.saveMeMenu.activeSelf);
		Assert.Equal (3, m.playerHandler.playerCandyTotal);
		Assert.Equal (0, m.playerHandler.playerPopCount);
	}

	[Fact]
	public void E3_GiveUpEndsTheLevel () {
		Management m = SaveMeOffered ();
		Assert.True (GameScene.Press (GameScene.giveUpButton));
		Assert.False (GameScene.saveMeMenu.activeSelf);
		// Giving up records the refusal, so the save-me is not offered again for this ending.
		Assert.True (m.gameStateHandler.refusedSaveMe);
		Assert.True (Shows (GameScene.resultsMenu));
		Assert.False (GameScene.saveMeMenu.activeSelf);
	}

	[Fact]
	public void E4_ZeroStarsLoseAHeartTwoStarsAreAwesome () {
		Management m = SaveMeOffered ();
		GameScene.Press (GameScene.giveUpButton);
		// Zero stars shows the lose text instead of the win text.
		Assert.True (Shows (m.gameStateHandler.loseText.gameObject));
		Assert.False (m.gameStateHandler.winText.gameObject.activeSelf);
		// A loss takes one heart, and both the saved value and the game screen's counter show the
		// new total of 2.
		Assert.Equal (2, PlayerPrefs.GetInt ("HeartScore"));
		Assert.Equal ("2", m.playerHandler.uiGameHeartTotal.text);
		// The results come after a delay rather than with the lose text; 1.6 s covers that delay.
		Assert.False (GameScene.resultsMenu.activeSelf);
		Assert.True (Shows (GameScene.resultsMenu, 1.6f));
		// With no stars, the star-ratings row on the results stays hidden.
		Assert.False (m.gameStateHandler.playerStarRatingsHolder.activeSelf);

		// 70 of 100 points: between the 2nd (65) and 3rd (80) star; a win costs no heart; skip opens the results
		GameScene.Press (GameScene.resultsMapButton);
		// A new start of level 0 must not show the lose text left over from the previous attempt.
		Assert.False (Game.Play (0).gameStateHandler.loseText.gameObject.activeSelf);
		m = EndWithPoints (m, 70);
		Assert.Equal ("Awesome!", m.gameStateHandler.winText.text);
		Assert.False (GameScene.resultsMenu.activeSelf);
		Assert.Equal (2, m.playerHandler.playerStarScore);
		// ResultDelaySkipped cuts the wait short; one short run of frames is then enough for the
		// results to appear.
		GameScene.Call (m.gameStateHandler, "ResultDelaySkipped");
		PlayerLoop.Run (0.05f);
		Assert.True (GameScene.resultsMenu.activeSelf);
		// Two stars is a win, so the heart count stays at 2, and level 0's stars are saved as 2.
		Assert.Equal (2, PlayerPrefs.GetInt ("HeartScore"));
		Assert.Equal (2, PlayerPrefs.GetInt ("LevelScore0"));
	}

	[Fact]
	public void E5_ResultStarsFlyToTheTotal () {
		// Level 0 saved at 3 stars and level 1 at 1, with the total matching at 3 + 1 = 4.
		Game.LaunchWith (("LevelScore0", 3), ("LevelScore1", 1), ("StarScoreTotal", 4));
		Management m = Game.Play (1);
		// Points equal to the third star's threshold give exactly 3 stars on level 1.
		EndWithPoints (m, (int)m.playerHandler.sliderStar03.value);
		Assert.Contains ("Press", m.gameStateHandler.winText.GetComponent<Animator> ().triggers);
		Assert.True (Shows (GameScene.resultsMenu, 1.6f));
		// The map total is updated at once: 4 − 1 + 3 = 6; the game screen still shows 4 until the
		// stars fly.
		Assert.Equal ("6", m.playerHandler.uiMapStarScoreTotal.text);
		Assert.Equal ("4", m.playerHandler.uiGameStarScoreTotal.text);
		// 3 stars on a level saved at 1: the two stars gained fly to the total, each with its effect and sound, and go
		GameScene.PlayResultStars ();
		Assert.Equal ("6", m.playerHandler.uiGameStarScoreTotal.text);
		Assert.Equal ("6", m.playerHandler.uiMapStarScoreTotal.text);
		// One flying star for each star gained: 3 − 1 = 2.
		Assert.Equal (2, m.gameStateHandler.finalStarPfx.Count);
		Assert.All (m.gameStateHandler.finalStarPfx, pfx => Assert.Equal (m.scorePfxHandler.pfxHolderGame.transform, pfx.parent));
		Assert.True (m.soundHandler.starCollect.isPlaying);
		// One more frame removes the star objects from the results menu.
		PlayerLoop.Step ();
		Assert.Empty (GameScene.resultsMenu.GetComponentsInChildren<StarBehavior> (true));
		Assert.Equal (6, PlayerPrefs.GetInt ("StarScoreTotal"));

		// the same 3 stars again: none fly, the total stays
		Assert.True (GameScene.Press (GameScene.replayButton));
		// Replaying for the same 3 stars gains nothing over the saved 3, so no star flies and both
		// totals stay at 6.
		EndWithPoints (m, (int)m.playerHandler.sliderStar03.value);
		Assert.True (Shows (GameScene.resultsMenu, 1.6f));
		GameScene.PlayResultStars ();
		Assert.Equal ("6", m.playerHandler.uiMapStarScoreTotal.text);
		Assert.Equal (6, PlayerPrefs.GetInt ("StarScoreTotal"));
	}

	[Fact]
	public void E6_EndGameUnlocksTheNextLevelAndARestartKeepsIt () {
		Management m = Win ();
		// Image 9 of level 1 on the map is active while the level is closed and goes off once
		// EndGame opens it; image 5 comes on instead.
		Assert.True (m.levelScoreImgHandler.levels[1].imgs[9].activeSelf);
		// EndGame is called directly with both flags false; it puts the game in finished mode and
		// writes the play count and candy total to PlayerPrefs.
		m.gameStateHandler.EndGame (false, false);
		Assert.True (m.gameStateHandler.CheckIfInFinishedMode ());
		Assert.False (m.levelScoreImgHandler.levels[1].imgs[9].activeSelf);
		Assert.True (m.levelScoreImgHandler.levels[1].imgs[5].activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("PlayCount"));
		Assert.Equal (m.playerHandler.playerCandyTotal, PlayerPrefs.GetInt ("CandyScore"));

		// a restart of the app: level 0's three stars are saved, level 1 is open
		m = Game.Launch (true);
		Assert.Equal (3, PlayerPrefs.GetInt ("LevelScore0"));
		// Image 4 of level 0 is the one active for its three saved stars.
		Assert.True (m.levelScoreImgHandler.levels[0].imgs[4].activeSelf);
		Assert.Equal ("3", m.playerHandler.uiMapStarScoreTotal.text);
		Assert.False (m.levelScoreImgHandler.levels[1].imgs[9].activeSelf);
		// ClickLevel succeeds only for an open level, so this proves the unlock was saved.
		Assert.True (GameScene.ClickLevel (1));
	}

	[Fact]
	public void E7_NextStartsTheNextLevelOnlyAfterAWin () {
		Management m = SaveMeOffered ();
		GameScene.Press (GameScene.giveUpButton);
		Assert.True (Shows (GameScene.resultsMenu));
		// Press returns false here: after a loss the Next button does nothing.
		Assert.False (GameScene.Press (GameScene.nextLevelButton));
		GameScene.Press (GameScene.replayButton);
		// The replay's centre tap wins level 0, after which Next is accepted.
		GameScene.Tap (Vector2.zero);
		Assert.True (Shows (GameScene.resultsMenu));
		Assert.True (GameScene.Press (GameScene.nextLevelButton));
		Assert.False (GameScene.resultsMenu.activeSelf);
		// Next moves to level 1 in play mode with a fresh pop and zero points.
		Assert.Equal (1, m.levelHandler.GetCurrentLevel ());
		Assert.True (m.gameStateHandler.CheckIfInPlayMode ());
		Assert.Equal (1, m.playerHandler.playerPopCount);
		Assert.Equal (0, m.playerHandler.playerGamePointTotal);
		// The board holds exactly level 1's regular and fire popplers, counts read from the level
		// tables.
		Assert.Equal (m.levelHandler.unitCount[1] + m.levelHandler.unitFireCount[1], m.levelHandler.unitGO.transform.childCount);
		// Next starts a new level, so it is not flagged as a repeat, unlike Replay.
		Assert.False (m.playerHandler.isLevelRepeat);
	}

	[Fact]
	public void E7_NextAfterTheLastLevelOfAGroupGoesBackToTheMap () {
		// One star on each of levels 0 to 2 opens level 3 without using the cheat.
		Game.LaunchWith (("LevelScore0", 1), ("LevelScore1", 1), ("LevelScore2", 1));
		// 1000 points is more than level 3's third-star threshold, so the level is won.
		Management m = EndWithPoints (Game.Play (3), 1000);
		Assert.True (Shows (GameScene.resultsMenu, 1.6f));
		Assert.True (GameScene.Press (GameScene.nextLevelButton));
		// Level 3 is the last of its group, so Next returns to the map with an empty board instead
		// of starting level 4.
		Assert.True (m.gameStateHandler.CheckIfInMapMode ());
		Assert.True (GameScene.mapCanvas.gameObject.activeSelf);
		Assert.False (GameScene.gameCanvas.gameObject.activeSelf);
		Assert.Equal (0, m.levelHandler.unitGO.transform.childCount);
	}

	[Fact]
	public void E8_ReplayStartsTheSameLevelAgain () {
		Management m = Win ();
		Assert.True (GameScene.Press (GameScene.replayButton));
		Assert.False (GameScene.resultsMenu.activeSelf);
		Assert.Equal (0, m.levelHandler.GetCurrentLevel ());
		Assert.True (m.gameStateHandler.CheckIfInPlayMode ());
		// Replay marks the level as a repeat and restores the pop and all ten popplers.
		Assert.True (m.playerHandler.isLevelRepeat);
		Assert.Equal (1, m.playerHandler.playerPopCount);
		Assert.Equal (10, m.levelHandler.unitGO.transform.childCount);
		Assert.True (GameScene.gameCanvas.gameObject.activeSelf);
		// no old text, so a tap with no pop left shows the no-pops message
		Assert.False (m.gameStateHandler.winText.gameObject.activeSelf);
		GameScene.Tap (Vector2.zero);
		// The first tap spends the restored pop; the second finds none left.
		GameScene.Tap (Vector2.zero);
		Assert.True (m.characterHandler.noPopsMsg.activeSelf);
	}

	[Fact]
	public void E8_AWorseReplayKeepsTheSavedStars () {
		Management m = Win ();
		GameScene.Press (GameScene.replayButton);
		// The corner tap pops nothing, so this replay ends with zero stars.
		GameScene.Tap (new Vector2 (250, -400));
		Assert.True (Shows (GameScene.saveMeMenu));
		GameScene.Press (GameScene.giveUpButton);
		Assert.True (Shows (GameScene.resultsMenu));
		// The saved 3 stars, the total and the map counter are kept, because a worse result never
		// lowers them.
		Assert.Equal (3, PlayerPrefs.GetInt ("LevelScore0"));
		Assert.Equal (3, PlayerPrefs.GetInt ("StarScoreTotal"));
		Assert.Equal ("3", m.playerHandler.uiMapStarScoreTotal.text);
	}

	[Fact]
	public void E9_BackToTheMapLeavesTheBoardEmpty () {
		Management m = Win ();
		Assert.False (GameScene.mapCanvas.gameObject.activeSelf);
		Assert.True (GameScene.Press (GameScene.resultsMapButton));
		Assert.True (m.gameStateHandler.CheckIfInMapMode ());
		Assert.False (GameScene.resultsMenu.activeSelf);
		Assert.True (GameScene.mapCanvas.gameObject.activeSelf);
		Assert.False (GameScene.gameCanvas.gameObject.activeSelf);
		// Going back to the map empties every board holder: units, pop effects and candy.
		Assert.Equal (0, m.levelHandler.unitGO.transform.childCount);
		Assert.Equal (0, m.levelHandler.popPfxHolder.transform.childCount);
		Assert.Equal (0, m.scorePfxHandler.candyHolder.transform.childCount);
	}
}
