/*
 * Plays the heart-collect sound every time this object is enabled.
 */
using UnityEngine;

public class HeartCollectPfxSoundBehavior : MonoBehaviour {

	void OnEnable(){
		Management.instance.GetSoundManager().PlayHeartCollect();
	}
}
