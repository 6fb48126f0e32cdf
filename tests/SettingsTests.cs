using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests {
	static int Count (string text) {
		return Game.log.FindAll (l => l.Contains (text)).Count;
	}

	static void LeaveFromInGameSettings () {
		GameScene.gameSettingsButton.EnableSettingsPannel ();
		Assert.True (GameScene.Press (GameScene.exitGameButton));
	}

	[Fact]
	public void A3_PopplersIgnoreEachOtherAndCandyUntilToggled () {
		Management m = Game.Launch ();
		IgnoreCollisionHandler collisions = m.GetComponent<IgnoreCollisionHandler> ();
		Assert.True (Physics2D.GetIgnoreLayerCollision (8, 9));
		Assert.True (Physics2D.GetIgnoreLayerCollision (8, 8));
		collisions.ToggleUnitCollision ();
		Assert.False (Physics2D.GetIgnoreLayerCollision (8, 8));
		collisions.ToggleUnitCollision ();
		Assert.True (Physics2D.GetIgnoreLayerCollision (8, 8));
	}

	[Fact]
	public void A5_PausingSchedulesTheHeartsRefillNotification () {
		Management m = Game.Launch ();
		// with full hearts there is nothing to refill
		PlayerLoop.Pause (true);
		PlayerLoop.Pause (false);
		Assert.False (Game.Logged ("Notification 1"));
		m.playerHandler.SubtractHeart ();
		m.playerHandler.SubtractHeart ();
		PlayerLoop.Pause (true);
		Assert.True (Game.Logged ("Notification 1 in 600 s: Alert - Your life has refill. Come Play!"));
		PlayerLoop.Pause (false);
		Assert.Equal (1, Count ("Notification 1"));
	}

	[Fact]
	public void A6_EscapeSendsItsThreeEventsAndQuits () {
		Game.Launch ();
		Input.PressKey (KeyCode.Escape);
		PlayerLoop.Step ();
		Assert.True (Game.Logged ("GA event: LevelsPlayed | 0 | Number of Levels Played"));
		Assert.True (Game.Logged ("GA event: LastLevelPlayed | 0 |"));
		Assert.True (Game.Logged ("GA event: HighestLevelReachedFirstInApp | 0 |"));
		Assert.True (Application.quitRequested);
	}

	[Fact]
	public void A6_LaterRunsSendTheHighestLevelAndQuittingSavesThePrefs () {
		string file = Path.Combine (Path.GetTempPath (), "popplers-settings-a6.txt");
		File.Delete (file);
		Game.Launch ();
		PlayerPrefs.path = file;
		PlayerPrefs.SetInt ("LevelScore0", 1);
		PlayerPrefs.SetInt ("LevelScore1", 1);
		Game.Launch (true);
		Input.PressKey (KeyCode.Escape);
		PlayerLoop.Step ();
		Assert.True (Game.Logged ("GA event: HighestLevelReached | 1 |"));
		PlayerLoop.Quit ();
		PlayerLoop.Step ();
		PlayerPrefs.path = null;
		Assert.Contains ("LevelScore1", File.ReadAllText (file));
	}

	[Fact]
	public void A7_FirstTimeOutOfCandyIsSentOnce () {
		Management m = Game.Launch ();
		Assert.True (GameScene.Press (GameScene.mapHeartStoreButton));
		GameScene.Press (GameScene.mapHeartPackButtons[0]);
		GameScene.Press (GameScene.mapHeartPackButtons[0]);
		PlayerLoop.Run (0.5f);
		Assert.Equal (0, m.playerHandler.playerCandyTotal);
		Assert.Equal (1, PlayerPrefs.GetInt ("PlayerFirstOutOfCandy"));
		Assert.Equal (1, Count ("GA event: LevelFirstOutOfCandy | 0 |"));
	}

	[Fact]
	public void A8_ResetAllScoresRelocksLevelsAndGatesAndRestoresTheStartCandy () {
		Management m = Game.Launch ();
		PlayerHandler player = m.playerHandler;
		player.OpenAllLevels ();
		GameScene.gates[0].UnlockGate ();
		Assert.True (GameScene.Press (GameScene.unlockButton));
		Assert.False (GameScene.gates[0].gameObject.activeSelf);

		player.ResetAllScores ();
		Assert.True (GameScene.Clickable (GameScene.levelButtons[0]));
		Assert.False (GameScene.Clickable (GameScene.levelButtons[1]));
		Assert.True (GameScene.gates[0].gameObject.activeSelf);
		Assert.Equal ("20", player.uiMapCandyTotal.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("TutorialOn"));
		Assert.False (PlayerPrefs.HasKey ("FirstTimeInApp"));

		// and they stay so after a restart
		Game.Launch (true);
		Assert.False (GameScene.Clickable (GameScene.levelButtons[1]));
		Assert.True (GameScene.gates[0].gameObject.activeSelf);
		Assert.Equal ("20", GameScene.management.playerHandler.uiMapCandyTotal.text);
	}

	[Fact]
	public void B6_NavigationButtonsOpenAndCloseTheirMenus () {
		Management m = Game.Launch ();
		Assert.True (GameScene.Press (GameScene.mapHeartStoreButton));
		Assert.True (m.storeHandler.heartStore.activeSelf);
		Assert.True (GameScene.Press (GameScene.mapHeartStoreExitButton));
		Assert.False (m.storeHandler.heartStore.activeSelf);
		Assert.True (GameScene.Press (GameScene.mapCandyStoreButton));
		Assert.True (GameScene.Press (GameScene.mapCandyStoreExitButton));
		Assert.False (m.storeHandler.candyStore.activeSelf);
		GameScene.ClickLevel (0);
		Assert.True (GameScene.Press (GameScene.startLevelExitButton));
		Assert.False (GameScene.startLevelMenu.activeSelf);
		GameObject settings = GameScene.mapSettingsButton.settingsPanel;
		GameScene.Press (GameScene.mapSettingsButton);
		Assert.True (settings.activeSelf);
		GameScene.Press (GameScene.mapSettingsButton);
		Assert.False (settings.activeSelf);
		GameScene.gates[0].UnlockGate ();
		Assert.True (GameScene.Press (GameScene.gateLockedExitButton));
		Assert.False (GameScene.gateLockedExitButton.menuToClose.activeSelf);

		// in the level: get hearts opens the heart store, its exit closes it; the candy store's exit closes it and lets time run
		Game.Play (0);
		Assert.True (GameScene.Press (GameScene.gameGetHeartsButton));
		Assert.True (m.storeHandler.gameHeartStore.activeSelf);
		Assert.True (GameScene.Press (GameScene.gameHeartStoreExitButton));
		Assert.False (m.storeHandler.gameHeartStore.activeSelf);
		m.storeHandler.gameCandyStore.SetActive (true);
		Time.timeScale = 0;
		Assert.True (GameScene.Press (GameScene.gameStoreExitButton));
		Assert.False (m.storeHandler.gameCandyStore.activeSelf);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void B7_FacebookReopensTheLoginAndClosesTheSettings () {
		Management m = Game.Launch ();
		GameScene.Press (GameScene.mapSettingsButton);
		Animator settingsAnimator = GameScene.mapSettingsButton.GetComponent<Animator> ();
		settingsAnimator.triggers.Clear ();
		Assert.True (GameScene.Press (GameScene.facebookButton));
		Assert.True (m.faceBookHandler.loginPanel.activeSelf);
		Assert.Equal (new[] { "Press" }, settingsAnimator.triggers);
		GameScene.Call (GameScene.mapSettingsButton, "EndOfAnimation");
		Assert.False (GameScene.mapSettingsButton.settingsPanel.activeSelf);
	}

	[Fact]
	public void B8_MusicOffStopsItSavesZeroAndStaysOffAfterARestart () {
		Management m = Game.Launch ();
		Assert.True (m.soundHandler.menuMusic.isPlaying);
		GameScene.Press (GameScene.mapSettingsButton);
		GameScene.Call (GameScene.mapMusicToggle, "PlayAnimation");
		GameScene.Call (GameScene.mapMusicToggle, "EndOfAnimationOff");
		PlayerLoop.Run (1f);
		Assert.False (m.soundHandler.menuMusic.isPlaying);
		Assert.True (m.soundHandler.isMusicOff);
		Assert.Equal (0f, PlayerPrefs.GetFloat ("MusicVolume", -1));

		m = Game.Launch (true);
		Assert.False (m.soundHandler.menuMusic.isPlaying);
		Assert.True (m.soundHandler.isMusicOff);
		Assert.True (GameScene.mapMusicToggle.isOff);
		// on again: the menu music fades in
		GameScene.Press (GameScene.mapSettingsButton);
		GameScene.Call (GameScene.mapMusicToggle, "PlayAnimation");
		GameScene.Call (GameScene.mapMusicToggle, "EndOfAnimationOn");
		PlayerLoop.Run (1f);
		Assert.True (m.soundHandler.menuMusic.isPlaying);
		Assert.Equal (0.25f, m.soundHandler.menuMusic.volume);
		Assert.Equal (0.25f, PlayerPrefs.GetFloat ("MusicVolume"));
	}

	static void AssertSfxVolumes (SoundHandler sound, float volume) {
		foreach (FieldInfo f in typeof (SoundHandler).GetFields ())
			if (f.FieldType == typeof (AudioSource) && f.Name != "menuMusic" && f.Name != "gameMusic")
				Assert.Equal (volume, ((AudioSource)f.GetValue (sound)).volume);
	}

	[Fact]
	public void B9_SfxOffSetsEveryEffectsVolumeToZero () {
		Management m = Game.Launch ();
		GameScene.Press (GameScene.mapSettingsButton);
		GameScene.Call (GameScene.mapSfxToggle, "PlayAnimation");
		GameScene.Call (GameScene.mapSfxToggle, "EndOfAnimationOff");
		AssertSfxVolumes (m.soundHandler, 0f);
		Assert.True (m.soundHandler.isSfxOff);
		Assert.Equal (0f, PlayerPrefs.GetFloat ("SfxVolume", -1));

		// still silent after a restart; on again: full volume and a pop
		m = Game.Launch (true);
		AssertSfxVolumes (m.soundHandler, 0f);
		GameScene.Press (GameScene.mapSettingsButton);
		Assert.True (GameScene.mapSfxToggle.isOff);
		GameScene.Call (GameScene.mapSfxToggle, "PlayAnimation");
		GameScene.Call (GameScene.mapSfxToggle, "EndOfAnimationOn");
		AssertSfxVolumes (m.soundHandler, 1f);
		Assert.True (m.soundHandler.pop.isPlaying);
	}

	[Fact]
	public void B10_MusicCrossFadesIntoTheLevelAndBackUnlessSavedOff () {
		Management m = Game.Launch ();
		SoundHandler sound = m.soundHandler;
		Game.Play (0);
		PlayerLoop.Run (2f);
		Assert.True (sound.gameMusic.isPlaying);
		Assert.False (sound.menuMusic.isPlaying);
		LeaveFromInGameSettings ();
		PlayerLoop.Run (2f);
		Assert.True (sound.menuMusic.isPlaying);
		Assert.False (sound.gameMusic.isPlaying);

		PlayerPrefs.SetFloat ("MusicVolume", 0);
		PlayerPrefs.SetFloat ("SfxVolume", 1);
		m = Game.Launch (true);
		Assert.True (GameScene.gameMusicToggle.isOff);
		Game.Play (0);
		PlayerLoop.Run (2f);
		Assert.False (m.soundHandler.gameMusic.isPlaying);
		Assert.False (m.soundHandler.menuMusic.isPlaying);
	}

	[Fact]
	public void E10_LeavingFromTheInGameSettingsClearsTheBoardCostsAHeartAndOpensTheMap () {
		Management m = Game.Launch ();
		Game.Play (0);
		GameScene.Tap (Vector2.zero);
		PlayerLoop.Run (0.5f);
		Assert.True (m.levelHandler.unitGO.transform.childCount > 0);
		LeaveFromInGameSettings ();
		Assert.True (Game.Logged ("Flurry LevelEnd: level 0, Cancelled, stars 0"));
		Assert.Equal (0, m.levelHandler.unitGO.transform.childCount);
		Assert.Equal (0, m.levelHandler.popPfxHolder.transform.childCount);
		Assert.Equal (0, m.scorePfxHandler.candyHolder.transform.childCount);
		Assert.Equal ("2", m.playerHandler.uiMapHeartTotal.text);
		Assert.False (m.settingsHandler.gameSettingsPanel.activeSelf);
		Assert.True (GameScene.mapCanvas.gameObject.activeSelf);
		Assert.False (GameScene.gameCanvas.gameObject.activeSelf);
		// the level can be played again
		Assert.True (GameScene.ClickLevel (0));
		Assert.True (GameScene.Press (GameScene.playButton));
		Assert.True (m.gameStateHandler.CheckIfInPlayMode ());
		// the heart stays lost after a restart
		Assert.Equal ("2", Game.Launch (true).playerHandler.uiMapHeartTotal.text);
	}

	[Fact]
	public void E11_InGameSettingsToggleAndATapOnTheBoardClosesThem () {
		Management m = Game.Launch ();
		Game.Play (0);
		GameObject panel = m.settingsHandler.gameSettingsPanel;
		GameScene.gameSettingsButton.EnableSettingsPannel ();
		Assert.True (panel.activeSelf);
		GameScene.gameSettingsButton.EnableSettingsPannel ();
		Assert.False (panel.activeSelf);
		GameScene.gameSettingsButton.EnableSettingsPannel ();
		GameScene.Tap (Vector2.zero);
		Assert.False (panel.activeSelf);
	}

	[Fact]
	public void H1_ALevelSendsItsPopAndLevelEndEvents () {
		Game.Launch ();
		Game.Play (0);
		Game.ToResults ();
		Assert.True (Game.Logged ("GA event: LevelTimeBeforePopPlaced | 0 |"));
		Assert.True (Game.Logged ("GA event: LevelPlayerStarScore | 0 |"));
		Assert.True (Game.Logged ("Flurry LevelEnd: level 0, "));
		GameScene.Press (GameScene.resultsMapButton);
		Assert.True (Game.Logged ("GA event: LevelPlayerPoints | 0 |"));
		Assert.True (Game.Logged ("GA event: CompleteLevel | 0 | CompleteLevel"));
		Assert.True (Game.Logged ("GA event: CompleteLevelIsRepeat | 0 |"));
		Assert.True (Game.Logged ("GA event: LevelPlayTime | 0 |"));
	}

	[Fact]
	public void H2_LevelPlayTimeIsMeasuredFromTheLevelsStart () {
		Management m = Game.Launch ();
		PlayerLoop.Run (3f);
		Game.Play (0);
		PlayerLoop.Run (2f);
		Assert.InRange (float.Parse (m.timeHandler.ReturnCurrentTimeSinceLevelStart ()), 2f, 2.1f);
		LeaveFromInGameSettings ();
		Assert.InRange (m.timeHandler.GetGameScreenTime (), 2f, 2.1f);
		Assert.True (Game.Logged ("GA event: LevelPlayTime | 0 | 2.0"));
	}
}
