/*
 * Stops each particle system listed in animatedPfx, in array order, when called.
 */
using UnityEngine;

public class AnimatedPropPfxHandler : MonoBehaviour {

	public ParticleSystem[] animatedPfx;

	public void StopAnimatedPfx () {
		for (int i = 0; i < animatedPfx.Length; i++) {
			animatedPfx[i].Stop ();
		}
	}
}
