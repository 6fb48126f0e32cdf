/*
 * Keeps a speed and applies it to this object's Animator playback.
 */
using UnityEngine;

public class PropAnimationSpeedController : MonoBehaviour {

	public float Speed = 1f;

	public void SetSpeed (float speed) {
		Speed = speed;
		GetComponent<Animator> ().speed = Speed;
	}
}
