using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Special popplers and combos (C7-C16) in played levels of the shipped CSV: the popplers a job needs are
// placed where the effect reaches them (the others moved aside) and the player's tap sets it off.
public class SpecialPopplerTests {
	Management m;
	PlayerHandler P { get { return m.playerHandler; } }

	// every level open, then the level picked on the map and Play pressed
	void PlayLevel (int level) {
		Game.LaunchWith (Enumerable.Range (0, 8).Select (i => ("LevelScore" + i, 3)).Append (("StarGateUnlocked1", 1)).ToArray ());
		m = Game.Play (level);
	}

	// the level's units with the tags asked, placed (still) at the points given; every other unit far aside
	GameObject[] Stage (params object[] tagXY) {
		List<GameObject> units = new List<GameObject> ();
		foreach (Transform u in m.levelHandler.unitGO.transform)
			units.Add (u.gameObject);
		GameObject[] staged = new GameObject[tagXY.Length / 3];
		for (int i = 0; i < staged.Length; i++) {
			staged[i] = units.Find (u => u.tag == (string)tagXY[i * 3]);
			units.Remove (staged[i]);
			Place (staged[i], (float)tagXY[i * 3 + 1], (float)tagXY[i * 3 + 2]);
		}
		foreach (GameObject u in units)
			Place (u, 260, 420);
		return staged;
	}

	static void Place (GameObject go, float x, float y) {
		go.transform.localPosition = new Vector3 (x, y, 0);
		go.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
	}

	// a prop of the level (also inside animated groups) by its prefab name
	GameObject Prop (string name) {
		return m.levelHandler.propsHolder.transform.GetChild (m.levelHandler.GetCurrentLevel ()).GetComponentsInChildren<Transform> (true)
			.First (t => t.name.StartsWith (name)).gameObject;
	}

	// the active effects of that name under the pop pfx holder
	int Active (string name, Transform holder = null) {
		int n = 0;
		foreach (Transform t in holder ?? m.levelHandler.popPfxHolder.transform)
			if (t.name == name && t.gameObject.activeSelf)
				n++;
		return n;
	}

	static void TapAndRun (float x, float y, float seconds) {
		GameScene.Tap (new Vector2 (x, y));
		PlayerLoop.Run (seconds);
	}

	[Fact]
	public void C7_FirePopplerThrowsFireThatPopsANeighbour () {
		PlayLevel (1);
		GameObject[] u = Stage ("PopplerFire", -150f, 95f, "Poppler", -110f, 95f);
		int left = P.numPopLeft;
		TapAndRun (-150, 45, 1.5f);
		Assert.False (u[0].activeSelf);
		Assert.False (u[1].activeSelf);
		Assert.Equal (left - 1, P.numPopLeft);
		Assert.Equal (1, Active ("PopPfxExplode"));
		Assert.Empty (PlayerLoop.exceptions);

		// on a replay the pooled fire pop is enabled again and sounds again
		Game.ToResults ();
		GameScene.Press (GameScene.replayButton);
		Stage ("PopplerFire", -150f, 95f);
		GameScene.Tap (new Vector2 (-150, 45));
		Assert.True (PlayerLoop.RunUntil (() => Active ("PopPfxExplode") == 1, 2));
		Assert.True (m.soundHandler.firePop.isPlaying);
	}

	[Fact]
	public void C8_ZapBallZapsANeighbourThatPops () {
		PlayLevel (2);
		GameObject[] u = Stage ("PopplerZap", -180f, 158f, "Poppler", -212f, 163f);
		TapAndRun (-180, 108, 0.7f);
		Assert.False (u[0].activeSelf);
		Assert.Equal (1, Active ("PopZapPfx"));
		Assert.True (u[1].GetComponent<PopplerBehavior> ().isZapped);
		Assert.Equal ("ZapAttackPfx", u[1].transform.GetChild (0).name);
		PlayerLoop.Run (1f);
		Assert.False (u[1].activeSelf);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C9_PushWavePushesPopplersAway () {
		PlayLevel (2);
		GameObject[] u = Stage ("PopplerPush", -120f, -200f, "Poppler", -60f, -200f);
		TapAndRun (-120, -150, 2f);
		Assert.False (u[0].activeSelf);
		Assert.True (u[1].GetComponent<PopplerBehavior> ().isPushed);
		// it stood still: the wave sends it away from the push poppler, to the right
		Vector2 v = u[1].GetComponent<Rigidbody2D> ().velocity;
		Assert.True (v.x > 0.5f && Mathf.Abs (v.y) < 0.01f, "velocity " + v);
		Assert.Equal ("PushTrail", u[1].transform.GetChild (0).name);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C10_PullVortexSucksAPopplerInAndPopsIt () {
		PlayLevel (3);
		GameObject[] u = Stage ("PopplerPull", 0f, -100f, "Poppler", 60f, -100f);
		int left = P.numPopLeft;
		TapAndRun (0, -150, 0.7f);
		PopplerBehavior pulled = u[1].GetComponent<PopplerBehavior> ();
		Assert.True (pulled.isPulled);
		Assert.False (pulled.col.enabled);
		// drawn in towards the vortex's centre, then popped
		Assert.True (PlayerLoop.RunUntil (() => u[1].transform.localPosition.x < 40, 1f));
		PlayerLoop.Run (1f);
		Assert.False (u[1].activeSelf);
		Assert.Equal (left - 1, P.numPopLeft);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C11_ABombOutOfIceHitByABlastExplodesAfterItsFuseAndPopsWhatItsBlastReaches () {
		PlayLevel (4);
		GameObject[] u = Stage ("PopplerFire", 0f, -200f, "Poppler", 80f, -280f);
		// the bomb will chase a unit picked at random: the others leave the board
		foreach (Transform t in m.levelHandler.unitGO.transform)
			if (t.gameObject != u[0] && t.gameObject != u[1])
				PoolMaster.Despawn (t.gameObject);
		// the fire melts the ice (a bomb inside), the fire's blast hits the bomb
		TapAndRun (0, -150, 1.2f);
		GameObject bomb = m.levelHandler.unitGO.GetComponentInChildren<PopplerBombBehavior> ().gameObject;
		Assert.True (u[1].activeSelf);
		PlayerLoop.Run (1.6f);
		Assert.True (bomb.GetComponent<SpriteRenderer> ().color.g < 0.3f);
		PlayerLoop.Run (1.5f);
		Assert.False (bomb.activeSelf);
		Assert.False (u[1].activeSelf);
		Assert.Equal (2, Active ("PopPfxExplode"));
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C12_AFireExplosionBlastsToItsFullRadiusAlsoWhenTakenAgainFromThePool () {
		PlayLevel (1);
		GameObject[] u = Stage ("PopplerFire", -150f, -300f, "PopplerFire", 150f, -300f, "Poppler", 230f, -300f);
		TapAndRun (-150, -350, 1f);
		// the level waits for one more pop; the second fire's explosion is the first one, pooled
		Assert.True (PlayerLoop.RunUntil (() => GameScene.saveMeMenu.activeSelf, 20));
		GameScene.Press (GameScene.oneMorePopButton);
		GameScene.Call (GameScene.characterSaveMe, "EndOfAnimation");
		TapAndRun (150, -350, 1.5f);
		Assert.False (u[1].activeSelf);
		Assert.False (u[2].activeSelf);
		Assert.InRange (m.levelHandler.popPfxHolder.GetComponentInChildren<PfxBigCollisionDetect> ().GetComponent<CircleCollider2D> ().radius, 79, 81);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C13_PushWaveMeetingFireMakesAHeatWaveThatIgnitesAndMelts () {
		PlayLevel (6);
		GameObject[] u = Stage ("PopplerPush", -150f, -100f, "PopplerFire", -150f, -30f, "Poppler", -150f, -230f, "Poppler", -90f, -100f);
		FenceBehavior fence = Prop ("FenceSmall").GetComponent<FenceBehavior> ();
		GameObject ice = Prop ("IceBlockSpawns");
		int counted = P.numPopLeft + P.numPops;
		// the wave sends the poppler it reaches before the fire away, to the right
		GameScene.Tap (new Vector2 (-150, -150));
		Assert.True (PlayerLoop.RunUntil (() => Active ("PopHeatWavePfx") == 1, 2.5f));
		Assert.True (u[3].GetComponent<Rigidbody2D> ().velocity.x > 0.5f);
		PlayerLoop.Run (0.3f);
		Assert.False (u[1].activeSelf);
		Assert.Equal (1, Active ("PopHeatWavePfx"));
		Assert.Equal (0, Active ("PopPushPfx"));
		Assert.Equal (1, Active ("HeatWaveComboText", m.scorePfxHandler.pfxHolderGame.transform));
		PlayerLoop.Run (2.5f);
		Assert.False (u[2].activeSelf);
		Assert.True (fence.isOnFire);
		// the ice lets its two popplers out (counted, popped or not)
		Assert.False (ice.activeSelf);
		Assert.Equal (counted + 2, P.numPopLeft + P.numPops);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C14_PushWaveMeetingZapMakesOneZapSurge () {
		PlayLevel (6);
		GameObject[] u = Stage ("PopplerPush", -150f, -100f, "PopplerZap", -150f, -30f, "Poppler", -150f, 20f);
		TapAndRun (-150, -150, 2.5f);
		Assert.False (u[1].activeSelf);
		Assert.Equal (1, Active ("PopZapSurgePfx"));
		Assert.Equal (1, Active ("ZapSurgeComboText", m.scorePfxHandler.pfxHolderGame.transform));
		PlayerLoop.Run (1.5f);
		Assert.False (u[2].activeSelf);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C15_PullMeetingZapMakesAnEnergyVortexThatTurnsPopplersIntoZapPopplers () {
		PlayLevel (6);
		GameObject[] u = Stage ("PopplerPull", -150f, -100f, "PopplerZap", -90f, -100f, "Poppler", -150f, 15f);
		int left = P.numPopLeft;
		TapAndRun (-150, -150, 0.8f);
		Assert.False (u[2].activeSelf);
		// the zap poppler that takes its place, pulled into the vortex
		Transform zap = m.levelHandler.unitGO.GetComponentInChildren<PopplerZapBehavior> ().transform;
		Vector3 centre = new Vector3 (-150, -100, 0);
		float d = Vector3.Distance (zap.localPosition, centre);
		Assert.InRange (d, 100, 115);
		Assert.Equal (1, Active ("PopEnergyVortexPfx"));
		Assert.Equal (1, Active ("EnergyVortexComboText", m.scorePfxHandler.pfxHolderGame.transform));
		Assert.Equal (left - 1, P.numPopLeft);
		PlayerLoop.Run (1f);
		Assert.True (Vector3.Distance (zap.localPosition, centre) < d);
		Assert.Empty (PlayerLoop.exceptions);
	}

	[Fact]
	public void C16_PullMeetingFireMakesAPlasmaTrapThatFlamesPopplers () {
		PlayLevel (6);
		GameObject[] u = Stage ("PopplerPull", -150f, -100f, "PopplerFire", -90f, -100f, "Poppler", -150f, 15f);
		TapAndRun (-150, -150, 0.8f);
		Assert.False (u[1].activeSelf);
		Assert.Equal (1, Active ("PopPlasmaTrapPfx"));
		Assert.Equal (1, Active ("PlasmaTrapComboText", m.scorePfxHandler.pfxHolderGame.transform));
		PlayerLoop.Run (2f);
		Assert.True (u[2].GetComponent<PopplerBehavior> ().isFlamed);
		Assert.False (u[2].activeSelf);
		Assert.Empty (PlayerLoop.exceptions);
	}
}
