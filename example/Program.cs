// The start: boots the game as Unity would (boot scene, then the game scene), shows the map, then plays a
// level as a player would: picks it on the map, presses Play, taps the board and waits for the results.
//   dotnet run --project example [level] [x,y ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {
	public static int Main (string[] args) {
		int levelNum = args.Length > 0 ? int.Parse (args[0]) : 0;
		List<Vector2> taps = new List<Vector2> ();
		for (int i = 1; i < args.Length; i++) {
			string[] xy = args[i].Split (',');
			taps.Add (new Vector2 (float.Parse (xy[0], CultureInfo.InvariantCulture), float.Parse (xy[1], CultureInfo.InvariantCulture)));
		}
		if (taps.Count == 0)
			taps.Add (Vector2.zero);

		Debug.writeToConsole = Environment.GetEnvironmentVariable ("POPPLERS_LOG") == "1";
		PlayerPrefs.path = Path.GetFullPath ("popplers-prefs.txt");
		PlayerPrefs.Load ();
		Console.WriteLine ("PlayerPrefs: " + PlayerPrefs.path);

		if (!GameScene.Boot ()) {
			Console.WriteLine ("The map did not show.");
			return Fail ();
		}
		GameScene.PlayLevelGroupMoves ();
		PlayerLoop.Step ();
		PrintMap ();

		Management m = GameScene.management;
		PlayerHandler player = m.playerHandler;
		GameStateHandler state = m.gameStateHandler;
		if (levelNum < 0 || levelNum >= GameScene.levelButtons.Length || !GameScene.ClickLevel (levelNum)) {
			Console.WriteLine ("Level " + levelNum + " is locked.");
			return Quit (1);
		}
		GameScene.Press (GameScene.playButton);
		Console.WriteLine ();
		Console.WriteLine ("Level " + m.levelHandler.GetCurrentLevel () + ": " + m.levelHandler.unitGO.transform.childCount + " popplers, "
			+ player.playerPopCount + " pop(s); stars at " + player.sliderStar01.value + "/" + player.sliderStar02.value + "/" + player.sliderStar03.value + " points");
		List<string> at = new List<string> ();
		foreach (Transform unit in m.levelHandler.unitGO.transform)
			at.Add (unit.gameObject.tag + " " + Mathf.RoundToInt (unit.localPosition.x) + "," + Mathf.RoundToInt (unit.localPosition.y));
		Console.WriteLine ("Popplers at: " + string.Join ("; ", at));

		// a lesson first: level 0's (a new player's) points where to tap; the boost level's is read until its
		// popplers come. Then the first tap, and the chain goes on; a tutorial popup is read and continued; when
		// save me is offered, one more pop is pressed for the next tap (if there is one; with too little candy the
		// game opens the candy store instead), else it is given up; then the results show
		int next = 0;
		Vector2 first = taps[next++];
		if (GameScene.TutorialPoints (out Vector2 pointed)) {
			Console.WriteLine ("Tutorial: it points at a poppler, the tap goes there");
			first = pointed;
		} else if (player.FTUEBoost.activeInHierarchy)
			PlayerLoop.RunUntil (() => ContinueTutorial () == "FTUESpecialPopEffect", 30f);
		Tap (first);
		bool shown = PlayerLoop.RunUntil (() => {
			ContinueTutorial ();
			if (GameScene.saveMeMenu.activeSelf) {
				Console.WriteLine ("Save me offered for " + state.saveMeCost.text + " candy (candy " + player.playerCandyTotal + ")");
				bool bought = next < taps.Count && GameScene.Press (GameScene.oneMorePopButton) && !m.storeHandler.gameCandyStore.activeSelf;
				if (bought) {
					GameScene.Call (GameScene.characterSaveMe, "EndOfAnimation");
					Tap (taps[next++]);
				} else {
					if (m.storeHandler.gameCandyStore.activeSelf) {
						Console.WriteLine ("Too little candy: the candy store opens, and is closed");
						GameScene.Press (GameScene.gameStoreExitButton);
					}
					Console.WriteLine ("Give up");
					GameScene.Press (GameScene.giveUpButton);
				}
			}
			return GameScene.resultsMenu.activeSelf;
		}, 120f);
		if (!shown) {
			Console.WriteLine ("The results did not show.");
			return Fail ();
		}

		GameScene.PlayResultStars ();
		int level = m.levelHandler.GetCurrentLevel ();
		bool won = state.winText.gameObject.activeSelf;
		Console.WriteLine ("Pops: " + player.numPops + ", popplers left: " + player.numPopLeft);
		Console.WriteLine ("Points: " + player.playerGamePointTotal);
		Console.WriteLine ("Stars reached: " + player.playerStarScore);
		Console.WriteLine ("Result: " + (won ? state.winText.text : state.loseText.text));
		Console.WriteLine ("Candy: " + player.playerCandyTotal + ", hearts: " + player.playerHeartTotal);
		Console.WriteLine ("Saved score of level " + level + ": " + PlayerPrefs.GetInt ("LevelScore" + level, 0) + " star(s)");

		// back to the map, then quit
		GameScene.Press (GameScene.resultsMapButton);
		Console.WriteLine ();
		PrintMap ();
		return Quit (0);
	}

	static string ContinueTutorial () {
		string lesson = GameScene.ContinueTutorial ();
		if (lesson != null)
			Console.WriteLine ("Tutorial: " + lesson + " - continue");
		return lesson;
	}

	static void Tap (Vector2 tap) {
		Console.WriteLine ("Tap at " + tap.x + "," + tap.y);
		GameScene.Tap (tap);
	}

	static void PrintMap () {
		PlayerHandler player = GameScene.management.playerHandler;
		LevelScoreImgHandler imgs = GameScene.management.levelScoreImgHandler;
		Console.WriteLine ("Version " + VersionNumberHandler.GetFormatedVersion (" "));
		Console.WriteLine ("Hearts " + player.uiMapHeartTotal.text + "   Candy " + player.uiMapCandyTotal.text + "   Stars " + player.uiMapStarScoreTotal.text);
		for (int i = 0; i < imgs.levels.Length; i++) {
			GameObject[] img = imgs.levels[i].imgs;
			string state = img[9].activeSelf ? "locked" : img[4].activeSelf ? "3 stars" : img[3].activeSelf ? "2 stars" : img[2].activeSelf ? "1 star" : "unlocked";
			Console.WriteLine ("  Level " + i + " (" + img[0].transform.parent.name + "): " + state);
		}
		foreach (StarGateBehavior gate in GameScene.gates)
			Console.WriteLine ("  Star gate to group " + gate.levelGroupLocked + ": " + (gate.gameObject.activeSelf ? "locked, stars " + gate.gateCostGroupText.text : "open"));
	}

	static int Quit (int code) {
		PlayerLoop.Quit ();
		PlayerLoop.Step ();
		PlayerPrefs.Save ();
		foreach (Exception e in PlayerLoop.exceptions)
			Console.WriteLine ("Exception: " + e.Message);
		return code;
	}

	static int Fail () {
		foreach (Exception e in PlayerLoop.exceptions)
			Console.WriteLine ("Exception: " + e);
		return 2;
	}
}
