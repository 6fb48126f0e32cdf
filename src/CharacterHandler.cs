/*
 * Runs the character's timed effects with coroutines: a throw animation that deploys the popper at
 * the tapped spot after a delay, a no-pops message shown for a set time, and a tear effect.
 */
using UnityEngine;
using System.Collections;

public class CharacterHandler : MonoBehaviour {

	public bool firstTimeTouchAnimationPlaying;
	public Animator characterAnimator;
	public TouchBGHandler touchBGHandler;
	public float throwTime = 0.5f;

	public GameObject noPopsMsg;
	public float noPopsMsgTime = 2f;

	public ParticleSystem loseTearPfx;

	// the character throws the popper, it lands where the player tapped
	public void PlayFirstTouchAnimation (Vector3 localPos) {
		StartCoroutine (FirstTouchAnimation (localPos));
	}

	IEnumerator FirstTouchAnimation (Vector3 lP) {
		// This flag stays true from the Throw trigger until the popper is deployed, throwTime
		// seconds later.
		firstTimeTouchAnimationPlaying = true;
		characterAnimator.SetTrigger ("Throw");

		yield return new WaitForSeconds (throwTime);

		touchBGHandler.DeployPopper (lP);
		firstTimeTouchAnimationPlaying = false;
	}

	public void TurnOnNoPopsMsg () {
		StartCoroutine (ShowNoPopsMsg ());
	}

	IEnumerator ShowNoPopsMsg () {
		noPopsMsg.SetActive (true);
		yield return new WaitForSeconds (noPopsMsgTime);
		noPopsMsg.SetActive (false);
	}

	public void PlayLoseTearPfx () {
		loseTearPfx.Play ();
	}

	public void StopLoseTearPfx () {
		loseTearPfx.Stop ();
		// Clear removes particles already emitted, which Stop alone leaves on screen.
		loseTearPfx.Clear ();
	}
}
