/*
 * Holds only a reference to the game settings panel object.
 */
using UnityEngine;

public class SettingsHandler : MonoBehaviour {

	public GameObject gameSettingsPanel;
}
