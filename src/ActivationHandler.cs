/*
 * Shows or hides the given menu object by switching its active state.
 */
using UnityEngine;

public class ActivationHandler : MonoBehaviour {

	public void Activate (GameObject menu) {
		menu.SetActive (true);
	}

	public void Deactivate (GameObject menu) {
		menu.SetActive (false);
	}
}
