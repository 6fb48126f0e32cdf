/*
 * Plays a pop sound each time the object is enabled, chosen by soundEffectType; None plays
 * nothing.
 */
using UnityEngine;

public class SFXBehavior : MonoBehaviour {
	
	public enum SfxType
	{
		None,
		FirePop, ZapPop
	}
	
	public SfxType soundEffectType;
	// Use this for initialization
	void OnEnable () {
		if(soundEffectType == SfxType.FirePop)
		{
			Management.instance.GetSoundManager().PlayFirePop();
		}
		if(soundEffectType == SfxType.ZapPop)
		{
			Management.instance.GetSoundManager().PlayZapPop();
		}
	}
	
}
