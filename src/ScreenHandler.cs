using UnityEngine;

public class ScreenHandler : MonoBehaviour {

	// 0 boot, 1 map, 2 game
	public Animator[] canvasAnimators;

	// opens the panel's canvas and closes the others
	public void OpenPanel (Animator panel) {
		for (int i = 0; i < canvasAnimators.Length; i++) {
			if (canvasAnimators[i] != panel) {
				canvasAnimators[i].gameObject.SetActive (false);
			}
		}

		panel.gameObject.SetActive (true);
		panel.enabled = true;
		panel.SetTrigger ("Open");

		// back on the map, its music comes back
		if (panel == canvasAnimators[1]) {
			Management.instance.GetSoundManager ().SwitchToMenuMusic ();
		}
	}
}
