/*
 * Turns the zap distortion object on or off as told.
 */
using UnityEngine;

public class DistortionHandler : MonoBehaviour {

	public GameObject zapDistort;

	public void ToggleZapDistort (bool on) {
		zapDistort.SetActive (on);
	}
}
