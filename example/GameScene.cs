// The game's scenes, built in code as the Unity scenes would hold them (the host's part, not the game's):
// the boot scene (version number, then the game scene) and the game scene (Management with its managers,
// the map, the start-level menu, the game board, the results, stores, settings, FTUE objects, the prefabs
// and the pools). Art is blank placeholders. GameScene.Build is registered as the "Game" scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameScene {
	public const float BoardWidth = 600, BoardHeight = 900;

	// what the start and the tests reach (set by Build)
	public static Management management;
	public static Animator bootCanvas, mapCanvas, gameCanvas;
	public static GameObject[] levelButtons;
	public static LevelGroupAnimationEvents[] levelGroups;
	public static StarGateBehavior[] gates;
	public static UnlockGateMenu unlockGateMenu;
	public static UnlockButtonAnimationEvents unlockButton;
	public static ButtonAnimationEvents unlockExitButton, gateLockedExitButton;
	public static GameObject startLevelMenu;
	public static ButtonAnimationEvents playButton, startLevelExitButton;
	public static BoostPurchasePanelBehavior[] boostPurchasePanels;
	public static ButtonAnimationEvents[] boostPanelExitButtons;
	public static TouchBGHandler board;
	public static GameObject walls;
	public static GameObject saveMeMenu, resultsMenu, rateMePopup;
	public static CharacterAnimationEvents characterSaveMe, characterStarScore;
	public static OneMorePopButtonAnimationEvents oneMorePopButton;
	public static GiveUpButtonAnimationEvents giveUpButton;
	public static OnResultsMenuEnable resultsMenuScript;
	public static NextLevelBtnAnimationEvents nextLevelButton;
	public static ReplayLevelBtnAnimationEvents replayButton;
	public static ButtonAnimationEvents resultsMapButton;
	public static ResultsRateMeBtnAnimationEvents resultsRateMeButton;
	public static RateMeBtnAnimationEvents rateMeButton;
	public static ButtonAnimationEvents rateMeCloseButton;
	public static ButtonAnimationEvents mapSettingsButton, mapHeartStoreButton, mapCandyStoreButton, mapHeartStoreExitButton, mapCandyStoreExitButton;
	public static SettingsMusicAnimationEvents mapMusicToggle, gameMusicToggle;
	public static SettingsSfxAnimationEvents mapSfxToggle, gameSfxToggle;
	public static SettingsFacebookAnimationEvents facebookButton;
	public static GameSettingsButtonBehavior gameSettingsButton;
	public static SettingsPanelAnimationEvents gameSettingsPanel;
	public static ExitGameBtnAnimationEvents exitGameButton;
	public static PurchaseButtonAnimationEvents[] mapHeartPackButtons, gameHeartPackButtons;
	public static FreeCandyVideoBtnAnimationEvents freeCandyVideoButton, saveMeVideoButton;
	public static ButtonAnimationEvents gameStoreExitButton, gameHeartStoreExitButton, gameGetHeartsButton;
	public static GameObject[] mapCandyPackButtons, gameCandyPackButtons, boostBuyButtons;
	public static GameObject mapHeartsVideoButton, gameHeartsVideoButton;
	public static ButtonAnimationEvents[] ftueContinueButtons;
	public static TouchBGHandler ftueTouch;

	static Transform sceneRoot;
	static GameObject resultStar;
	// what a button's onClick calls besides its press animation: the game's methods with their arguments, as
	// the inspector sets them
	static Dictionary<GameObject, Action> onClicks = new Dictionary<GameObject, Action> ();

	// ---- the boot scene: the version number, then the game scene
	public static void BuildBoot () {
		GameObject boot = new GameObject ("VersionNumber");
		boot.SetActive (false);
		LoadSceneScript loader = boot.AddComponent<LoadSceneScript> ();
		loader.sceneName = "Game";
		boot.AddComponent<VersionNumberHandler> ().loadSceneRef = loader;
		boot.SetActive (true);
	}

	// registers both scenes and loads the boot scene; runs frames until the map shows
	public static bool Boot (float maxSeconds = 10f) {
		SceneManager.RegisterScene ("Boot", BuildBoot);
		SceneManager.RegisterScene ("Game", Build);
		SceneManager.LoadScene ("Boot");
		return PlayerLoop.RunUntil (MapShows, maxSeconds);
	}

	public static bool MapShows () {
		return Management.instance != null && Management.instance.GetGameStateManager () != null &&
			Management.instance.GetGameStateManager ().CheckIfInMapMode () && mapCanvas != null && mapCanvas.gameObject.activeInHierarchy;
	}

	// ---- the host's input: a button press as Unity's UI and Animator call it (onClick plays the
	// press animation, whose last frame calls EndOfAnimation); a frame first, so a menu just opened has
	// started; a hidden or not interactable button takes no press
	public static bool Press (Component buttonEvents) {
		PlayerLoop.Step ();
		if (!Clickable (buttonEvents.gameObject))
			return false;
		Call (buttonEvents, "PlayAnimation");
		if (onClicks.TryGetValue (buttonEvents.gameObject, out Action listeners))
			listeners ();
		PlayerLoop.Step ();
		Call (buttonEvents, "EndOfAnimation");
		PlayerLoop.Step ();
		return true;
	}

	// a shut star gate lies over the level buttons of the group it locks and takes their taps
	public static bool Clickable (GameObject button) {
		Button ui = button.GetComponent<Button> ();
		foreach (StarGateBehavior gate in gates)
			if (gate.gameObject.activeInHierarchy && gate.transform.parent == button.transform.parent)
				return false;
		return button.activeInHierarchy && (ui == null || ui.interactable);
	}

	// a press of a button whose onClick calls the game's methods (a frame first, as Press)
	public static bool Click (GameObject button) {
		PlayerLoop.Step ();
		if (!Clickable (button))
			return false;
		onClicks[button] ();
		PlayerLoop.Step ();
		return true;
	}

	// an animation event or onClick call, with the onClick's argument if it has one; like Unity, an
	// exception in it is logged and play goes on
	public static void Call (Component c, string method, params object[] args) {
		try {
			c.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.Instance, null, Type.GetTypeArray (args), null)
				.Invoke (c, BindingFlags.DoNotWrapExceptions, null, args, null);
		} catch (Exception e) {
			PlayerLoop.exceptions.Add (e);
			Debug.LogError (e.ToString ());
		}
	}

	// the map level button: its onClick picks the level and opens the start-level menu
	public static bool ClickLevel (int level) {
		return Click (levelButtons[level]);
	}

	// a boost slot's onClick: its press animation, then its purchase panel shows the boost
	public static bool ClickBoost (int slot) {
		BoostPurchasePanelBehavior panel = boostPurchasePanels[slot];
		if (!Clickable (panel.currentBoost.gameObject))
			return false;
		panel.currentBoost.PlayBoostAnimation ();
		panel.SetBoostData (panel.currentBoost.gameObject);
		management.activationHandler.Activate (panel.gameObject);
		PlayerLoop.Step ();
		return true;
	}

	// the tap to continue of the FTUE popup that shows, if one does: returns the popup's name, or null
	public static string ContinueTutorial () {
		foreach (ButtonAnimationEvents cont in ftueContinueButtons)
			if (Clickable (cont.gameObject) && Press (cont))
				return cont.menuToClose.name;
		return null;
	}

	// a tap on the board at a point given in board coordinates: the finger is where the game camera shows that
	// point; while the first-pop lesson shows, its touch area over the board takes it (its touch handler, then its onClick)
	public static void Tap (Vector2 point) {
		TouchBGHandler target = Clickable (ftueTouch.gameObject) ? ftueTouch : board;
		PointerEventData data = new PointerEventData (null);
		data.position = board.gameCamera.WorldToScreenPoint (board.bgGameRT.TransformPoint (point));
		data.pointerPress = target.gameObject;
		target.OnPointerClick (data);
		if (onClicks.TryGetValue (target.gameObject, out Action listeners))
			listeners ();
	}

	// where the first-pop lesson points: its poppler, while the lesson waits for the tap
	public static bool TutorialPoints (out Vector2 point) {
		point = Vector2.zero;
		if (!Clickable (ftueTouch.gameObject))
			return false;
		foreach (Transform unit in management.levelHandler.unitGO.transform)
			if (unit.GetComponent<PopplerBehavior> () != null && unit.GetComponent<PopplerBehavior> ().isFTUEUnit01)
				point = unit.localPosition;
		return true;
	}

	// the map's level group animation ("Move"), its start and end events as the Animator calls them
	public static void PlayLevelGroupMoves () {
		foreach (LevelGroupAnimationEvents group in levelGroups) {
			Animator animator = group.GetComponent<Animator> ();
			if (animator.enabled && animator.triggers.Contains ("Move")) {
				animator.triggers.Remove ("Move");
				group.StartofAnimation ();
				group.EndOfAnimation ();
			}
		}
	}

	// the results' stars as their clip plays when the results show: the shown star image holds the stars the
	// total gained (the total less the counting start), each spawns its effect, adds one to the shown star total
	// and goes (a star destroys itself, so each result has new ones)
	public static void PlayResultStars () {
		GameObject[] images = management.levelScoreImgHandler.MenuStarImgsList;
		int gained = management.playerHandler.playerStarScoreTotal - management.playerHandler.fakeStarScoreTotal;
		List<StarBehavior> stars = new List<StarBehavior> ();
		for (int n = 0; n < images.Length; n++)
			for (int i = 0; i < gained && images[n].activeInHierarchy; i++) {
				GameObject star = UnityEngine.Object.Instantiate (resultStar);
				star.transform.SetParent (images[n].transform, false);
				stars.Add (star.GetComponent<StarBehavior> ());
			}
		PlayerLoop.Step ();
		foreach (StarBehavior star in stars) {
			Call (star, "SpawnStarScorePfx");
			Call (star, "AddOneStar");
			Call (star, "DestroyStar");
		}
	}

	// ---- the game scene
	public static void Build () {
		PoolMaster.Clear ();
		onClicks.Clear ();
		GameObject root = new GameObject ("GameScene");
		root.SetActive (false);
		sceneRoot = root.transform;

		TextAsset csv = new TextAsset (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "Level_CSV.csv")));
		csv.name = "Level_CSV";
		int levelCount = DownloadNImport.ParseCSV (csv.text).GetLength (1);

		// Management and the managers that have no object of their own
		GameObject mgmt = Obj ("Management", sceneRoot);
		Management m = management = mgmt.AddComponent<Management> ();
		m.levelHandler = mgmt.AddComponent<LevelHandler> ();
		m.playerHandler = mgmt.AddComponent<PlayerHandler> ();
		m.levelScoreImgHandler = mgmt.AddComponent<LevelScoreImgHandler> ();
		m.scorePfxHandler = mgmt.AddComponent<ScorePfxHandler> ();
		m.soundHandler = mgmt.AddComponent<SoundHandler> ();
		m.activationHandler = mgmt.AddComponent<ActivationHandler> ();
		m.gameStateHandler = mgmt.AddComponent<GameStateHandler> ();
		m.slowTimeHandler = mgmt.AddComponent<SlowTimeHandler> ();
		m.timeHandler = mgmt.AddComponent<TimeHandler> ();
		m.screenHandler = mgmt.AddComponent<ScreenHandler> ();
		m.storeHandler = mgmt.AddComponent<StoreHandler> ();
		m.popHandler = mgmt.AddComponent<PopHandler> ();
		m.ftueHandler = mgmt.AddComponent<FTUEHandler> ();
		m.mapHandler = mgmt.AddComponent<MapHandler> ();
		m.characterHandler = mgmt.AddComponent<CharacterHandler> ();
		m.videoHandler = mgmt.AddComponent<VideoHandler> ();
		m.rateMeHandler = mgmt.AddComponent<RateMeHandler> ();
		m.rateMeManager = mgmt.AddComponent<RateMeManager> ();
		m.startLevelMenuHandler = mgmt.AddComponent<StartLevelMenuHandler> ();
		m.distortionHandler = mgmt.AddComponent<DistortionHandler> ();
		m.settingsHandler = mgmt.AddComponent<SettingsHandler> ();
		m.faceBookHandler = mgmt.AddComponent<FaceBookHandler> ();
		m.unibillHandler = mgmt.AddComponent<UnibillHandler> ();
		mgmt.AddComponent<IgnoreCollisionHandler> ();
		mgmt.AddComponent<FTUEManager> ();

		LevelHandler level = m.levelHandler;
		level.csvFile = csv;
		PlayerHandler player = m.playerHandler;
		player.startCandyAmount = 20;
		m.rateMeHandler.playerHandler = player;
		m.rateMeHandler.rateManager = m.rateMeManager;

		// the canvases: 0 boot, 1 map, 2 game
		bootCanvas = Obj ("CanvasBoot", sceneRoot, false).AddComponent<Animator> ();
		mapCanvas = Obj ("CanvasMap", sceneRoot).AddComponent<Animator> ();
		gameCanvas = Obj ("CanvasGame", sceneRoot, false).AddComponent<Animator> ();
		// a Screen Space - Camera canvas under the game's 5-unit orthographic camera: 100 canvas units a world unit
		gameCanvas.transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
		// the pools' own object, in the board's space: a despawned object keeps its place on the board
		PoolMaster.holder = Obj ("PoolMaster", sceneRoot);
		PoolMaster.holder.transform.localScale = gameCanvas.transform.localScale;
		m.screenHandler.canvasAnimators = new Animator[] { bootCanvas, mapCanvas, gameCanvas };
		level.gameCanvas = gameCanvas.gameObject;

		BuildGame (m, levelCount);
		BuildMap (m, levelCount);
		BuildProps (m, levelCount);
		BuildPrefabs (m);
		BuildSound (m.soundHandler);

		// every other field that only needs some object
		foreach (Component c in new Component[] { player, m.scorePfxHandler, m.gameStateHandler, m.storeHandler, m.ftueHandler,
			m.characterHandler, m.videoHandler, m.rateMeHandler, m.rateMeManager, m.startLevelMenuHandler, m.distortionHandler,
			m.faceBookHandler, m.unibillHandler, m.levelScoreImgHandler })
			Blank (c);
		// what the game sets while it runs stays unset
		m.scorePfxHandler.currentMultiplier = null;
		player.levelGroup = null;

		root.SetActive (true);
	}

	// ---- the game canvas: top bar, points bar, the board and its holders, save me, results, stores, FTUE
	static void BuildGame (Management m, int levelCount) {
		Transform canvas = gameCanvas.transform;
		PlayerHandler player = m.playerHandler;
		ScorePfxHandler score = m.scorePfxHandler;
		GameStateHandler state = m.gameStateHandler;
		LevelHandler level = m.levelHandler;

		// top bar
		player.uiGameHeartTotal = Label ("HeartTotal", canvas);
		player.uiGameStarScoreTotal = Label ("StarTotal", canvas);
		player.uiGameCandyTotal = Label ("CandyTotal", canvas);
		score.candyScorePosition = Obj ("CandyScorePosition", canvas);
		score.candyScorePosition.transform.localPosition = new Vector3 (250, 520, 0);
		score.heartScorePosition = Obj ("HeartScorePosition", canvas);
		score.heartScorePosition.transform.localPosition = new Vector3 (-250, 520, 0);

		// the points bar: score, star sliders, candy slider, bottle, the multiplier slot
		GameObject bar = Obj ("PointsBar", canvas);
		bar.AddComponent<PointsBarBehavior> ().speedToMove = 150;	// slides to the multiplier slot in under a second
		bar.transform.localPosition = new Vector3 (-97, 25, 0);
		state.pointsBar = bar;
		player.gamePointsSlider = Obj ("GamePointsSlider", bar.transform).AddComponent<Slider> ();
		player.sliderStar01 = Obj ("SliderStar01", bar.transform).AddComponent<Slider> ();
		player.sliderStar02 = Obj ("SliderStar02", bar.transform).AddComponent<Slider> ();
		player.sliderStar03 = Obj ("SliderStar03", bar.transform).AddComponent<Slider> ();
		player.candySlider = Obj ("CandySlider", bar.transform).AddComponent<Slider> ();
		player.bottleImg = Obj ("Bottle", bar.transform).AddComponent<Image> ();
		GameObject points = Obj ("GamePoints", bar.transform);
		player.gamePointsText = points.AddComponent<Text> ();
		points.AddComponent<Animator> ();
		score.playerGamePointsAnimationEvents = points.AddComponent<PlayerGamePointsAnimationEvents> ();
		score.gamePointsPosition = points;
		score.sliderHandleReached01 = Obj ("SliderHandleReached01", bar.transform, false);
		score.sliderHandleReached02 = Obj ("SliderHandleReached02", bar.transform, false);
		score.sliderHandleReached03 = Obj ("SliderHandleReached03", bar.transform, false);
		score.gameMulitplierPosition = Obj ("MultiplierPosition", bar.transform);
		score.gameMulitplierPosition.transform.localPosition = new Vector3 (-150, 0, 0);
		state.buttonsGameAnimator = Obj ("GameButtons", canvas).AddComponent<Animator> ();

		// the board: background that takes the taps, walls, holders
		GameObject boardGO = Ui ("Board", canvas, BoardWidth, BoardHeight);
		GameObject bg = Ui ("BGGame", boardGO.transform, BoardWidth, BoardHeight);
		bg.AddComponent<Image> ();
		board = bg.AddComponent<TouchBGHandler> ();
		board.bgGameRT = bg.GetComponent<RectTransform> ();
		board.gameCamera = Obj ("GameCamera", sceneRoot).AddComponent<Camera> ();
		board.gameUICamera = Obj ("GameUICamera", sceneRoot).AddComponent<Camera> ();
		walls = Obj ("Walls", boardGO.transform);
		for (float x = -BoardWidth / 2 - 50; x <= BoardWidth / 2 + 50; x += 50) {
			Wall (x, BoardHeight / 2 + 50);
			Wall (x, -BoardHeight / 2 - 50);
		}
		for (float y = -BoardHeight / 2; y <= BoardHeight / 2; y += 50) {
			Wall (-BoardWidth / 2 - 50, y);
			Wall (BoardWidth / 2 + 50, y);
		}
		GameObject props = Obj ("PropsHolder", boardGO.transform);
		GameObject spawns = Obj ("SpawnHolder", boardGO.transform);
		for (int i = 0; i < levelCount; i++) {
			Obj ("Level" + i, props.transform);
			Obj ("Level" + i, spawns.transform);
		}
		level.propsHolder = state.propsHolder = props;
		level.spawnHolder = spawns;
		level.unitGO = Obj ("Units", boardGO.transform);
		level.popPfxHolder = Obj ("PopPfxHolder", boardGO.transform);
		score.candyHolder = Obj ("CandyHolder", boardGO.transform);
		level.defaultAreaGO = Ui ("DefaultArea", boardGO.transform, BoardWidth, BoardHeight);
		score.pfxHolderGame = Obj ("PfxHolderGame", canvas);

		// the character that throws the popper
		GameObject character = Obj ("Character", canvas);
		m.characterHandler.characterAnimator = character.AddComponent<Animator> ();
		m.characterHandler.touchBGHandler = board;
		characterSaveMe = character.AddComponent<CharacterAnimationEvents> ();
		characterSaveMe.isSaveMeAnimation = true;
		GameObject starCharacter = Obj ("CharacterStarScore", canvas);
		starCharacter.AddComponent<Animator> ();
		characterStarScore = starCharacter.AddComponent<CharacterAnimationEvents> ();
		characterStarScore.isGetStarScoreAnimation = true;
		m.characterHandler.noPopsMsg = Obj ("NoPopsMsg", canvas, false);
		m.characterHandler.loseTearPfx = Obj ("LoseTearPfx", character.transform).AddComponent<ParticleSystem> ();

		// win and lose texts shown before the results
		GameObject win = Obj ("WinText", canvas, false);
		state.winText = win.AddComponent<Text> ();
		win.AddComponent<WinLoseTextAnimationEvents> ().thisAnimator = win.AddComponent<Animator> ();
		GameObject lose = Obj ("LoseText", canvas, false);
		state.loseText = lose.AddComponent<Text> ();
		state.loseText.text = "Try Again!";
		lose.AddComponent<WinLoseTextAnimationEvents> ().thisAnimator = lose.AddComponent<Animator> ();
		state.winLossSkipButton = Obj ("WinLossSkipButton", canvas, false);
		state.winLossSkipButton.AddComponent<Button> ();
		state.saveMeText = Obj ("SaveMeText", canvas, false);
		board.winText = win;
		board.loseText = lose;

		// save me
		saveMeMenu = state.saveMeMenu = board.saveMePanel = Obj ("SaveMeMenu", canvas, false);
		state.saveMeCost = Label ("SaveMeCost", saveMeMenu.transform);
		characterSaveMe.saveMeMenu = saveMeMenu;
		m.videoHandler.saveMeHolder = Obj ("SaveMeHolder", saveMeMenu.transform);
		oneMorePopButton = Button<OneMorePopButtonAnimationEvents> ("OneMorePopButton", m.videoHandler.saveMeHolder.transform);
		oneMorePopButton.characterAnimator = characterSaveMe;
		giveUpButton = Button<GiveUpButtonAnimationEvents> ("GiveUpButton", saveMeMenu.transform);
		giveUpButton.saveMeMenu = saveMeMenu;
		m.videoHandler.candyVideoHolder = Obj ("CandyVideoHolder", saveMeMenu.transform, false);
		saveMeVideoButton = Button<FreeCandyVideoBtnAnimationEvents> ("FreeCandyVideoButton", m.videoHandler.candyVideoHolder.transform);
		saveMeVideoButton.freeCandyAmountText = Label ("Amount", saveMeVideoButton.transform);
		m.videoHandler.candyForVideo = 5;
		m.videoHandler.heartsForVideo = 1;

		// results
		resultsMenu = state.resultsMenu = board.resultsPanel = Obj ("ResultsMenu", canvas, false);
		state.playerStarRatingsHolder = Obj ("StarRatings", resultsMenu.transform);
		m.levelScoreImgHandler.MenuStarImgsList = new GameObject[4];
		for (int i = 0; i < 4; i++)
			m.levelScoreImgHandler.MenuStarImgsList[i] = Obj ("Stars" + i, state.playerStarRatingsHolder.transform, false);
		state.playerScoreHolder = Obj ("ScoreHolder", resultsMenu.transform);
		state.playerCandyCollectedHolder = Obj ("CandyCollectedHolder", resultsMenu.transform);
		Obj ("StarScorePfxPosition", resultsMenu.transform);
		resultStar = PlayerLoop.NewPrefab ("Star");
		resultStar.AddComponent<Animator> ();
		resultStar.AddComponent<StarBehavior> ();
		state.winGameObjects = Obj ("WinObjects", resultsMenu.transform, false);
		state.loseGameObjects = Obj ("LoseObjects", resultsMenu.transform, false);
		nextLevelButton = Button<NextLevelBtnAnimationEvents> ("NextButton", state.winGameObjects.transform);
		nextLevelButton.resultsMenu = resultsMenu;
		replayButton = Button<ReplayLevelBtnAnimationEvents> ("ReplayButton", resultsMenu.transform);
		replayButton.resultsMenu = resultsMenu;
		resultsMapButton = Button<ButtonAnimationEvents> ("MapButton", resultsMenu.transform);
		resultsMapButton.isResultsExitButton = true;
		resultsMapButton.menuToClose = resultsMenu;
		resultsMapButton.canvasToOpen = mapCanvas;
		resultsRateMeButton = Button<ResultsRateMeBtnAnimationEvents> ("RateMeButton", resultsMenu.transform);
		resultsRateMeButton.pre24Objects = Obj ("Pre24", resultsRateMeButton.transform, false);
		resultsRateMeButton.post24Objects = Obj ("Post24", resultsRateMeButton.transform, false);
		resultsRateMeButton.freeCandyAmountText = Label ("FreeCandyAmount", resultsRateMeButton.post24Objects.transform);
		GameObject resultsSaveMe = Obj ("SaveMeButton", resultsMenu.transform, false);
		resultsMenuScript = resultsMenu.AddComponent<OnResultsMenuEnable> ();
		resultsMenuScript.rateMeBtn = resultsRateMeButton.gameObject;
		resultsMenuScript.saveMeBtn = resultsSaveMe;
		m.rateMeHandler.onResultsScript = resultsMenuScript;

		// the rate-me popup
		rateMePopup = m.rateMeManager.rateMePopup = Obj ("RateMePopup", canvas, false);
		m.rateMeManager.messageText = Label ("Message", rateMePopup.transform);
		m.rateMeManager.rewardHolder = Obj ("Reward", rateMePopup.transform);
		m.rateMeManager.rewardIcon = Obj ("RewardIcon", m.rateMeManager.rewardHolder.transform).AddComponent<Image> ();
		m.rateMeManager.rewardText = Label ("RewardText", m.rateMeManager.rewardHolder.transform);
		rateMeButton = Button<RateMeBtnAnimationEvents> ("RateNowButton", rateMePopup.transform);
		rateMeCloseButton = Button<ButtonAnimationEvents> ("CloseButton", rateMePopup.transform);
		rateMeCloseButton.isRateMeButton = true;

		// the level's boost slots (set from the level data when it starts); a slot opens its purchase panel,
		// which shows the boosts caged while time stops
		GameObject boostBar = Obj ("BoostBar", canvas);
		StartLevelMenuHandler menu = m.startLevelMenuHandler;
		BoostButtonBehavior[] slots = { menu.boost0 = Boost ("Boost0", boostBar.transform),
			menu.boost1 = Boost ("Boost1", boostBar.transform), menu.boost2 = Boost ("Boost2", boostBar.transform) };
		boostPurchasePanels = new BoostPurchasePanelBehavior[3];
		boostPanelExitButtons = new ButtonAnimationEvents[3];
		boostBuyButtons = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			GameObject panel = Obj ("BoostPurchasePanel" + i, canvas, false);
			BoostPurchasePanelBehavior purchase = boostPurchasePanels[i] = panel.AddComponent<BoostPurchasePanelBehavior> ();
			purchase.boostPurchasePanel = panel;
			purchase.currentBoost = slots[i];
			purchase.scoreBar = bar;
			purchase.cageSpawnPosition = Obj ("Cage", panel.transform);
			Blank (purchase);
			boostBuyButtons[i] = UiButton ("BuyButton", panel.transform, purchase, "BuyBoost");
			boostPanelExitButtons[i] = Button<ButtonAnimationEvents> ("ExitButton", panel.transform);
			boostPanelExitButtons[i].isPurchaseExitButton = true;
			boostPanelExitButtons[i].menuToClose = panel;
			boostPanelExitButtons[i].menuToOpen = boostBar;
		}

		// in-game settings: the button's first child is its panel
		GameObject settingsButton = Obj ("GameSettingsButton", canvas);
		Button settingsButtonUI = settingsButton.AddComponent<Button> ();
		GameObject settingsPanel = Obj ("GameSettingsPanel", settingsButton.transform, false);
		gameSettingsButton = settingsButton.AddComponent<GameSettingsButtonBehavior> ();
		m.settingsHandler.gameSettingsPanel = settingsPanel;
		gameSettingsPanel = settingsPanel.AddComponent<SettingsPanelAnimationEvents> ();
		gameSettingsPanel.canvasMap = mapCanvas;
		gameSettingsPanel.settingsPanelAnimator = settingsPanel.AddComponent<Animator> ();
		gameMusicToggle = Button<SettingsMusicAnimationEvents> ("MusicButton", settingsPanel.transform);
		gameMusicToggle.thisAnimator = gameMusicToggle.GetComponent<Animator> ();
		gameSfxToggle = Button<SettingsSfxAnimationEvents> ("SfxButton", settingsPanel.transform);
		gameSfxToggle.thisAnimator = gameSfxToggle.GetComponent<Animator> ();
		exitGameButton = Button<ExitGameBtnAnimationEvents> ("ExitButton", settingsPanel.transform);
		exitGameButton.settingsPanel = settingsPanel;

		// in-game stores
		StoreHandler store = m.storeHandler;
		store.gameHeartStore = Obj ("GameHeartStore", canvas, false);
		store.gameCandyStore = Obj ("GameCandyStore", canvas, false);
		m.unibillHandler.candyStoreGame = store.gameCandyStore;
		gameHeartPackButtons = new PurchaseButtonAnimationEvents[] {
			HeartPack ("HeartPack0", store.gameHeartStore.transform, false, true), HeartPack ("HeartPack1", store.gameHeartStore.transform, false, false) };
		gameHeartsVideoButton = UiButton ("HeartsVideoButton", store.gameHeartStore.transform, m.videoHandler, "RunAd", true);
		gameCandyPackButtons = CandyPacks (store.gameCandyStore.transform, false);
		player.gameHeartStoreTimer = Label ("HeartTimer", store.gameHeartStore.transform);
		player.gameStoreHeartCount = Label ("HeartCount", store.gameHeartStore.transform).gameObject;
		freeCandyVideoButton = Button<FreeCandyVideoBtnAnimationEvents> ("FreeCandyVideoButton", store.gameCandyStore.transform);
		freeCandyVideoButton.freeCandyAmountText = Label ("Amount", freeCandyVideoButton.transform);
		// each store's exit closes its store
		gameStoreExitButton = Button<ButtonAnimationEvents> ("ExitButton", store.gameCandyStore.transform);
		gameHeartStoreExitButton = Button<ButtonAnimationEvents> ("ExitButton", store.gameHeartStore.transform);
		foreach (ButtonAnimationEvents exit in new[] { gameStoreExitButton, gameHeartStoreExitButton }) {
			exit.isPurchaseExitButton = true;
			exit.menuToClose = exit.transform.parent.gameObject;
			exit.menuToOpen = boostBar;
			exit.settingsButton = settingsButtonUI;
		}
		foreach (ButtonAnimationEvents exit in boostPanelExitButtons)
			exit.settingsButton = settingsButtonUI;
		gameGetHeartsButton = Button<ButtonAnimationEvents> ("GetHeartsButton", canvas);
		gameGetHeartsButton.isGameGetHeartsButton = true;
		gameGetHeartsButton.menuToOpen = store.gameHeartStore;
		gameGetHeartsButton.cryingPS = Obj ("CryingPfx", character.transform).AddComponent<ParticleSystem> ();

		// FTUE objects in the game (hidden until a lesson shows)
		FTUEHandler ftue = m.ftueHandler;
		ftue.ftueSpawnPos01 = Ui ("FTUESpawnPos01", canvas, 10, 10).GetComponent<RectTransform> ();
		ftue.ftueSpawnPos02 = Ui ("FTUESpawnPos02", canvas, 10, 10).GetComponent<RectTransform> ();
		ftue.ftueSpawnPos03 = Ui ("FTUESpawnPos03", canvas, 10, 10).GetComponent<RectTransform> ();
		ftue.ftueSpawnPos04 = Ui ("FTUESpawnPos04", canvas, 10, 10).GetComponent<RectTransform> ();
		ftue.ftueSpawnPos05 = Ui ("FTUESpawnPos05", canvas, 10, 10).GetComponent<RectTransform> ();
		// level 0's popplers come in just over its own, each where the last one's pop ring still is
		ftue.ftueSpawnPos01.anchoredPosition = new Vector2 (0, 60);
		ftue.ftueSpawnPos02.anchoredPosition = new Vector2 (0, 60);
		ftue.ftueSpawnPos03.anchoredPosition = new Vector2 (-20, 60);
		ftue.ftueSpawnPos04.anchoredPosition = new Vector2 (20, 60);
		ftue.ftueSpawnPos05.anchoredPosition = new Vector2 (0, 80);
		ftue.pfxUIHolderGame = score.pfxHolderGame;
		// the player's FTUE objects and the FTUE handler's holders are the same objects
		ftue.FTUEGameHolder = player.FTUEGame = Obj ("FTUEGameHolder", canvas, false);
		ftue.FTUEFirstPopHolder = player.FTUEFirstPop = Obj ("FTUEFirstPopHolder", ftue.FTUEGameHolder.transform, false);
		player.FTUEBoost = Obj ("FTUEBoost", ftue.FTUEGameHolder.transform, false);

		// level 0's lesson: the holder's clip brings in the first poppler; the intro's touch area over the board
		// takes the tap where it points (its touch handler keeps the spot, its onClick throws the popper there)
		ftue.FTUEFirstPopHolder.AddComponent<ClipEvents> ().events = () => Call (ftue, "SpawnOnePoppling");
		ftue.FTUEIntroBG = Obj ("FTUEIntroBG", ftue.FTUEFirstPopHolder.transform);
		GameObject touch = Ui ("FTUETouch", ftue.FTUEIntroBG.transform, BoardWidth, BoardHeight);
		touch.AddComponent<Image> ();
		touch.AddComponent<Button> ();
		ftueTouch = touch.AddComponent<TouchBGHandler> ();
		ftueTouch.isFTUE = true;
		ftueTouch.bgGameRT = board.bgGameRT;
		ftueTouch.gameUICamera = board.gameUICamera;
		onClicks[touch] = () => { Call (ftueTouch, "FTUEPositionPopOnButtonClick"); ftue.FTUEIntroBG.SetActive (false); };

		// the boost lesson: a candy gift flies to the candy counter; its tap to continue, on once the candy is
		// there, shows the lesson to spend candy on a boost
		GameObject candyScore = ftue.FTUECandyScore = Obj ("FTUECandyScore", player.FTUEBoost.transform);
		GameObject gift = Obj ("FTUECandyGift", candyScore.transform);
		ftue.ftueCandyGift = gift.AddComponent<FTUECandyGift> ();
		gift.transform.localPosition = new Vector3 (200, 450, 0);
		ftue.ftueCandyGift.playerCandy = Label ("PlayerCandy", gift.transform);
		ftue.tapToContinueText = Obj ("TapToContinueText", candyScore.transform, false);
		ButtonAnimationEvents tapToContinue = Button<ButtonAnimationEvents> ("TapToContinueButton", candyScore.transform);
		tapToContinue.menuToClose = candyScore;
		ftue.tapToContinueButton = tapToContinue.GetComponent<Button> ();
		ftue.tapToContinueButton.interactable = false;
		onClicks[tapToContinue.gameObject] = () => Call (player, "TurnOnSelectBoostFTUE");

		// the lesson popups (FTUEHandler's fields of these names) in their holders, in the order they come; each
		// one's tap to continue closes it, lets time go on and calls the next step. Level 0: one pop, a chain of
		// popplers, the chain over, a star; the last saves the tutorial done. The boost lesson, before the level's pop: candy spent on a boost, what a
		// special poppler does, then its popplers to pop; the last saves the boost lesson done and closes it
		GameObject firstPop = ftue.FTUEFirstPopHolder, game = ftue.FTUEGameHolder, boost = player.FTUEBoost;
		ButtonAnimationEvents Lesson (string name, GameObject holder, Action next) {
			GameObject popup = Obj (name, holder.transform, false);
			typeof (FTUEHandler).GetField (name).SetValue (ftue, popup);
			ButtonAnimationEvents cont = Button<ButtonAnimationEvents> ("ContinueButton", popup.transform);
			cont.isPurchaseExitButton = true;
			cont.menuToClose = popup;
			cont.menuToOpen = holder;
			cont.settingsButton = settingsButtonUI;
			if (next != null)
				onClicks[cont.gameObject] = next;
			return cont;
		}
		ftueContinueButtons = new ButtonAnimationEvents[] {
			Lesson ("FTUEOnePop", firstPop, () => Call (ftue, "StartSpawnMultiplePopplings")),
			Lesson ("FTUEChainPop", firstPop, null),
			Lesson ("FTUEChainOver", game, () => Call (ftue, "EnableStarReachedFTUE")),
			Lesson ("FTUEStarReached", game, () => Call (player, "SaveTutorialIsEnabled", false)),
			tapToContinue,
			Lesson ("FTUEUseCandyForSpell", boost, () => Call (ftue, "EnableUnitFirePoppling")),
			Lesson ("FTUESpecialPop", boost, () => Call (ftue, "EnableSpecialPopEffect")),
			Lesson ("FTUESpecialPopEffect", boost, () => Call (ftue, "SpawnBoostFTUEUnits")),
			Lesson ("FTUEPropBurnChain", boost, () => {
				Call (player, "SaveTutorialBoostIsEnabled", false);
				Call (player, "SetTutorialDataBoost", false);
			}) };
		// the chain over's continue leaves time stopped: the star lesson comes next
		ftue.FTUEChainOver.GetComponentInChildren<ButtonAnimationEvents> (true).isPurchaseExitButton = false;
		player.FTUESelectBoost = ftue.FTUEUseCandyForSpell;
	}

	// ---- the map canvas: top bar, level groups with their buttons, star gates, start-level menu, settings, stores
	static void BuildMap (Management m, int levelCount) {
		Transform canvas = mapCanvas.transform;
		PlayerHandler player = m.playerHandler;
		LevelScoreImgHandler imgs = m.levelScoreImgHandler;
		LevelHandler level = m.levelHandler;

		player.uiMapHeartTotal = Label ("HeartTotal", canvas);
		player.uiMapStarScoreTotal = Label ("StarTotal", canvas);
		player.uiMapCandyTotal = Label ("CandyTotal", canvas);
		imgs.levelNumColor = new List<Color> { new Color (0.5f, 0.5f, 0.5f, 1), Color.white, new Color (1, 0.85f, 0.2f, 1) };

		// one level group per gate cost, the levels shared out between them
		int groupCount = level.levelGateLockedCost.Length;
		int perGroup = (levelCount + groupCount - 1) / groupCount;
		levelGroups = new LevelGroupAnimationEvents[groupCount];
		m.mapHandler.levelGroups = new Animator[groupCount];
		levelButtons = new GameObject[levelCount];
		imgs.levels = new ImgList[levelCount];
		List<StarGateBehavior> gateList = new List<StarGateBehavior> ();

		// the gate menus all gates share
		GameObject unlock = Obj ("UnlockGateMenu", canvas, false);
		unlockGateMenu = unlock.AddComponent<UnlockGateMenu> ();
		unlockGateMenu.message = Label ("Message", unlock.transform);
		unlockButton = Button<UnlockButtonAnimationEvents> ("UnlockButton", unlock.transform);
		unlockButton.unlockGateMenuScript = unlockGateMenu;
		unlockExitButton = Button<ButtonAnimationEvents> ("ExitButton", unlock.transform);
		unlockExitButton.isGateMenuExitButton = true;
		unlockExitButton.menuToClose = unlock;
		GameObject locked = Obj ("GateLockedMenu", canvas, false);
		Text lockedCost = Label ("Cost", locked.transform);
		gateLockedExitButton = Button<ButtonAnimationEvents> ("ExitButton", locked.transform);
		gateLockedExitButton.isGateMenuExitButton = true;
		gateLockedExitButton.menuToClose = locked;

		for (int g = 0; g < groupCount; g++) {
			GameObject group = Obj ("LevelGroup" + g, canvas);
			m.mapHandler.levelGroups[g] = group.AddComponent<Animator> ();
			levelGroups[g] = group.AddComponent<LevelGroupAnimationEvents> ();
			for (int i = g * perGroup; i < Math.Min (levelCount, (g + 1) * perGroup); i++)
				imgs.levels[i] = LevelButton (i, group.transform);

			// the gate in front of every group but the first
			if (g > 0) {
				GameObject gateGO = Obj ("StarGate" + g, group.transform);
				StarGateBehavior gate = gateGO.AddComponent<StarGateBehavior> ();
				gate.levelGroupLocked = g;
				gate.unlockMenu = unlockGateMenu;
				gate.gateLockedMenu = locked;
				gate.gateCostMenuText = lockedCost;
				gate.gateCostGroupText = Label ("Cost", gateGO.transform);
				gate.nextLevelGroupButton = Obj ("NextGroupButton", group.transform, false);
				gate.gateOpenImg = Obj ("GateOpen", group.transform, false);
				Blank (gate);
				gateList.Add (gate);
			}
		}
		imgs.gates = gateList;
		gates = gateList.ToArray ();

		// the start-level menu: title, play
		startLevelMenu = Obj ("StartLevelMenu", canvas, false);
		StartLevelMenuHandler menu = m.startLevelMenuHandler;
		menu.startLevelMenu = m.gameStateHandler.startLevelMenu = startLevelMenu;
		menu.startLevelTitle = Label ("Title", startLevelMenu.transform);
		playButton = Button<ButtonAnimationEvents> ("PlayButton", startLevelMenu.transform);
		playButton.isPlayButton = true;
		playButton.canvasToOpen = gameCanvas;
		playButton.menuToClose = startLevelMenu;
		startLevelExitButton = Button<ButtonAnimationEvents> ("ExitButton", startLevelMenu.transform);
		startLevelExitButton.menuToClose = startLevelMenu;
		for (int i = 0; i < levelCount; i++) {
			OnClick (levelButtons[i], level, "SelectLevel", i);
			OnClick (levelButtons[i], m.activationHandler, "Activate", startLevelMenu);
		}

		// map settings: music, sfx, facebook
		GameObject settingsPanel = Obj ("MapSettingsPanel", canvas, false);
		mapSettingsButton = Button<ButtonAnimationEvents> ("MapSettingsButton", canvas);
		mapSettingsButton.isSettingsButton = true;
		mapSettingsButton.settingsPanel = settingsPanel;
		mapMusicToggle = Button<SettingsMusicAnimationEvents> ("MusicButton", settingsPanel.transform);
		mapMusicToggle.thisAnimator = mapMusicToggle.GetComponent<Animator> ();
		mapMusicToggle.isMapSettings = true;
		mapSfxToggle = Button<SettingsSfxAnimationEvents> ("SfxButton", settingsPanel.transform);
		mapSfxToggle.thisAnimator = mapSfxToggle.GetComponent<Animator> ();
		facebookButton = Button<SettingsFacebookAnimationEvents> ("FacebookButton", settingsPanel.transform);
		facebookButton.mapSettingsButtonAnimationEvents = mapSettingsButton;
		m.faceBookHandler.loginPanel = Obj ("FacebookLogin", canvas, false);

		// map stores
		StoreHandler store = m.storeHandler;
		store.heartPackCost = new int[] { 10, 25 };
		store.heartPackAmount = new int[] { 1, 5 };
		store.candyPackCost = new float[] { 0.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f };
		store.candyPackAmount = new int[] { 20, 100, 200, 1000, 4000, 10000 };
		store.heartStore = Obj ("HeartStore", canvas, false);
		store.candyStore = Obj ("CandyStore", canvas, false);
		m.unibillHandler.candyStoreMap = store.candyStore;
		mapHeartPackButtons = new PurchaseButtonAnimationEvents[] {
			HeartPack ("HeartPack0", store.heartStore.transform, true, true), HeartPack ("HeartPack1", store.heartStore.transform, true, false) };
		mapHeartsVideoButton = UiButton ("HeartsVideoButton", store.heartStore.transform, m.videoHandler, "RunAd", true);
		mapCandyPackButtons = CandyPacks (store.candyStore.transform, true);
		player.heartStoreTimer = Label ("HeartTimer", store.heartStore.transform);
		player.storeHeartCount = Label ("HeartCount", store.heartStore.transform).gameObject;
		mapHeartStoreButton = Button<ButtonAnimationEvents> ("HeartStoreButton", canvas);
		mapHeartStoreButton.menuToOpen = store.heartStore;
		mapCandyStoreButton = Button<ButtonAnimationEvents> ("CandyStoreButton", canvas);
		mapCandyStoreButton.menuToOpen = store.candyStore;
		mapHeartStoreExitButton = Button<ButtonAnimationEvents> ("ExitButton", store.heartStore.transform);
		mapHeartStoreExitButton.menuToClose = store.heartStore;
		mapCandyStoreExitButton = Button<ButtonAnimationEvents> ("ExitButton", store.candyStore.transform);
		mapCandyStoreExitButton.menuToClose = store.candyStore;

		// FTUE objects on the map (blank and hidden)
		m.ftueHandler.FTUEMapHolder = Obj ("FTUEMapHolder", canvas, false);
		player.FTUEMap = Obj ("FTUEMap", canvas, false);
	}

	// a map level button: imgs[0] is the button (its child 5 the level number), 1-4 the star frames
	// (none, 1, 2, 3), 5-8 the star overlays (0, 1, 2, 3), 9 the lock
	static ImgList LevelButton (int i, Transform group) {
		GameObject button = Obj ("L" + i, group);
		button.AddComponent<Image> ();
		button.AddComponent<Button> ();
		levelButtons[i] = button;
		ImgList list = new ImgList ();
		list.imgs = new GameObject[10];
		list.imgs[0] = button;
		string[] names = { "NoStar", "OneStar", "TwoStars", "ThreeStars", "Overlay0" };
		for (int k = 0; k < 5; k++)
			list.imgs[k + 1] = Img (names[k], button.transform);
		Text number = Label ("Number", button.transform);
		number.text = (i + 1).ToString ();
		list.imgs[6] = Img ("Overlay1", button.transform);
		list.imgs[7] = Img ("Overlay2", button.transform);
		list.imgs[8] = Img ("Overlay3", button.transform);
		list.imgs[9] = Img ("Lock", button.transform);
		return list;
	}

	static BoostButtonBehavior Boost (string name, Transform parent) {
		GameObject slot = Obj (name, parent);
		slot.AddComponent<Button> ();
		BoostButtonBehavior boost = slot.AddComponent<BoostButtonBehavior> ();
		boost.boostAmount = Label ("Amount", slot.transform);
		boost.emptyBoostImg = BoostIcon ("Empty", slot.transform);
		boost.bombBoostImg = BoostIcon ("Bomb", slot.transform);
		boost.fireBoostImg = BoostIcon ("Fire", slot.transform);
		boost.zapBoostImg = BoostIcon ("Zap", slot.transform);
		boost.pushBoostImg = BoostIcon ("Push", slot.transform);
		boost.pullBoostImg = BoostIcon ("Pull", slot.transform);
		boost.SetBoostType (0);
		return boost;
	}

	static GameObject BoostIcon (string name, Transform parent) {
		GameObject icon = Obj (name, parent, false);
		icon.AddComponent<Image> ();
		icon.AddComponent<BoostButtonAnimationEvents> ();
		return icon;
	}

	// a heart pack with its amount and cost
	static PurchaseButtonAnimationEvents HeartPack (string name, Transform store, bool isMapStore, bool isPack0) {
		PurchaseButtonAnimationEvents pack = Button<PurchaseButtonAnimationEvents> (name, store);
		pack.isMapStore = isMapStore;
		pack.isHeartPack0 = isPack0;
		pack.isHeartPack1 = !isPack0;
		StoreLabel ("heartPackAmount" + (isPack0 ? 0 : 1), pack.transform, isMapStore);
		StoreLabel ("heartPackCost" + (isPack0 ? 0 : 1), pack.transform, isMapStore);
		return pack;
	}

	// a candy store's packs, each with its amount and price, its onClick buys the pack's item through
	// billing; and the free candy video's amount
	static GameObject[] CandyPacks (Transform store, bool isMapStore) {
		string[] items = { "20 Candies", "100 Candies", "200 Candies", "1000 Candies", "4000 Candies", "10000 Candies" };
		GameObject[] packs = new GameObject[items.Length];
		for (int i = 0; i < items.Length; i++) {
			packs[i] = UiButton ("CandyPack" + i, store, management.unibillHandler, "Buy", items[i]);
			StoreLabel ("candyPackAmount" + i, packs[i].transform, isMapStore);
			StoreLabel ("candyPackCost" + i, packs[i].transform, isMapStore);
		}
		StoreLabel ("candyPackFreeVideoAmount", store, isMapStore);
		return packs;
	}

	// the StoreHandler label of this name (the game's stores' names begin with "game")
	static void StoreLabel (string field, Transform parent, bool isMapStore) {
		if (!isMapStore)
			field = "game" + char.ToUpper (field[0]) + field.Substring (1);
		typeof (StoreHandler).GetField (field).SetValue (management.storeHandler, Label (field, parent));
	}

	// ---- sound: every AudioSource with a clip of some length, the settings toggles
	static void BuildSound (SoundHandler sound) {
		sound.mapMusicBtn = mapMusicToggle;
		sound.gameMusicBtn = gameMusicToggle;
		sound.mapSfxBtn = mapSfxToggle;
		sound.gameSfxBtn = gameSfxToggle;
		sound.mapMusicButton = mapMusicToggle.GetComponent<Animator> ();
		sound.gameMusicButton = gameMusicToggle.GetComponent<Animator> ();
		sound.mapSfxButton = mapSfxToggle.GetComponent<Animator> ();
		sound.gameSfxButton = gameSfxToggle.GetComponent<Animator> ();
		Blank (sound);
		sound.menuMusic.clip = AudioClip.Make ("MenuMusic", 60f);
		sound.menuMusic.loop = true;
		sound.gameMusic.clip = AudioClip.Make ("GameMusic", 60f);
		sound.gameMusic.loop = true;
	}

	// ---- props: the level props handlers and a prefab for every prop name of the level data
	static void BuildProps (Management m, int levelCount) {
		GameObject holder = Obj ("LevelProps", sceneRoot);
		LevelPropCsvPullHandler csvProps = holder.AddComponent<LevelPropCsvPullHandler> ();
		PropSpawnHandler props = holder.AddComponent<PropSpawnHandler> ();
		LevelPropTransformHandler transforms = holder.AddComponent<LevelPropTransformHandler> ();
		m.levelHandler.propSpawner = props;
		csvProps.propHolder = props.propHolder = transforms.mPropHolder = m.levelHandler.propsHolder;
		csvProps.mSpawnHolder = props.mSpawnHolder = transforms.mSpawnHolder = m.levelHandler.spawnHolder;
		transforms.levelPropData = m.levelHandler.csvFile;

		csvProps.iceBlockSpawns = props.iceBlockSpawns = IceBlockSpawns ();
		csvProps.metalBlock = props.metalBlock = MetalBlock ();
		csvProps.blocker = props.blocker = Prop ("Blocker", 25);
		csvProps.brickSmallTile = props.brickSmallTile = Prop ("BrickSmallTile", 20);
		csvProps.brickSmallShadow = props.brickSmallShadow = Prop ("BrickSmallShadow", 20);
		csvProps.brickLargeTile = props.brickLargeTile = Prop ("BrickLargeTile", 35);
		csvProps.brickLargeShadow = props.brickLargeShadow = Prop ("BrickLargeShadow", 35);
		csvProps.stoneSmall = props.stoneSmall = Prop ("StoneSmall", 20);
		csvProps.stoneLarge = props.stoneLarge = Prop ("StoneLarge", 35);
		csvProps.woodBlock = props.woodBlock = Prop ("WoodBlock", 25);
		csvProps.fenceSmall = props.fenceSmall = Fence ("FenceSmall", 25);
		csvProps.fenceLarge = props.fenceLarge = Fence ("FenceLarge", 40);
		csvProps.iceBlockEmpty = props.iceBlockEmpty = PropPrefab ("IceBlockEmpty", "IceBlockEmpty", 25);
		csvProps.iceBlockEmpty.AddComponent<IceBlockBehavior> ();
		csvProps.glassWallSmall = props.glassWallSmall = PropPrefab ("GlassWallSmall", "Glass", 25);
		csvProps.glassWallLarge = props.glassWallLarge = PropPrefab ("GlassWallLarge", "Glass", 40);
		csvProps.spawnBoxAnything = props.spawnBoxAnything = SpawnBox ("SpawnBoxAnything", box => box.isAnything = true);
		csvProps.spawnBoxReg = props.spawnBoxReg = SpawnBox ("SpawnBoxReg", box => box.isReg = true);
		csvProps.spawnBoxFire = props.spawnBoxFire = SpawnBox ("SpawnBoxFire", box => box.isFire = true);
		csvProps.spawnBoxZap = props.spawnBoxZap = SpawnBox ("SpawnBoxZap", box => box.isZap = true);
		csvProps.spawnBoxPush = props.spawnBoxPush = SpawnBox ("SpawnBoxPush", box => box.isPush = true);
		csvProps.spawnBoxPull = props.spawnBoxPull = SpawnBox ("SpawnBoxPull", box => box.isPull = true);
		csvProps.spawnBoxMulti = props.spawnBoxMulti = SpawnBox ("SpawnBoxMulti", box => box.isMulti = true);
		csvProps.spawnBoxMini = props.spawnBoxMini = SpawnBox ("SpawnBoxMini", box => box.isMini = true);

		// animated prop groups: one that rotates, one that an animation moves (its pfx keep playing)
		GameObject rotate = PlayerLoop.NewPrefab ("PropAnimationRotate01");
		rotate.tag = "PropAnimation";
		rotate.AddComponent<RectTransform> ();
		rotate.AddComponent<PropRotationBehavior> ();
		GameObject move = PlayerLoop.NewPrefab ("PropAnimationMove01");
		move.tag = "PropAnimation";
		move.AddComponent<RectTransform> ();
		move.AddComponent<Animator> ();
		move.AddComponent<PropAnimationSpeedController> ();
		GameObject movePfx = Obj ("Pfx", move.transform);
		movePfx.AddComponent<RectTransform> ();
		movePfx.tag = "PropAnimationPfx";
		move.AddComponent<AnimatedPropPfxHandler> ().animatedPfx = new ParticleSystem[] { movePfx.AddComponent<ParticleSystem> () };
		props.PropAnimations = new List<GameObject> { rotate, move };
	}

	static GameObject Prop (string name, float radius) {
		GameObject prop = PropPrefab (name, "Prop", radius);
		prop.AddComponent<BoxBehavior> ();
		return prop;
	}

	static GameObject PropPrefab (string name, string tag, float radius) {
		GameObject prop = PlayerLoop.NewPrefab (name);
		prop.tag = tag;
		prop.AddComponent<RectTransform> ().sizeDelta = new Vector2 (radius * 2, radius * 2);
		prop.AddComponent<Image> ();
		prop.AddComponent<CircleCollider2D> ().radius = radius;
		return prop;
	}

	static GameObject IceBlockSpawns () {
		GameObject ice = PropPrefab ("IceBlockSpawns", "IceBlock", 25);
		IceBlockSpawnsBehavior spawns = ice.AddComponent<IceBlockSpawnsBehavior> ();
		foreach (string type in new[] { "Reg", "Fire", "Zap", "Bomb", "Push", "Pull", "Multi", "Mini" })
			spawns.popplingTypes.Add (Img (type + "Icon", ice.transform));
		return ice;
	}

	static GameObject MetalBlock () {
		GameObject metal = PropPrefab ("MetalBlock", "MetalBlock", 25);
		MetalBlockBehavior block = metal.AddComponent<MetalBlockBehavior> ();
		ParticleSystem glow = Obj ("ChargeGlow", metal.transform).AddComponent<ParticleSystem> ();
		glow.loop = false;
		glow.duration = 6f;
		block.lightning = Obj ("Lightning", metal.transform, false);
		block.lightning.tag = "ZapPfx";
		block.lightning.AddComponent<LightningBehavior> ().isBlock = true;
		Trigger (block.lightning, 60);
		return metal;
	}

	// a fence and its fire: the fire's trigger spreads the fire while the fence burns
	static GameObject Fence (string name, float radius) {
		GameObject fence = PropPrefab (name, "Fence", radius);
		FenceBehavior behavior = fence.AddComponent<FenceBehavior> ();
		GameObject fire = Obj ("Fire", fence.transform);
		behavior.fire = fire;
		behavior.firePfx = fire.AddComponent<ParticleSystem> ();
		behavior.fireCol = Trigger (fire, radius + 20);
		fire.AddComponent<Rigidbody2D> ().isKinematic = true;
		fire.AddComponent<FenceFireCollisionDetect> ().fence = behavior;
		return fence;
	}

	static GameObject SpawnBox (string name, Action<SpawnBoxHandler> kind) {
		GameObject box = PlayerLoop.NewPrefab (name);
		box.AddComponent<RectTransform> ().sizeDelta = new Vector2 (100, 100);
		kind (box.AddComponent<SpawnBoxHandler> ());
		return box;
	}

	// ---- prefabs and pools
	static void BuildPrefabs (Management m) {
		// popplers: their looks, the regular pool and the specials
		PopplerManager manager = Obj ("PopplerManager", sceneRoot).AddComponent<PopplerManager> ();
		manager.ListOfPoppler = new List<PopplerManager.PopplerData> ();
		PopplerManager.PopplerType[] colours = { PopplerManager.PopplerType.Green, PopplerManager.PopplerType.Yellow,
			PopplerManager.PopplerType.Blue, PopplerManager.PopplerType.Pink, PopplerManager.PopplerType.Purple, PopplerManager.PopplerType.Orange };
		foreach (PopplerManager.PopplerType colour in colours) {
			manager.ListOfPoppler.Add (Look (colour, PopplerManager.PopplerSize.Mini, 20));
			manager.ListOfPoppler.Add (Look (colour, PopplerManager.PopplerSize.Regular, 30));
			manager.ListOfPoppler.Add (Look (colour, PopplerManager.PopplerSize.Mega, 50));
		}
		manager.ListOfPoppler.Add (Look (PopplerManager.PopplerType.Multi, PopplerManager.PopplerSize.Mega, 50));

		// speeds in world units a second (the board is 6 x 9): the highest at which, on level 1, one tap where the
		// popplers are densest at the start pops all ten (on each of 40 random layouts tried); fire, zap and bomb at half
		GameObject poppling = Poppler ("Poppling", "Poppler");
		poppling.AddComponent<PopplerBehavior> ().speed = 0.15f;
		PopplerScript script = poppling.AddComponent<PopplerScript> ();
		script.rigidBodyRef = poppling.GetComponent<Rigidbody2D> ();
		script.spriteRendererRef = poppling.GetComponent<SpriteRenderer> ();
		script.circleColliderRef = poppling.GetComponent<CircleCollider2D> ();
		script.animatorRef = poppling.GetComponent<Animator> ();
		PoolMaster.AddPool ("Poppling", poppling, 20);

		GameObject bomb = Poppler ("PopplerBomb", "PopplerBomb");
		PopplerBombBehavior bombBehavior = bomb.AddComponent<PopplerBombBehavior> ();
		bombBehavior.fuseTime = 2f;
		bombBehavior.releaseTime = 1f;
		bombBehavior.speed = 0.075f;
		GameObject fire = Poppler ("PopplerFire", "PopplerFire");
		PopplerFireBehavior fireBehavior = fire.AddComponent<PopplerFireBehavior> ();
		fireBehavior.releaseTime = 1f;
		fireBehavior.speed = 0.075f;
		GameObject zap = Poppler ("PopplerZap", "PopplerZap");
		PopplerZapBehavior zapBehavior = zap.AddComponent<PopplerZapBehavior> ();
		zapBehavior.releaseTime = 1f;
		zapBehavior.speed = 0.075f;
		zapBehavior.origSprite = new Sprite ("PopplerZap");
		GameObject push = Poppler ("PopplerPush", "PopplerPush");
		PopplerPushPullBehavior pushBehavior = push.AddComponent<PopplerPushPullBehavior> ();
		pushBehavior.releaseTime = 1f;
		pushBehavior.speed = 0.15f;
		GameObject pull = Poppler ("PopplerPull", "PopplerPull");
		PopplerPushPullBehavior pullBehavior = pull.AddComponent<PopplerPushPullBehavior> ();
		pullBehavior.releaseTime = 1f;
		pullBehavior.speed = 0.15f;
		foreach (GameObject special in new[] { bomb, fire, zap, push, pull })
			PoolMaster.AddPool ("PopplingsSpecial", special, 2);

		// pop rings: regular and mini per colour, the player's popper
		foreach (string colour in new[] { "Green", "Yellow", "Blue", "Pink", "Purple", "Orange" }) {
			PoolMaster.AddPool ("PopPfxRegular", Ring ("PopPfx" + colour, ring => ring.isRegPopPfx = true), 2);
			PoolMaster.AddPool ("PopPfxMini", Ring ("PopPfxMini" + colour, ring => ring.isMini = true), 1);
		}
		PoolMaster.AddPool ("PopPfxUserPop", Ring ("PopPfxUser", ring => ring.isUserPopPfx = true), 1);

		// special pops
		GameObject explode = Effect ("PopPfxExplode", "PopPfx", 0.1f, 5.5f);
		explode.AddComponent<PfxBigCollisionDetect> ();
		explode.AddComponent<SFXBehavior> ().soundEffectType = SFXBehavior.SfxType.FirePop;
		GameObject multi = Ring ("PopMultiPfx", ring => ring.isMultiPfx = true);
		GameObject zapBall = Effect ("PopZapPfx", "ZapPfx", 20, 0f);
		zapBall.AddComponent<LightningBehavior> ();
		zapBall.AddComponent<DeleteZapBallPfx> ();
		zapBall.AddComponent<SFXBehavior> ().soundEffectType = SFXBehavior.SfxType.ZapPop;
		zapBall.GetComponent<ParticleSystem> ().duration = 2f;
		GameObject pushRing = Effect ("PopPushPfx", "PushPfx", 80, 3f);
		pushRing.AddComponent<PfxPushCollisionDetect> ();
		GameObject pullRing = Effect ("PopPullPfx", "PopPfx", 80, 3f);
		pullRing.AddComponent<PfxPullCollisionDetect> ();
		GameObject fireBall = Effect ("FireBallSingle", "Fire", 15, 0f);
		fireBall.AddComponent<FirePfxTriggerBehavior> ();
		fireBall.AddComponent<FireBallSingleBehavior> ().destructTime = 1.5f;
		foreach (GameObject special in new[] { explode, multi, zapBall, pushRing, pullRing, fireBall })
			PoolMaster.AddPool ("SpecialPopPfx", special, 1);
		GameObject firePfx = Effect ("FirePfx", "Fire", 50, 1.5f);
		firePfx.AddComponent<FirePfxTriggerBehavior> ();
		PoolMaster.AddPool ("FirePfx", firePfx, 1);

		// combos
		GameObject heatWave = Effect ("PopHeatWavePfx", "PopPfx", 150, 5f);
		heatWave.AddComponent<HeatWaveBehavior> ();
		GameObject zapSurge = Effect ("PopZapSurgePfx", "ZapPfx", 120, 3f);
		zapSurge.AddComponent<LightningBehavior> ();
		GameObject vortex = Effect ("PopEnergyVortexPfx", "ZapPfx", 120, 0f);
		vortex.GetComponent<ParticleSystem> ().duration = 3f;
		vortex.AddComponent<EnergyVortexBehavior> ().lightningPfx = Obj ("Lightning", vortex.transform).AddComponent<ParticleSystem> ();
		vortex.AddComponent<FireBallSingleBehavior> ().destructTime = 3.5f;
		GameObject plasma = Effect ("PopPlasmaTrapPfx", "PopPfx", 120, 0f);
		plasma.GetComponent<ParticleSystem> ().duration = 3f;
		plasma.AddComponent<PlasmaTrapBehavior> ();
		plasma.AddComponent<FireBallSingleBehavior> ().destructTime = 4f;
		foreach (GameObject combo in new[] { heatWave, zapSurge, vortex, plasma })
			PoolMaster.AddPool ("PopPfxCombo", combo, 0);

		// prop effects
		PoolMaster.AddPool ("PropPfx", Pfx ("IcePfx"), 1);
		PoolMaster.AddPool ("PropPfx", Pfx ("BrokenFencePfx"), 1);
		GameObject shard = Effect ("GlassShard", "Untagged", 8, 0f);
		shard.AddComponent<Image> ();
		GlassShardCollisionDetect shardBehavior = shard.AddComponent<GlassShardCollisionDetect> ();
		for (int i = 0; i < shardBehavior.glassImgs.Length; i++)
			shardBehavior.glassImgs[i] = new Sprite ("GlassShard" + i);
		PoolMaster.AddPool ("PropPfx", shard, 6);

		// misc effects: pop pieces, zap and fire on a poppler, the push trail, the zap ball again
		GameObject pieces = Pfx ("PopPieces");
		PopPiecesHandler piecesHandler = pieces.AddComponent<PopPiecesHandler> ();
		piecesHandler.popPieces.Add (pieces.GetComponent<ParticleSystem> ());
		piecesHandler.popPieces.Add (Obj ("Pieces", pieces.transform).AddComponent<ParticleSystem> ());
		piecesHandler.popColors.AddRange (PopColours ());
		PoolMaster.AddPool ("MiscEffects", pieces, 10);
		GameObject zapAttack = Pfx ("ZapAttackPfx");
		zapAttack.GetComponent<ParticleSystem> ().duration = 0.5f;
		PoolMaster.AddPool ("MiscEffects", zapAttack, 2);
		GameObject fireAttack = Pfx ("FireAttackPfx");
		fireAttack.GetComponent<ParticleSystem> ().duration = 1f;
		PoolMaster.AddPool ("MiscEffects", fireAttack, 2);
		GameObject trail = Pfx ("PushTrail");
		trail.AddComponent<TrailRendererHelper> ();
		PoolMaster.AddPool ("MiscEffects", trail, 2);
		PoolMaster.AddPool ("MiscEffects", zapBall, 0);

		// UI effects: points, the multiplier badge, stars, hearts, combo texts, free candy
		GameObject popPoints = PlayerLoop.NewPrefab ("PopPoints");
		PopPointsBehavior pointsBehavior = popPoints.AddComponent<PopPointsBehavior> ();
		GameObject pointsText = Obj ("Points", popPoints.transform);
		pointsBehavior.pointAnimator = pointsText.AddComponent<Animator> ();
		pointsBehavior.pointText = pointsText.AddComponent<Text> ();
		pointsText.AddComponent<DeleteAfterAnimation> ();
		pointsBehavior.speedToScore = 300;
		pointsBehavior.popColors.AddRange (PopColours ());
		pointsBehavior.popColors.AddRange (new[] { new Color (1, 0.4f, 0, 1), new Color (0.8f, 0.2f, 1, 1), Color.white });
		PoolMaster.AddPool ("PopPfxUI", popPoints, 10);
		GameObject badge = PlayerLoop.NewPrefab ("PopMultiplier");
		badge.AddComponent<PopMultiBehavior> ().speedToScore = 3;	// world units a second, as the candy's
		GameObject badgeText = Obj ("Text", badge.transform);
		badgeText.AddComponent<Text> ();
		badgeText.AddComponent<DeleteAfterAnimation> ();
		PoolMaster.AddPool ("PopPfxUI", badge, 1);
		foreach (string combo in new[] { "HeatWaveComboText", "ZapSurgeComboText", "EnergyVortexComboText", "PlasmaTrapComboText" }) {
			GameObject text = PlayerLoop.NewPrefab (combo);
			text.AddComponent<PopComboTextBehavior> ();
			GameObject label = Obj ("Text", text.transform);
			label.AddComponent<Text> ().text = combo;
			label.AddComponent<DeleteAfterAnimation> ();
			PoolMaster.AddPool ("PopPfxUI", text, 0);
		}
		PoolMaster.AddPool ("PopPfxUI", Pfx ("StarsPfx"), 1);
		GameObject sliderStar = Pfx ("SliderStarPfx");
		sliderStar.AddComponent<SliderStarScoreBehavior> ();
		PoolMaster.AddPool ("PopPfxUI", sliderStar, 3);
		GameObject heart = Pfx ("HeartCollectPfx");
		heart.AddComponent<HeartCollectPfxSoundBehavior> ();
		PoolMaster.AddPool ("PopPfxUI", heart, 1);
		GameObject starScore = Pfx ("StarScorePfx");
		starScore.AddComponent<StarCollectPfxSoundBehavior> ();
		PoolMaster.AddPool ("PopPfxUI", starScore, 3);
		GameObject freeCandy = Pfx ("FreeCandyPfx");
		Obj ("Text", freeCandy.transform).AddComponent<Text> ();
		PoolMaster.AddPool ("PopPfxUI", freeCandy, 1);

		// candy is instantiated, not pooled
		GameObject candy = PlayerLoop.NewPrefab ("Candy");
		candy.layer = 9;
		candy.AddComponent<Image> ();
		CandyBehavior candyBehavior = candy.AddComponent<CandyBehavior> ();
		candyBehavior.speedToScore = 6;
		candyBehavior.sparkleTrail = Obj ("SparkleTrail", candy.transform).AddComponent<ParticleSystem> ();
		m.scorePfxHandler.candyPrefab = candy;
	}

	static PopplerManager.PopplerData Look (PopplerManager.PopplerType type, PopplerManager.PopplerSize size, float scale) {
		PopplerManager.PopplerData look = new PopplerManager.PopplerData ();
		look.Name = "Poppler" + size + type;
		look.Size = size;
		look.Type = type;
		look.Scale = new Vector3 (scale, scale, 1);
		look.FixedAngle = true;
		look.Sprite = new Sprite (look.Name);
		look.CircleColliderCenter = Vector2.zero;
		look.CricleColliderRadius = 0.5f;
		look.Animation = new RuntimeAnimatorController (look.Name);
		return look;
	}

	// a poppler: sprite, body, circle (0.5 at a scale of 30) and animator, on the popplers' layer
	static GameObject Poppler (string name, string tag) {
		GameObject poppler = PlayerLoop.NewPrefab (name);
		poppler.tag = tag;
		poppler.layer = 8;
		poppler.transform.localScale = new Vector3 (30, 30, 1);
		poppler.AddComponent<SpriteRenderer> ().sprite = new Sprite (name);
		poppler.AddComponent<Rigidbody2D> ().fixedAngle = true;
		poppler.AddComponent<CircleCollider2D> ().radius = 0.5f;
		poppler.AddComponent<Animator> ();
		return poppler;
	}

	// a pop ring: a trigger circle that PfxCollisionDetect grows and shrinks, with its particles
	static GameObject Ring (string name, Action<PfxCollisionDetect> kind) {
		GameObject ring = Effect (name, "PopPfx", 0.0001f, 0f);
		kind (ring.AddComponent<PfxCollisionDetect> ());
		return ring;
	}

	// an effect with a trigger circle; a lifetime above 0 takes it back to its pool after that time
	static GameObject Effect (string name, string tag, float radius, float lifetime) {
		GameObject effect = Pfx (name);
		effect.tag = tag;
		Trigger (effect, radius);
		effect.AddComponent<Rigidbody2D> ().isKinematic = true;
		if (lifetime > 0)
			effect.AddComponent<FireBallSingleBehavior> ().destructTime = lifetime;
		return effect;
	}

	static GameObject Pfx (string name) {
		GameObject pfx = PlayerLoop.NewPrefab (name);
		ParticleSystem ps = pfx.AddComponent<ParticleSystem> ();
		ps.loop = false;
		ps.duration = 1f;
		return pfx;
	}

	static CircleCollider2D Trigger (GameObject go, float radius) {
		CircleCollider2D col = go.AddComponent<CircleCollider2D> ();
		col.isTrigger = true;
		col.radius = radius;
		return col;
	}

	// in the order PopPiecesHandler and PopPointsBehavior index them: green, blue, pink, purple, orange, yellow
	static Color[] PopColours () {
		return new[] { Color.green, Color.blue, new Color (1, 0.5f, 0.8f, 1), new Color (0.6f, 0.2f, 0.8f, 1), new Color (1, 0.6f, 0, 1), Color.yellow };
	}

	// ---- scene objects
	static GameObject Obj (string name, Transform parent, bool active = true) {
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent, false);
		if (!active)
			go.SetActive (false);
		return go;
	}

	static GameObject Ui (string name, Transform parent, float width, float height) {
		GameObject go = Obj (name, parent);
		go.AddComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		return go;
	}

	static GameObject Img (string name, Transform parent) {
		GameObject go = Obj (name, parent, false);
		go.AddComponent<Image> ();
		return go;
	}

	static Text Label (string name, Transform parent) {
		return Obj (name, parent).AddComponent<Text> ();
	}

	static void Wall (float x, float y) {
		GameObject wall = Obj ("Wall", walls.transform);
		wall.tag = "Wall";
		wall.transform.localPosition = new Vector3 (x, y, 0);
		wall.AddComponent<CircleCollider2D> ().radius = 50;
	}

	// a UI button with its Animator and the script its animation events call
	static T Button<T> (string name, Transform parent, bool active = true) where T : Component {
		GameObject go = Obj (name, parent, active);
		go.AddComponent<Image> ();
		go.AddComponent<Button> ();
		go.AddComponent<Animator> ();
		return go.AddComponent<T> ();
	}

	// a UI button whose onClick calls a game method with its argument
	static GameObject UiButton (string name, Transform parent, Component target, string method, params object[] args) {
		GameObject go = Obj (name, parent);
		go.AddComponent<Image> ();
		go.AddComponent<Button> ();
		OnClick (go, target, method, args);
		return go;
	}

	static void OnClick (GameObject button, Component target, string method, params object[] args) {
		onClicks.TryGetValue (button, out Action calls);
		onClicks[button] = calls + (() => Call (target, method, args));
	}

	// fills every unset public field of an engine type with a blank placeholder (objects hidden)
	public static void Blank (Component c) {
		foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			if (f.IsInitOnly || f.IsDefined (typeof (NonSerializedAttribute)))
				continue;
			if (f.FieldType.IsArray) {
				Array array = f.GetValue (c) as Array;
				if (array == null)
					continue;
				for (int i = 0; i < array.Length; i++)
					if (IsNull (array.GetValue (i)))
						array.SetValue (Placeholder (f.FieldType.GetElementType (), f.Name + i, c.transform), i);
			} else if (IsNull (f.GetValue (c))) {
				object placeholder = Placeholder (f.FieldType, f.Name, c.transform);
				if (placeholder != null)
					f.SetValue (c, placeholder);
			}
		}
	}

	static bool IsNull (object value) {
		return value == null || (value is UnityEngine.Object o && o == null);
	}

	static object Placeholder (Type type, string name, Transform parent) {
		if (type == typeof (GameObject))
			return Obj (name, parent, false);
		if (type == typeof (Transform))
			return Obj (name, parent).transform;
		if (type == typeof (RectTransform))
			return Obj (name, parent).AddComponent<RectTransform> ();
		if (type == typeof (Sprite))
			return new Sprite (name);
		if (type == typeof (Font))
			return new Font (name);
		if (type == typeof (RuntimeAnimatorController))
			return new RuntimeAnimatorController (name);
		if (type == typeof (AudioClip))
			return AudioClip.Make (name, 1f);
		if (type == typeof (Collider2D))
			type = typeof (CircleCollider2D);
		if (typeof (Component).IsAssignableFrom (type) && type.Namespace != null && type.Namespace.StartsWith ("UnityEngine") && !type.IsAbstract) {
			Component comp = Obj (name, parent).AddComponent (type);
			if (comp is AudioSource source)
				source.clip = AudioClip.Make (name, 1f);
			return comp;
		}
		return null;
	}
}

// the clip an object's Animator plays when the object shows (the host's part): its animation events, a frame in
public class ClipEvents : MonoBehaviour {
	public Action events;

	void OnEnable () {
		StartCoroutine (Play ());
	}

	IEnumerator Play () {
		yield return null;
		events ();
	}
}
