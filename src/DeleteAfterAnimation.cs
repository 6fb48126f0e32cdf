/*
 * Sets isFinished after animationLength seconds each time the object is enabled; re-enabling
 * resets the flag and restarts the wait.
 */
using UnityEngine;
using System.Collections;

public class DeleteAfterAnimation : MonoBehaviour {

	public bool isFinished;
	public float animationLength = 1f;

	void OnEnable () {
		isFinished = false;
		StartCoroutine (WaitForAnimation ());
	}

	IEnumerator WaitForAnimation () {
		yield return new WaitForSeconds (animationLength);
		isFinished = true;
	}
}
