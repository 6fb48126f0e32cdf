/*
 * Only logs debug output: the pressed object from OnPointerClick, and a fixed message from
 * TouchedPoppler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TouchPopplerHandler : MonoBehaviour {
	public Camera gameCamera;

	public void OnPointerClick (PointerEventData data) {
		Debug.Log (data.pointerPress);
	}

	public void TouchedPoppler(){
		Debug.Log ("Pop!");
	}

}
