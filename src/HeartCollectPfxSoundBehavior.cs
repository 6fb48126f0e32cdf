using UnityEngine;

public class HeartCollectPfxSoundBehavior : MonoBehaviour {

	void Start(){
		Management.instance.GetSoundManager().PlayHeartCollect();
	}
}
