/*
 * Plays the star-collect sound each time this object is enabled.
 */
using UnityEngine;

public class StarCollectPfxSoundBehavior : MonoBehaviour {

	void OnEnable()
	{
		Management.instance.GetSoundManager().PlayStarCollect();
	}
}
