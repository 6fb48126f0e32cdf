/*
 * Loads the scene named by sceneName, which is "Game" unless set otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneScript : MonoBehaviour {

	public string sceneName = "Game";

	public void LoadScene () {
		SceneManager.LoadScene (sceneName);
	}
}
