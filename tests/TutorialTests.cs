// G: the first-time tutorial (FTUE) in level 0, driven by its buttons and animation events as the FTUE's UI calls them.
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests {
	static Management m;
	static FTUEHandler ftue => m.ftueHandler;
	static PlayerHandler player => m.playerHandler;

	// a new player starts the FTUE from its map button: level 0 with the first-pop lesson
	static void StartFTUE () {
		m = Game.Launch ();
		ftue.FTUEFirstPop ();
		PlayerLoop.Step ();
	}

	// the last poppler put on the board
	static PopplerBehavior LastUnit () {
		Transform units = m.levelHandler.unitGO.transform;
		return units.GetChild (units.childCount - 1).GetComponent<PopplerBehavior> ();
	}

	[Fact]
	public void G1_TheFirstPopLessonSpawnsItsPopplerAndTheTapHereButtonPopsIt () {
		StartFTUE ();
		Assert.Equal (0, m.levelHandler.GetCurrentLevel ());
		Assert.True (m.gameStateHandler.CheckIfInPlayMode () && GameScene.gameCanvas.gameObject.activeSelf);
		Assert.True (player.FTUEGame.activeSelf && player.FTUEFirstPop.activeSelf);

		ftue.SpawnOnePoppling ();
		PopplerBehavior unit = LastUnit ();
		Assert.True (unit.isFTUEUnit01);
		Assert.Equal (new Vector3 (0, 300, 0), unit.transform.localPosition);
		Vector2 v = unit.GetComponent<Rigidbody2D> ().velocity;
		Assert.True (v.y < 0 && Mathf.Abs (v.x) < 0.001f);

		// with the lesson on, a tap only marks the spot; the tap-here button throws the popper there
		GameScene.board.isFTUE = true;
		GameScene.Tap (unit.transform.localPosition);
		Assert.Equal (1, player.playerPopCount);
		Assert.False (m.characterHandler.firstTimeTouchAnimationPlaying);
		GameScene.board.FTUEPositionPopOnButtonClick ();
		Assert.Equal (0, player.playerPopCount);
		Assert.True (PlayerLoop.RunUntil (() => !unit.gameObject.activeSelf, 3));
		Assert.Equal (1, player.numPops);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void G2_AFlaggedUnitPoppingOpensItsStepPopupAndStopsTime () {
		StartFTUE ();
		ftue.StartSpawnMultiplePopplings ();
		PlayerLoop.Run (1.1f);
		PopplerBehavior unit = LastUnit ();
		Assert.True (unit.isFTUEUnit02);

		GameScene.Tap (unit.transform.localPosition);
		Assert.True (PlayerLoop.RunUntil (() => !unit.gameObject.activeSelf, 3));
		Assert.False (unit.isFTUEUnit02);
		Assert.False (ftue.FTUEChainPop.activeSelf);
		PlayerLoop.Run (0.55f);
		Assert.True (ftue.FTUEChainPop.activeSelf);
		Assert.Equal (0f, Time.timeScale);
		Assert.False (ftue.FTUEOnePop.activeSelf || ftue.FTUEPropBurnChain.activeSelf);
		Assert.Empty (PlayerLoop.exceptions);
	}

	// E4's branch: in level 0 with the tutorial on, the end of the chain opens its lesson and holds the
	// results until the lesson's tap to continue
	[Fact]
	public void G2_TheChainOverLessonHoldsTheResultsUntilItsContinueIsPressed () {
		m = Game.Launch ();
		Game.Play (0, tutorial: true);
		Assert.True (ftue.FTUEGameHolder.activeSelf && ftue.FTUEFirstPopHolder.activeSelf);
		GameScene.Tap (Vector2.zero);
		Assert.True (PlayerLoop.RunUntil (() => ftue.FTUEChainOver.activeSelf, 10));
		Assert.Equal (0f, Time.timeScale);
		PlayerLoop.Run (1);
		Assert.False (GameScene.resultsMenu.activeSelf || m.gameStateHandler.winText.gameObject.activeSelf);
		Assert.Equal ("FTUEChainOver", GameScene.ContinueTutorial ());
		Assert.False (ftue.FTUEChainOver.activeSelf);
		Assert.Equal (1f, Time.timeScale);
		Assert.True (PlayerLoop.RunUntil (() => GameScene.resultsMenu.activeSelf, 5));
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void G3_TheCandyGiftCountsDownAndTurnsOnTapToContinue () {
		StartFTUE ();
		int candy = player.playerCandyTotal;
		// the lesson's animation shows the gift
		ftue.ftueCandyGift.gameObject.SetActive (true);
		Assert.Equal (3, player.FTUECandyCount);
		PlayerLoop.Step ();
		Assert.False (ftue.tapToContinueButton.interactable);

		Assert.True (PlayerLoop.RunUntil (() => ftue.tapToContinueButton.interactable, 30));
		Assert.Equal (0, player.FTUECandyCount);
		Assert.Equal (candy + 3, player.playerCandyTotal);
		Assert.Equal ((candy + 3).ToString (), ftue.ftueCandyGift.playerCandy.text);
		Assert.Equal ((candy + 3).ToString (), player.uiGameCandyTotal.text);
		Assert.True (ftue.tapToContinueText.activeSelf);
		PlayerLoop.Run (1.5f);
		Assert.Equal (0, m.scorePfxHandler.candyHolder.transform.childCount);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void G4_TheTutorialFlagsAreSavedAndShowOrHideTheirLessons () {
		m = Game.Launch ();
		Assert.Equal (1, player.GetTutorialData ());
		Assert.Equal (1, player.GetTutorialDataBoost ());
		Assert.Equal (0, player.GetTutorialDataMinis ());	// every start turns the minis lesson off
		Assert.True (player.GetTutorialBoostOrMini ());

		player.TurnOnBoostFTUE ();
		Assert.True (player.FTUEGame.activeSelf && player.FTUEBoost.activeSelf);
		player.SaveTutorialBoostIsEnabled (false);
		player.SaveTutorialIsEnabled (false);
		m = Game.Launch (true);
		Assert.False (player.GetTutorialBoostOrMini ());
		player.TurnOnBoostFTUE ();
		player.TurnOnMinisFTUE ();
		Assert.False (player.FTUEGame.activeSelf || player.FTUEBoost.activeSelf || player.FTUEMinis.activeSelf);

		// level 0 shows the first-pop lesson only while the tutorial is on
		Game.Play (0, tutorial: true);
		Assert.False (player.FTUEFirstPop.activeSelf);
		player.TurnOnCsvFTUE ();
		Assert.True (player.FTUECsv.activeSelf);
	}
}
