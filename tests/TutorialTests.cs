// G: the first-time tutorial (FTUE), level 0's lessons and the boost level's, driven as the scene joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests {
	/// <summary>
	/// Shared by the properties below, so each test launches and sets it before using them.
	/// </summary>
	static Management m;
	static FTUEHandler ftue => m.ftueHandler;
	static PlayerHandler player => m.playerHandler;

	// the last poppler put on the board
	static PopplerBehavior LastUnit () {
		Transform units = m.levelHandler.unitGO.transform;
		// The newest poppler is the last child.
		return units.GetChild (units.childCount - 1).GetComponent<PopplerBehavior> ();
	}

	// a new player's level 0: its lesson's clip brings in a poppler; the tap where the lesson points throws the
	// popper there and pops it, then the one-pop lesson shows with time stopped
	[Fact]
	public void G1_TheFirstPopLessonBringsInItsPopplerAndTheTapWhereItPointsPopsIt () {
		m = Game.Launch ();
		Game.Play (0, tutorial: true);
		Assert.True (player.FTUEGame.activeSelf && player.FTUEFirstPop.activeSelf);
		PopplerBehavior unit = LastUnit ();
		Assert.True (unit.isFTUEUnit01);
		Vector2 v = unit.GetComponent<Rigidbody2D> ().velocity;
		// The lesson's poppler falls straight down.
		Assert.True (v.y < 0 && Mathf.Abs (v.x) < 0.001f);

		Assert.True (GameScene.TutorialPoints (out Vector2 point));
		GameScene.Tap (point);
		// The touch lands within 0.01 of the tapped point.
		Assert.True (Vector3.Distance (new Vector3 (point.x, point.y, 0), GameScene.ftueTouch.FTUETouchPos) < 0.01f);
		Assert.Equal (0, player.playerPopCount);
		Assert.False (GameScene.TutorialPoints (out point));
		Assert.True (PlayerLoop.RunUntil (() => ftue.FTUEOnePop.activeSelf, 5));
		Assert.False (unit.gameObject.activeSelf);
		// The lesson stops time until it is continued.
		Assert.Equal (0f, Time.timeScale);

		// the ways the chain lesson sends its popplers: down, right, right and down, left and down
		PopplerBehavior poppler = LastUnit ();
		foreach ((string way, Vector2 going) in new[] { ("Down", new Vector2 (0, -1)), ("Right", new Vector2 (1, 0)), ("RightDown", new Vector2 (1, -1)), ("LeftDown", new Vector2 (-1, -1)) }) {
			poppler.SetFTUEDirection (way);
			// Only the direction is compared: a dot above 0.999 allows about 2.6°, whatever the
			// speed.
			Assert.True (Vector2.Dot (going.normalized, poppler.GetComponent<Rigidbody2D> ().velocity.normalized) > 0.999f, way);
		}
		// Exceptions raised inside the loop are collected, so they are checked here.
		Assert.Empty (PlayerLoop.exceptions);
	}

	// then each lesson comes as its poppler pops or its step is continued, with time stopped and the results held;
	// the star lesson's continue saves the tutorial done: a second play, and a restart, show no lesson
	[Fact]
	public void G2_Level0sLessonsComeInTurnToTheResultsAndAreNotShownAgain () {
		m = Game.Launch ();
		Game.Play (0, tutorial: true);
		GameScene.TutorialPoints (out Vector2 point);
		GameScene.Tap (point);
		List<string> lessons = new List<string> ();
		Assert.True (PlayerLoop.RunUntil (() => {
			// A lesson is continued only once its button can be clicked.
			if (GameScene.ftueContinueButtons.Any (cont => GameScene.Clickable (cont.gameObject))) {
				Assert.True (Time.timeScale == 0 && !GameScene.resultsMenu.activeSelf);
				lessons.Add (GameScene.ContinueTutorial ());
			}
			return GameScene.resultsMenu.activeSelf;
		}, 60));
		Assert.Equal (new[] { "FTUEOnePop", "FTUEChainPop", "FTUEChainOver", "FTUEStarReached" }, lessons);
		// The star lesson's continue saves the tutorial as done, which reads back as 0.
		Assert.Equal (0, player.GetTutorialData ());

		Assert.True (GameScene.Press (GameScene.replayButton));
		Assert.False (player.FTUEGame.activeSelf || GameScene.TutorialPoints (out point));
		m = Game.Launch (true);
		Game.Play (0, tutorial: true);
		Assert.False (player.FTUEGame.activeSelf || GameScene.TutorialPoints (out point));
		Assert.Empty (PlayerLoop.exceptions);
	}

	// the boost level's lesson, before the level's pop: a candy gift flies to the counter, its tap to continue
	// leads through spending candy on a boost and special popplers to the lesson's popplers; the flagged one
	// opens the last lesson, whose continue saves the lesson done; the candy is saved with the level
	[Fact]
	public void G3_TheBoostLessonGivesItsCandyGiftAndPopplersAndIsNotShownAgain () {
		m = Game.LaunchWith (("LevelScore0", 1), ("LevelScore1", 1));
		int candy = player.playerCandyTotal, level = m.levelHandler.boost0UnlockLevel;
		Game.Play (level, tutorial: true);
		Assert.True (player.FTUEBoost.activeInHierarchy && !GameScene.Clickable (ftue.tapToContinueButton.gameObject));
		// a gift candy flies at its one speed, frame after frame
		Transform gift = m.scorePfxHandler.candyHolder.GetComponentInChildren<CandyBehavior> ().transform;
		PlayerLoop.Run (0.5f);
		Vector3 at = gift.position;
		PlayerLoop.Step ();
		// At 0.25 units per second, a 1/60 s frame moves about 0.0042, checked to 5 decimals.
		Assert.Equal (0.25f * Time.deltaTime, Vector3.Distance (at, gift.position), 5);
		Assert.True (PlayerLoop.RunUntil (() => GameScene.Clickable (ftue.tapToContinueButton.gameObject), 30));
		// The gift adds 3 candy, shown both in the lesson and in the game counter.
		Assert.Equal (candy + 3, player.playerCandyTotal);
		Assert.Equal ((candy + 3).ToString (), ftue.ftueCandyGift.playerCandy.text);
		Assert.Equal ((candy + 3).ToString (), player.uiGameCandyTotal.text);

		int units = m.levelHandler.unitGO.transform.childCount;
		List<string> lessons = new List<string> ();
		Assert.True (PlayerLoop.RunUntil (() => {
			// Frames with no lesson to continue add null, which is filtered out below.
			lessons.Add (GameScene.ContinueTutorial ());
			return lessons.Contains ("FTUESpecialPopEffect");
		}, 10));
		Assert.Equal (new[] { "FTUECandyScore", "FTUEUseCandyForSpell", "FTUESpecialPop", "FTUESpecialPopEffect" }, lessons.Where (l => l != null));
		// The lesson brings 10 popplers onto the board.
		Assert.Equal (units + 10, m.levelHandler.unitGO.transform.childCount);
		GameScene.Tap (Vector2.zero);
		Assert.True (PlayerLoop.RunUntil (() => GameScene.ContinueTutorial () == "FTUEPropBurnChain", 10));
		Assert.False (player.FTUEGame.activeSelf);
		Assert.True (PlayerLoop.RunUntil (() => GameScene.resultsMenu.activeSelf, 30));
		Assert.True (GameScene.Press (GameScene.resultsMapButton));
		// At least the gift is saved; the level may add more.
		Assert.True (PlayerPrefs.GetInt ("CandyScore") >= candy + 3);

		m = Game.Launch (true);
		Game.Play (level, tutorial: true);
		Assert.False (player.FTUEGame.activeSelf || player.FTUEBoost.activeSelf);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void G4_TheTutorialFlagsAreSavedAndShowOrHideTheirLessons () {
		m = Game.Launch ();
		player.TurnOnBoostFTUE ();
		Assert.True (player.FTUEGame.activeSelf && player.FTUEBoost.activeSelf);
		player.SaveTutorialBoostIsEnabled (false);
		player.SaveTutorialIsEnabled (false);
		m = Game.Launch (true);
		// With both flags saved off, neither the boost nor the minis lesson shows after a
		// relaunch.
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
