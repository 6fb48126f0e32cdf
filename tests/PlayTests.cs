// Play a level (issue 4): start it from the map, tap, chain pops, points, stars, candy, and the level's layout.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of playing a level. Each test starts from a fresh launch; positions are in board units
/// with the origin at the centre, and the board's walls lie near x = ±300 and y = ±450.
/// </summary>
public class PlayTests {
	// boots, opens every level on the map (the A8 cheat) and the gate with its stars, and plays the level
	static Management Start (int level) {
		Management m = Game.Launch ();
		// Level 0 is open from the start; any other level first needs every level and the first
		// gate opened.
		if (level > 0)
			OpenAll (m);
		return Game.Play (level);
	}

	static void OpenAll (Management m) {
		// OpenAllLevels opens the levels, but the gate is a separate lock: it has to be unlocked
		// and its button pressed before the levels behind it can be picked.
		m.playerHandler.OpenAllLevels ();
		GameScene.gates[0].UnlockGate ();
		Assert.True (GameScene.Press (GameScene.unlockButton));
	}

	/// <summary>
	/// Looks only at direct children; the default empty prefix matches every name, because any
	/// string starts with "".
	/// </summary>
	static List<GameObject> Active (GameObject holder, string prefix = "") {
		List<GameObject> list = new List<GameObject> ();
		foreach (Transform t in holder.transform)
			if (t.gameObject.activeSelf && t.name.StartsWith (prefix))
				list.Add (t.gameObject);
		return list;
	}

	static List<GameObject> Units (Management m, string tag) {
		// Unit kinds differ by tag: "Poppler" covers both regular and mini popplers, while the
		// others use "PopplerMulti", "PopplerPull", "PopplerZap" and so on.
		return Active (m.levelHandler.unitGO).FindAll (u => u.tag == tag);
	}

	// puts the popplers still, in a row on y=0 from x0
	static void Row (List<GameObject> units, float x0, float step) {
		// Poppler i goes to x0 + step × i; for example x0 = −240 and step = 35 give −240, −205,
		// −170 and so on, up to 75 for the tenth.
		for (int i = 0; i < units.Count; i++) {
			units[i].transform.localPosition = new Vector3 (x0 + step * i, 0, 0);
			units[i].GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		}
	}

	static Transform Child (GameObject holder, int level, string name) {
		// The prop and spawn holders have one child per level, in level order, so the level number
		// is used as the child index.
		return Child (holder.transform.GetChild (level), name);
	}

	static Transform Child (Transform parent, string name) {
		// Returns the first direct child whose name starts with the given text, or null when none
		// matches, for example a spawned copy whose name has a suffix.
		foreach (Transform t in parent)
			if (t.name.StartsWith (name))
				return t;
		return null;
	}

	static void At (Transform t, float x, float y, float rotZ = 0) {
		// The position must match exactly; only the z rotation is compared to three decimal
		// places, since Euler angles come back as floats.
		Assert.Equal (new Vector3 (x, y, 0), t.localPosition);
		Assert.Equal (rotZ, t.localEulerAngles.z, 3);
	}

	[Fact]
	public void B3_PlayOpensTheGameAndStartsTheLevelPickedOnTheMap () {
		Management m = Start (3);
		// The title counts from 1, while the level index counts from 0.
		Assert.Equal ("Level 4", m.startLevelMenuHandler.startLevelTitle.text);
		Assert.Equal (3, m.levelHandler.GetCurrentLevel ());
		Assert.True (GameScene.gameCanvas.gameObject.activeSelf);
		Assert.False (GameScene.mapCanvas.gameObject.activeSelf);
		Assert.False (GameScene.startLevelMenu.activeSelf);
		Assert.True (m.gameStateHandler.CheckIfInPlayMode ());
		PlayerHandler p = m.playerHandler;
		Assert.Equal (1, p.playerPopCount);
		// Pops left counts only the regular and mini popplers: 12 + 6; the multi and the pull are
		// on the board but are not counted.
		Assert.Equal (12 + 6, p.numPopLeft);
		// 12 regular, 6 mini, 1 pull and a multi that doubles them: (12x10 + 6x5 + 20) x2 points; stars at 50/65/80 %
		Assert.Equal (12 + 6 + 2, Active (m.levelHandler.unitGO).Count);
		// (12 × 10 + 6 × 5 + 20) × 2 = 340, so the bar's maximum is the level's best possible
		// score.
		Assert.Equal (340, p.gamePointsSlider.maxValue);
		// 50 %, 65 % and 80 % of 340 are 170, 221 and 272; the candy marker sits at the full 340.
		Assert.Equal (new[] { 170f, 221f, 272f, 340f }, new[] { p.sliderStar01.value, p.sliderStar02.value, p.sliderStar03.value, p.candySlider.value });
		// Level 3 lays out four props and four spawn boxes under its own child of each holder.
		Assert.Equal (4, m.levelHandler.propsHolder.transform.GetChild (3).childCount);
		Assert.Equal (4, m.levelHandler.spawnHolder.transform.GetChild (3).childCount);
		// The music switches from the menu track to the game track once the level is running.
		PlayerLoop.Run (2f);
		Assert.True (m.soundHandler.gameMusic.isPlaying);
		Assert.False (m.soundHandler.menuMusic.isPlaying);
	}

	[Fact]
	public void B4_BoostSlotsShowTheLevelsBoosts () {
		StartLevelMenuHandler menu = Start (4).startLevelMenuHandler;	// "1,2,20,2,1,10,3,1,10"
		Assert.True (menu.boost0.bombBoostImg.activeSelf);
		// Slot 0 shows a bomb with an amount of 2 at a cost of 20; slot 1 shows fire and not a
		// bomb, at a cost of 10; slot 2 shows zap and can be pressed.
		Assert.Equal ("2", menu.boost0.boostAmount.text);
		Assert.Equal (2, menu.boost0.boostNumber);
		Assert.Equal (20, menu.boost0.boostCost);
		Assert.True (menu.boost1.fireBoostImg.activeSelf && !menu.boost1.bombBoostImg.activeSelf);
		Assert.Equal (10, menu.boost1.boostCost);
		Assert.True (menu.boost2.zapBoostImg.activeSelf);
		Assert.True (menu.boost2.GetComponent<Button> ().interactable);

		// level 0 has none: empty slots, not pressable, no amount
		menu = Start (0).startLevelMenuHandler;
		foreach (BoostButtonBehavior b in new[] { menu.boost0, menu.boost1, menu.boost2 }) {
			Assert.True (b.emptyBoostImg.activeSelf);
			Assert.False (b.GetComponent<Button> ().interactable);
			Assert.False (b.boostAmount.gameObject.activeSelf);
		}
	}

	[Fact]
	public void C1_TapThrowsThePopperWhereTapped () {
		Management m = Start (0);
		GameScene.Tap (new Vector2 (100, -200));
		// The tap spends the only pop at once, but the popper lands only after the throw
		// animation.
		Assert.Equal (0, m.playerHandler.playerPopCount);
		Assert.True (m.playerHandler.isPopping);
		Assert.True (m.characterHandler.firstTimeTouchAnimationPlaying);
		Assert.Contains ("Throw", m.characterHandler.characterAnimator.triggers);
		// No user popper exists yet, during the animation.
		Assert.Empty (Active (m.levelHandler.popPfxHolder, "PopPfxUser"));

		// 0.6 s is long enough for the throw animation to finish and the popper to be placed.
		PlayerLoop.Run (0.6f);
		Assert.False (m.characterHandler.firstTimeTouchAnimationPlaying);
		GameObject popper = Assert.Single (Active (m.levelHandler.popPfxHolder, "PopPfxUser"));
		// The popper lands at the tapped board position, with a reach of radius 45.
		Assert.Equal (new Vector3 (100, -200, 0), popper.transform.localPosition);
		Assert.Equal (45, popper.GetComponent<CircleCollider2D> ().radius);
		// The game's logging goes through Application.logMessageReceived into Game.log, which is
		// what Logged searches.
		Assert.True (Game.Logged ("LevelTimeBeforePopPlaced"));
	}

	[Fact]
	public void C2_TapWithNoPopsLeftShowsTheNoPopsMessage () {
		Management m = Start (0);
		GameObject msg = m.characterHandler.noPopsMsg;
		GameScene.Tap (Vector2.zero);
		// The first tap uses the one pop, so no message appears yet.
		Assert.False (msg.activeSelf);
		GameScene.Tap (Vector2.zero);
		Assert.True (msg.activeSelf);
		// The count stays at 0 instead of going below it.
		Assert.Equal (0, m.playerHandler.playerPopCount);
		// The message hides itself after about 2 s.
		PlayerLoop.Run (2.1f);
		Assert.False (msg.activeSelf);

		// not once the results show
		Assert.True (PlayerLoop.RunUntil (() => GameScene.resultsMenu.activeSelf, 60));
		// After the results show, a tap no longer raises the message.
		GameScene.Tap (Vector2.zero);
		Assert.False (msg.activeSelf);
	}

	[Fact]
	public void C3_PopplersTakeTheirLookDriftDiagonallyAndBounceOffTheWalls () {
		Management m = Start (3);	// 12 regular, 6 mini, 1 multi, 1 pull
		List<GameObject> regular = Units (m, "Poppler");
		Assert.Equal (18, regular.Count);
		// Regular popplers are drawn at scale 30 and mini ones at scale 20.
		Assert.Equal (12, regular.FindAll (u => u.name.StartsWith ("PopplerRegular") && u.transform.localScale.x == 30).Count);
		Assert.Equal (6, regular.FindAll (u => u.name.StartsWith ("PopplerMini") && u.transform.localScale.x == 20).Count);
		GameObject mega = Assert.Single (Units (m, "PopplerMulti"));
		// The multi unit carries the mega sprite.
		Assert.StartsWith ("PopplerMega", mega.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Single (Units (m, "PopplerPull"));

		foreach (GameObject u in regular) {
			Vector2 v = u.GetComponent<Rigidbody2D> ().velocity;
			Assert.Equal (0.15f, v.magnitude, 3);	// world units a second: 15 board units
			// Taking the angle modulo 90 folds every direction into one quadrant; for example a
			// velocity of (−0.1, 0.1) gives 135°, then 495°, then 45°. A diagonal drift must fall
			// near 45° within ±15°, with a half-degree margin for rounding.
			float angle = (Mathf.Atan2 (v.y, v.x) * Mathf.Rad2Deg + 360) % 90;
			Assert.InRange (angle, 29.5f, 60.5f);
		}
		Vector3 at = regular[0].transform.localPosition;
		PlayerLoop.Run (1f);
		Assert.NotEqual (at, regular[0].transform.localPosition);

		// left untapped, each crosses the board: they bounce and stay inside the walls
		PlayerLoop.Run (90f);
		foreach (Transform u in m.levelHandler.unitGO.transform) {
			// Still inside the walls and at the same speed: bounces change direction but never
			// speed.
			Assert.True (Mathf.Abs (u.localPosition.x) < 300 && Mathf.Abs (u.localPosition.y) < 450, u.name + " at " + u.localPosition);
			Assert.Equal (0.15f, u.GetComponent<Rigidbody2D> ().velocity.magnitude, 3);
		}
	}

	[Fact]
	public void C4_TapAmongRegularPopplersPopsThemInAChain () {
		Management m = Start (0);
		PlayerHandler p = m.playerHandler;
		List<GameObject> units = Units (m, "Poppler");
		// the popper reaches the first two; each pop's ring reaches the next, 35 further
		Row (units, -240, 35);
		GameObject third = units[2];
		PopplerScript look = third.GetComponent<PopplerScript> ();
		// The tap at −250 lands 10 to the left of the first poppler.
		GameScene.Tap (new Vector2 (-250, 0));

		// The third poppler at −170 is out of the popper's reach, so it falls only if the chain
		// carries on.
		Assert.True (PlayerLoop.RunUntil (() => !third.activeSelf, 10));
		string type = "PopPfx" + look.Type;
		// Each pop leaves a ring named after its colour at the spot where the poppler was.
		GameObject ring = Active (m.levelHandler.popPfxHolder, type).Find (r => r.transform.localPosition.x == -170);
		Assert.NotNull (ring);
		GameObject pieces = Active (m.levelHandler.popPfxHolder, "PopPieces").Find (r => r.transform.localPosition.x == -170);
		// The burst of pieces takes the colour of the poppler's type, as mapped by Colour.
		Assert.Equal (Colour (look.Type), pieces.GetComponent<ParticleSystem> ().startColor);

		// Ten pops of 10 points each make 100; the bar's text, value and total all agree.
		Assert.True (PlayerLoop.RunUntil (() => p.numPops == 10, 20));
		Assert.Equal (0, p.numPopLeft);
		Assert.Empty (Units (m, "Poppler"));
		Assert.Equal (100, p.playerGamePointTotal);
		Assert.Equal ("100", p.gamePointsText.text);
		Assert.Equal (100, p.gamePointsSlider.value);
	}

	// the chain carries on the level as it spawns: one tap amid the ten popplers as they start pops them all
	[Fact]
	public void C4_OneTapWhereThePopplersAreDensestClearsLevel1 () {
		Management m = Start (0);	// a returning player
		PlayerHandler p = m.playerHandler;
		int candy = p.playerCandyTotal;
		List<Vector3> at = Units (m, "Poppler").Select (u => u.transform.localPosition).ToList ();
		Assert.Equal (10, at.Count);
		// The tap goes to the centre of the popplers' bounding box: the midpoint (min + max) / 2
		// on each axis.
		GameScene.Tap (new Vector2 (at.Min (v => v.x) + at.Max (v => v.x), at.Min (v => v.y) + at.Max (v => v.y)) / 2);
		Assert.True (PlayerLoop.RunUntil (() => GameScene.resultsMenu.activeSelf, 60));
		Assert.Equal (100, p.playerGamePointTotal);
		// 100 points reaches level 0's candy threshold, so exactly one candy is added.
		Assert.Equal (candy + 1, p.playerCandyTotal);
	}

	/// <summary>
	/// The start colour expected for each type's pieces; any type not listed is expected to be
	/// yellow.
	/// </summary>
	static Color Colour (PopplerManager.PopplerType type) {
		switch (type) {
		case PopplerManager.PopplerType.Green: return Color.green;
		case PopplerManager.PopplerType.Blue: return Color.blue;
		case PopplerManager.PopplerType.Pink: return new Color (1, 0.5f, 0.8f, 1);
		case PopplerManager.PopplerType.Purple: return new Color (0.6f, 0.2f, 0.8f, 1);
		case PopplerManager.PopplerType.Orange: return new Color (1, 0.6f, 0, 1);
		default: return Color.yellow;
		}
	}

	[Fact]
	public void C5_PointsCrossingEachStarLightThatStarAndTheBottle () {
		Management m = Start (0);	// 100 points: stars at 30 (CSV), 65, 80; candy at 100
		PlayerHandler p = m.playerHandler;
		ScorePfxHandler score = m.scorePfxHandler;
		GameObject unit = Units (m, "Poppler")[0];
		GameObject[] handles = { score.sliderHandleReached01, score.sliderHandleReached02, score.sliderHandleReached03 };
		Sprite[] bottles = { p.oneStarBottle, p.twoStarBottle, p.threeStarBottle };
		// Each call adds points straight to the score without popping anything, so the running
		// totals are 20, 30, 70 and 80.
		int[] points = { 20, 10, 40, 10 };
		for (int i = 0; i < points.Length; i++) {
			score.SpawnPopPoints (unit, points[i], "PopPfxGreen", false);
			for (int s = 0; s < 3; s++)
				Assert.Equal (s < i, handles[s].activeSelf);	// 20, 30, 70, 80 points: 0, 1, 2, 3 stars
			// After i stars the bottle shows bottle i − 1; with no star yet the bottle is not
			// checked.
			Assert.True (i == 0 || p.bottleImg.sprite == bottles[i - 1]);
		}
		Assert.Equal ("80", p.gamePointsText.text);
		GameObject floating = Active (score.pfxHolderGame, "PopPoints")[0];
		// The first floating label shows its own +20 in the green of the effect name it was given.
		Assert.Equal ("+20", floating.GetComponent<PopPointsBehavior> ().pointText.text);
		Assert.Equal (Color.green, floating.GetComponent<PopPointsBehavior> ().pointText.color);
		// At 80 points the candy threshold of 100 has not been reached.
		Assert.Equal (0, m.scorePfxHandler.candyHolder.transform.childCount);

		// the candy threshold drops the level's candy, once
		score.SpawnPopPoints (unit, 20, "PopPfxGreen", false);
		Assert.Equal (1, m.scorePfxHandler.candyHolder.transform.childCount);
		Assert.Equal (1, PlayerPrefs.GetInt ("CandyCollected0"));
		// At 120 no second candy appears, because the threshold triggers only once.
		score.SpawnPopPoints (unit, 20, "PopPfxGreen", false);
		Assert.Equal (1, m.scorePfxHandler.candyHolder.transform.childCount);
	}

	// thresholds from the level data: by percentage, CSV star scores, CSV candy score, and once the candy is collected
	[Fact]
	public void C5_StarThresholdsFollowTheLevelData () {
		Assert.Equal ("230: 100 170 230 290", Thresholds (7));	// no candy: the bar ends at the third star
		Assert.Equal ("200: 80 120 160 200", Thresholds (5));
		// The flag is written to PlayerPrefs between launches; Launch(true) then keeps it.
		PlayerPrefs.SetInt ("CandyCollected5", 1);
		Assert.Equal ("200: 120 160 200 0", Thresholds (5, true));	// the stars move up one
	}

	/// <summary>
	/// The result reads as "maximum: first star, second star, third star, candy"; with kept prefs,
	/// the levels opened by the earlier call are relied on to remain open.
	/// </summary>
	static string Thresholds (int level, bool keepPrefs = false) {
		Management m = Game.Launch (keepPrefs);
		if (!keepPrefs)
			OpenAll (m);
		PlayerHandler p = Game.Play (level).playerHandler;
		return p.gamePointsSlider.maxValue + ": " + p.sliderStar01.value + " " + p.sliderStar02.value + " " + p.sliderStar03.value + " " + p.candySlider.value;
	}

	[Fact]
	public void C6_MegaPopplerDoublesThePointsAndSlidesTheBar () {
		Management m = Start (3);
		PlayerHandler p = m.playerHandler;
		GameObject mega = Units (m, "PopplerMulti")[0];
		Row (new List<GameObject> { mega }, 250, 0);	// alone, right of the boxes
		// The tap lands on the mega alone, so only it pops.
		GameScene.Tap (new Vector2 (250, 0));
		Assert.True (PlayerLoop.RunUntil (() => !mega.activeSelf, 3));
		Assert.Equal (2, p.playerGamePointsMultiplier);
		GameObject badge = Assert.Single (Active (m.scorePfxHandler.pfxHolderGame, "PopMultiplier"));
		Assert.Equal ("X2", badge.GetComponentInChildren<Text> ().text);
		// The X2 badge appears where the mega was, then moves into the multiplier slot on the game
		// screen.
		Assert.Equal (new Vector3 (250, 0, 0), badge.transform.localPosition);	// where the mega was
		Assert.True (PlayerLoop.RunUntil (() => m.scorePfxHandler.currentMultiplier == badge, 3));	// in the multiplier slot
		Assert.Equal (m.scorePfxHandler.gameMulitplierPosition.transform.position, badge.transform.position);

		int before = p.playerGamePointTotal;
		m.scorePfxHandler.SpawnPopPoints (Units (m, "Poppler")[0], 10, "PopPfxGreen", false);
		// With the multiplier at 2, a pop worth 10 adds 20.
		Assert.Equal (before + 20, p.playerGamePointTotal);
		Transform bar = m.gameStateHandler.pointsBar.transform;
		// The bar ends up moved to (0, 25).
		Assert.True (PlayerLoop.RunUntil (() => bar.localPosition == new Vector3 (0, 25, 0), 5));
	}

	[Fact]
	public void C17_CandyFloatsThenFliesToTheCounter () {
		Management m = Start (0);
		PlayerHandler p = m.playerHandler;
		int candy = p.playerCandyTotal;
		// While popping is true the candy keeps floating on the board rather than being collected.
		p.isPopping = true;
		m.scorePfxHandler.SpawnCandy (2);
		Assert.Equal (2, m.scorePfxHandler.candyHolder.transform.childCount);
		Transform first = m.scorePfxHandler.candyHolder.transform.GetChild (0);
		PlayerLoop.Run (1f);
		Assert.Equal (candy, p.playerCandyTotal);
		// It floats inside the board, within ±290 and ±440 of the centre.
		Assert.True (Mathf.Abs (first.localPosition.x) <= 290 && Mathf.Abs (first.localPosition.y) <= 440);

		// popping stops: to the counter
		p.isPopping = false;
		// Both candies land within 5 s, and the on-screen counter matches the total.
		Assert.True (PlayerLoop.RunUntil (() => p.playerCandyTotal == candy + 2, 5));
		Assert.Equal ((candy + 2).ToString (), p.uiGameCandyTotal.text);
		// Two more seconds add nothing further, and the holder is left empty.
		PlayerLoop.Run (2f);
		Assert.Equal (candy + 2, p.playerCandyTotal);
		Assert.Equal (0, m.scorePfxHandler.candyHolder.transform.childCount);
	}

	// the older spawner reads the same CSV cell and lays out every level without animated groups the same
	[Fact]
	public void D1_CsvPullSpawnsTheLevelsPropsAndSpawnBoxes () {
		Management m = Game.Launch ();
		LevelHandler level = m.levelHandler;
		LevelPropCsvPullHandler csv = level.propSpawner.GetComponent<LevelPropCsvPullHandler> ();
		// The CSV spawner is called directly for level 4 without playing it, and it reports its
		// spawns done.
		csv.SpawnProps (4);
		Assert.True (csv.mSpawnsSpawned);
		Assert.Equal (4, level.propsHolder.transform.GetChild (4).childCount);
		Transform ice = level.propsHolder.transform.GetChild (4).GetChild (1);
		// The second prop is an ice block at (150, 220) holding one fire poppling.
		At (ice, 150, 220);
		Assert.Equal (1, ice.GetComponent<IceBlockSpawnsBehavior> ().numberOfPopplings);
		Assert.Equal ("firePoppling", ice.GetComponent<IceBlockSpawnsBehavior> ().popplingTypeString);
		Transform box = level.spawnHolder.transform.GetChild (4).GetChild (0);
		// The first spawn box is sized 240 × 240.
		Assert.Equal (new Vector2 (240, 240), box.GetComponent<RectTransform> ().sizeDelta);

		// Layout records each prop and box's name, position and rotation; after a reset the
		// level's own spawner must build level 4 exactly the same.
		string pulled = Layout (level, 4);
		level.ResetLevel ();
		level.propSpawner.SpawnProps (4);
		Assert.Equal (pulled, Layout (level, 4));

		// it passes over the animated groups' names it has no prefab for and spawns the rest of the cell
		csv.SpawnProps (6);
		Assert.True (csv.mSpawnsSpawned);
		// Level 6's cell still yields four props after the animated groups are passed over.
		Assert.Equal (4, level.propsHolder.transform.GetChild (6).childCount);
	}

	static string Layout (LevelHandler level, int n) {
		string s = "";
		// Props first, then spawn boxes, each under the level's own child of the holder.
		foreach (GameObject holder in new[] { level.propsHolder, level.spawnHolder })
			foreach (Transform t in holder.transform.GetChild (n))
				s += t.name + t.localPosition + t.localEulerAngles + ";";
		return s;
	}

	[Fact]
	public void D2_PropsAndSpawnBoxesStandWhereTheCsvSays () {
		Management m = Start (6);
		GameObject props = m.levelHandler.propsHolder;
		// Level 6 has two animated groups at the top level; the other props sit inside them.
		Assert.Equal (2, props.transform.GetChild (6).childCount);
		Transform rotate = Child (props, 6, "PropAnimationRotate01");
		Assert.Equal (new Vector3 (0, 250, 0), rotate.localPosition);	// it turns
		// The rotating group turns at 45.
		Assert.Equal (45, rotate.GetComponent<PropRotationBehavior> ().speed);
		// Positions of props inside a group are relative to the group: (70, 0) from the group's
		// centre at (0, 250).
		At (Child (rotate, "FenceSmall"), 70, 0);
		Assert.Equal (2, Child (rotate, "IceBlockSpawns").GetComponent<IceBlockSpawnsBehavior> ().numberOfPopplings);
		Transform move = Child (props, 6, "PropAnimationMove01");
		At (move, 0, -250);
		At (Child (move, "BrickSmallTile"), 50, 0);
		At (Child (move, "IceBlockEmpty"), -50, 0);
		// Level 6 has seven spawn boxes, and the pull box sits at (150, −100).
		Assert.Equal (7, m.levelHandler.spawnHolder.transform.GetChild (6).childCount);
		At (Child (m.levelHandler.spawnHolder, 6, "SpawnBoxPull"), 150, -100);

		// rotated props, on level 2
		m = Start (2);
		// A rotation of 90 is read from the cell.
		At (Child (m.levelHandler.propsHolder, 2, "GlassWallLarge"), 180, -200, 90);
		At (Child (m.levelHandler.spawnHolder, 2, "SpawnBoxZap"), -100, 100);

		// on a device that writes numbers with a decimal comma the cell's decimal points still read as points
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The German culture writes decimals with a comma, so any parsing that follows the current
		// culture would misread "200.5".
		CultureInfo.CurrentCulture = new CultureInfo ("de-DE");
		try {
			m = Game.Launch ();
			// The prop row for level 0 is replaced before Play, so this is the row the spawner
			// reads; it must give x 200.5, y −320.25 and a rotation of 12.5.
			m.levelHandler.propData[0] = "StoneSmall,200.5,-320.25,0,0,12.5";
			Game.Play (0);
			At (Child (m.levelHandler.propsHolder, 0, "StoneSmall"), 200.5f, -320.25f, 12.5f);
		} finally {
			// Restoring the culture in finally keeps the German format from leaking into later
			// tests, even when an assertion fails.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void D11_PopplersStartInsideTheSpawnBoxesForTheirKind () {
		Management m = Start (2);	// Reg box at 0,0, Zap at -100,100, Push at 100,-100; 100x100 each
		// The half-width of 50 is half of each 100 × 100 box.
		Inside (Units (m, "Poppler"), 0, 0, 50);
		Inside (Units (m, "PopplerZap"), -100, 100, 50);
		Inside (Units (m, "PopplerPush"), 100, -100, 50);

		// a kind without its own box goes to the box for anything: level 1's regulars in the 200x200 box
		m = Start (1);
		// A half-width of 100 matches the 200 × 200 box for any kind.
		Inside (Units (m, "Poppler"), 0, 0, 100);
		// Fire popplers still start in their own 100 × 100 box below, centred at (0, −150).
		Inside (Units (m, "PopplerFire"), 0, -150, 50);
	}

	// give or take the few frames they have drifted since
	static void Inside (List<GameObject> units, float x, float y, float half) {
		// An empty list would pass the loop trivially, so the kind is first required to be
		// present.
		Assert.NotEmpty (units);
		foreach (GameObject u in units) {
			Vector3 p = u.transform.localPosition;
			// The 5-unit slack covers the drift since spawning; at 15 units a second that is well
			// over the few frames it has had.
			Assert.True (Mathf.Abs (p.x - x) <= half + 5 && Mathf.Abs (p.y - y) <= half + 5, u.name + " at " + p);
		}
	}
}
