/*
 * Spawns the score effects of play: each effect except candy comes from the "PopPfxUI" pool and is
 * placed under pfxHolderGame or a fixed score marker, at the popper's or marker's position, while
 * candy is instantiated from candyPrefab under candyHolder. SpawnPopPoints ties the effects to the
 * score: it scales the points by the player's multiplier, tints the player's points text with the
 * pop's colour and starts that text's animation, and it always adds the points to the player's
 * total. ReturnPlayerGamePointsTextColor restores the colour Start read, so Start must have run
 * first. ResetScoreBarHandles clears what SpawnSliderStars turned on and also resets the bottle
 * image and the points bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePfxHandler : MonoBehaviour {

	public GameObject currentMultiplier;

	public GameObject sliderHandleReached01;
	public GameObject sliderHandleReached02;
	public GameObject sliderHandleReached03;

	public GameObject candyHolder;
	public GameObject candyScorePosition;
	public GameObject candyPrefab;
	public GameObject heartScorePosition;

	public GameObject pfxHolderGame;
	public GameObject gamePointsPosition;
	public GameObject gameMulitplierPosition;

	public PlayerGamePointsAnimationEvents playerGamePointsAnimationEvents;

	/// <summary>
	/// Read once in Start from the player's points text, and put back after each pop's colour
	/// flash.
	/// </summary>
	private Color origGamePointsColor;

	void Start () {
		origGamePointsColor = Management.instance.GetPlayerManager ().gamePointsText.color;
	}

	// floating points for a pop, then add them to the score
	public void SpawnPopPoints (GameObject popper, int points, string popType, bool isCombo = false) {
		// the mega poppler multiplier counts on every pop after it
		int multiplier = Management.instance.GetPlayerManager ().playerGamePointsMultiplier;
		// A multiplier of 0 or 1 leaves the points as they are; a 20-point fire pop with a
		// multiplier of 3 becomes 60 and shows "+60".
		if (multiplier > 1) {
			points = points * multiplier;
		}

		GameObject popPoints = PoolMaster.SpawnReference ("PopPfxUI", "PopPoints", Vector3.zero);
		// The pool can return null; then no floating text shows, but the points are still added
		// below.
		if (popPoints != null) {
			popPoints.transform.SetParent (pfxHolderGame.transform, false);
			popPoints.transform.position = popper.transform.position;

			PopPointsBehavior pointsBehavior = popPoints.GetComponent<PopPointsBehavior> ();
			pointsBehavior.pointsToAdd = points;
			pointsBehavior.pointText.text = "+" + points.ToString ();
			// A combo takes the "Combo" type, so its colour wins over the pop's own.
			if (isCombo) {
				pointsBehavior.type = "Combo";
			} else {
				pointsBehavior.type = popType;
			}
			pointsBehavior.ApplyColorToPointText ();

			// score text flashes the colour of the pop
			Management.instance.GetPlayerManager ().gamePointsText.color = pointsBehavior.ReturnPopColor ();
			playerGamePointsAnimationEvents.StartofAnimation ();
		}

		// Sits outside the null check, so the score never depends on a pooled effect being free.
		Management.instance.GetPlayerManager ().AddGamePoints (points);
	}

	public void ReturnPlayerGamePointsTextColor () {
		Management.instance.GetPlayerManager ().gamePointsText.color = origGamePointsColor;
	}

	// the X badge that flies to the multiplier slot
	public void SpawnPopMultiplier (GameObject popper) {
		GameObject popMulti = PoolMaster.SpawnReference ("PopPfxUI", "PopMultiplier", Vector3.zero);
		if (popMulti != null) {
			popMulti.transform.SetParent (pfxHolderGame.transform, false);
			popMulti.transform.position = popper.transform.position;
			// The badge reads the multiplier at spawn time, so it shows the value in force when
			// this popper popped.
			popMulti.transform.GetChild (0).GetComponent<Text> ().text = "X" + Management.instance.GetPlayerManager ().playerGamePointsMultiplier.ToString ();
		}
	}

	public void HideMultiplier () {
		// With no badge yet there is nothing to hide.
		if (currentMultiplier != null) {
			currentMultiplier.transform.GetChild (0).GetComponent<Text> ().enabled = false;
		}
	}

	public void SpawnStarsPfx () {
		GameObject starsPfx = PoolMaster.SpawnReference ("PopPfxUI", "StarsPfx", Vector3.zero);
		if (starsPfx != null) {
			starsPfx.transform.SetParent (pfxHolderGame.transform, false);
			starsPfx.transform.position = gameMulitplierPosition.transform.position;
			starsPfx.GetComponent<ParticleSystem> ().Play ();
		}
	}

	// star reached on the score bar
	public void SpawnSliderStars (int star) {
		// Any value other than 2 or 3 (0, 1, 4, ...) falls back to the first handle.
		GameObject handle = sliderHandleReached01;
		if (star == 2) {
			handle = sliderHandleReached02;
		} else if (star == 3) {
			handle = sliderHandleReached03;
		}

		handle.SetActive (true);
		GameObject sliderStar = PoolMaster.SpawnReference ("PopPfxUI", "SliderStarPfx", Vector3.zero);
		if (sliderStar != null) {
			// Kept local with the handle's zero point, so the star pfx sits on the handle even as
			// the bar fills.
			sliderStar.transform.SetParent (handle.transform, false);
			sliderStar.transform.localPosition = Vector3.zero;
		}
	}

	public void ResetScoreBarHandles () {
		sliderHandleReached01.SetActive (false);
		sliderHandleReached02.SetActive (false);
		sliderHandleReached03.SetActive (false);

		Management.instance.GetPlayerManager ().ResetBottleImage ();
		Management.instance.GetGameStateManager ().pointsBar.GetComponent<PointsBarBehavior> ().ResetPointsBar ();
	}

	// candy pops out of the score bar, floats into the level, then flies to the counter
	public void SpawnCandy (int amount) {
		for (int i = 0; i < amount; i++) {
			// Candy is instantiated rather than pooled, one per unit of amount; an amount of 0 or
			// less spawns none.
			GameObject candy = Instantiate (candyPrefab, Vector3.zero, Quaternion.identity);
			candy.transform.SetParent (candyHolder.transform, false);
			candy.transform.position = gamePointsPosition.transform.position;
			candy.GetComponent<CandyBehavior> ().StartMoveToGameSpace ();
		}
	}

	public void SpawnHeart () {
		GameObject heartPfx = PoolMaster.SpawnReference ("PopPfxUI", "HeartCollectPfx", Vector3.zero);
		if (heartPfx != null) {
			heartPfx.transform.SetParent (heartScorePosition.transform, false);
			heartPfx.transform.localPosition = Vector3.zero;
			heartPfx.GetComponent<ParticleSystem> ().Play ();
		}
	}

	public void SpawnHeatWavePopComboText (GameObject comboPfx) {
		SpawnPopComboText ("HeatWaveComboText", comboPfx);
	}

	public void SpawnZapSurgePopComboText (GameObject comboPfx) {
		SpawnPopComboText ("ZapSurgeComboText", comboPfx);
	}

	public void SpawnEnergyVortexPopComboText (GameObject comboPfx) {
		SpawnPopComboText ("EnergyVortexComboText", comboPfx);
	}

	public void SpawnPlasmaTrapPopComboText (GameObject comboPfx) {
		SpawnPopComboText ("PlasmaTrapComboText", comboPfx);
	}

	/// <summary>
	/// The combo's name picks the pool reference; the text appears where the combo's own pfx is.
	/// </summary>
	void SpawnPopComboText (string comboText, GameObject comboPfx) {
		GameObject popComboText = PoolMaster.SpawnReference ("PopPfxUI", comboText, Vector3.zero);
		if (popComboText != null) {
			popComboText.transform.SetParent (pfxHolderGame.transform, false);
			popComboText.transform.position = comboPfx.transform.position;
		}
	}
}
