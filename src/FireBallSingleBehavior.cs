/*
 * Returns a pooled effect object to PoolMaster after destructTime seconds, or as soon as it is
 * disabled.
 */
using UnityEngine;
using System.Collections;

public class FireBallSingleBehavior : MonoBehaviour {

	public float destructTime;

	void OnEnable () {
		// Started on every enable, so each reuse from the pool gets its own timer.
		StartCoroutine(DelayDeletePfx());
	}

	private IEnumerator DelayDeletePfx() {
		yield return new WaitForSeconds(destructTime);
		PoolMaster.Despawn(gameObject);
	}
	
	void OnDisable () {
		PoolMaster.Despawn(gameObject);
	}
}
