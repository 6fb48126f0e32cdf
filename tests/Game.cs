// Test helpers: a fresh launch of the game through the example's boot and scene, and the log it writes.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared by every test class: one log and the helpers below, all acting on the single scene in
/// GameScene.
/// </summary>
public static class Game {
	public static List<string> log = new List<string> ();

	/// <summary>
	/// Runs once per process, so the log handler is added only once however many launches follow.
	/// </summary>
	static Game () {
		Debug.writeToConsole = false;
		Application.logMessageReceived += (message, type) => log.Add (message);
	}

	// a new engine; empty PlayerPrefs unless keepPrefs (a restart of the app); boots to the map
	public static Management Launch (bool keepPrefs = false) {
		PlayerLoop.Reset ();
		PoolMaster.Clear ();
		if (!keepPrefs) {
			PlayerPrefs.path = null;
			PlayerPrefs.DeleteAll ();
		}
		// Cleared after the prefs reset and before the boot, so Logged sees only this launch's
		// messages.
		log.Clear ();
		Assert.True (GameScene.Boot ());
		GameScene.PlayLevelGroupMoves ();
		PlayerLoop.Step ();
		return GameScene.management;
	}

	// a launch on the given saved PlayerPrefs
	public static Management LaunchWith (params (string key, int value)[] prefs) {
		PlayerPrefs.path = null;
		PlayerPrefs.DeleteAll ();
		foreach ((string key, int value) in prefs)
			PlayerPrefs.SetInt (key, value);
		// Launch with true so the prefs just written are not deleted again.
		return Launch (true);
	}

	// picks the level on the map and presses Play; a level with a lesson (0: the first pop, the boost unlock
	// level: boosts) plays without it unless the tutorial is asked for
	public static Management Play (int level, bool tutorial = false) {
		PlayerHandler player = GameScene.management.playerHandler;
		if (level == 0 && !tutorial)
			player.SaveTutorialIsEnabled (false);
		if (level == GameScene.management.levelHandler.boost0UnlockLevel && !tutorial)
			player.SaveTutorialBoostIsEnabled (false);
		Assert.True (GameScene.ClickLevel (level));
		Assert.True (GameScene.Press (GameScene.playButton));
		return GameScene.management;
	}

	// one tap at the centre, then frames until the results show (the save me, if offered, is given up)
	public static void ToResults () {
		GameScene.Tap (Vector2.zero);
		// The give up is pressed inside the check, so it is handled on whatever frame the offer
		// appears, for up to 120 seconds.
		Assert.True (PlayerLoop.RunUntil (() => {
			if (GameScene.saveMeMenu.activeSelf)
				GameScene.Press (GameScene.giveUpButton);
			return GameScene.resultsMenu.activeSelf;
		}, 120f));
	}

	public static bool Logged (string text) {
		// A substring match: any message containing the text counts.
		return log.Exists (l => l.Contains (text));
	}
}
