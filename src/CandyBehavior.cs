/*
 * Moves collected candy to the candy score position and counts it once on arrival. Regular candies
 * move in Update only while PlayerManager.isPopping is false, and FenceBehavior sets that flag
 * when it pops something. FTUE candies instead run a coroutine that also lowers FTUECandyCount and
 * tells the FTUE handler. Both paths credit candy totals once, guarded by addedToCandyScore, and
 * schedule destruction after the collect sound's length.
 */
using UnityEngine;
using System;
using System.Collections;

public class CandyBehavior : MonoBehaviour {
	
	public ParticleSystem sparkleTrail;
	
	/// <summary>
	/// Units per second at which regular candies travel to the score position in Update.
	/// </summary>
	public float speedToScore;

	// Added boolean causing FTUE candy to act differently than regular candies
	public bool isFTUECandy;
	
	private bool isPfxStarted;
	
	/// <summary>
	/// Cached in Start from the score pfx manager; both movement paths aim at this transform's
	/// position.
	/// </summary>
	private Transform candyScorePosition;

	/// <summary>
	/// Guards against crediting the same candy twice, since arrival is checked on every frame until
	/// the delayed Destroy happens.
	/// </summary>
	private bool addedToCandyScore;

	void Start () {
		candyScorePosition = Management.instance.GetScorePfxManager().candyScorePosition.transform;
		if (isFTUECandy) {
			StartCoroutine(DelayMoveFTUE());
		}
	}

	public void StartMoveToGameSpace() {
		StartCoroutine(MoveToGameSpace());
	}

	private IEnumerator MoveToGameSpace() {
		// Moves candies to a random position in the game space inside of the level panel
		
		float tempSpeed = 300;	
		// The step is taken from the first frame's deltaTime and reused every frame; with
		// deltaTime 0.02 the candy moves 6 units per frame.
		float step = tempSpeed * Time.deltaTime;	

		RectTransform gameArea;
		gameArea = Management.instance.GetLevelManager().defaultAreaGO.GetComponent<RectTransform>();
		
		// The target is random within the game area rect, kept 10 units inside each edge, then
		// shifted by the area's anchoredPosition.
		Vector3 tempLocalPos = new Vector3(UnityEngine.Random.Range(-gameArea.rect.width/2 + 10, gameArea.rect.width/2 - 10), UnityEngine.Random.Range(-gameArea.rect.height/2 + 10, gameArea.rect.height/2 - 10), 0);
		tempLocalPos += new Vector3(gameArea.anchoredPosition.x, gameArea.anchoredPosition.y, 0);
		
		// MoveTowards lands exactly on the target once the remaining distance is within a step, so
		// exact equality ends the loop.
		while(transform.localPosition != tempLocalPos) {
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, tempLocalPos, step);
			yield return null;
		}
	}

	private IEnumerator DelayMoveFTUE() {
		// Moves FTUE candies after candidate buttons appear with some delay so they won't be immediately animated to candy total at the right side of the controller
		
		float tempSpeed = 0.25f;
		// Waiting one frame puts the start of the movement after the frame in which Start ran.
		yield return null;
		sparkleTrail.Play();
		float step = tempSpeed * Time.deltaTime;	
		
		while(transform.position != candyScorePosition.position) {
			transform.position = Vector3.MoveTowards(transform.position, candyScorePosition.position, step);
			yield return null;
		}
		
		if (!addedToCandyScore) {
			// The FTUE count going down is what later lets Update on FTUE candies trigger the
			// tap-to-continue prompt once it reaches 0.
			Management.instance.GetPlayerManager().FTUECandyCount--;
			
			Management.instance.GetPlayerManager().playerCandyTotal++;
			Management.instance.GetPlayerManager().playerPossibleCandyTotal++;
			Management.instance.GetPlayerManager().SetPlayerCandyTotalToUI();
			
			Management.instance.GetFTUEHandler().IncrementFTUECandyTotal();
			
			Management.instance.GetSoundManager().PlayCandyCollect();
			addedToCandyScore = true;
		}

		Destroy(gameObject, Management.instance.GetSoundManager().GetCandyCollectTime());
	}

	void Update () {

		if (isFTUECandy) {
			// Every FTUE candy checks this each frame, so TurnOnSelectBoostTapToCont is called
			// repeatedly while the count stays 0.
			if (Management.instance.GetPlayerManager().FTUECandyCount == 0) {
				Management.instance.GetFTUEHandler().TurnOnSelectBoostTapToCont();
			}
		} else {
		
			if (!Management.instance.GetPlayerManager().isPopping) {
				isPfxStarted = true;
				if (isPfxStarted) {
					sparkleTrail.Play();
					isPfxStarted = false;	
				}
				
				float step = speedToScore * Time.deltaTime;
				transform.position = Vector3.MoveTowards(transform.position, candyScorePosition.position, step);
			}
			
			// Arrival is tested even while popping, so a candy already at the score position is
			// credited while other candies are held still.
			if (transform.position == candyScorePosition.position) {
				if (!addedToCandyScore) {
					Management.instance.GetPlayerManager().playerCandyTotal++;
					Management.instance.GetPlayerManager().playerPossibleCandyTotal++;
					Management.instance.GetPlayerManager().SetPlayerCandyTotalToUI();
					Management.instance.GetSoundManager().PlayCandyCollect();
					addedToCandyScore = true;
				}
				
				Destroy (gameObject, Management.instance.GetSoundManager().GetCandyCollectTime());
			}
		}
	}
}
