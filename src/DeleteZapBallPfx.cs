using UnityEngine;
using System.Collections;

public class DeleteZapBallPfx : MonoBehaviour {

	// the zap ball keeps going the way the zap poppler went
	public void ApplyVelocityToZapPfx (Vector2 velocity) {
		GetComponent<Rigidbody2D> ().velocity = velocity;
		StartCoroutine (DeleteAfterPfx ());
	}

	IEnumerator DeleteAfterPfx () {
		yield return new WaitForSeconds (GetComponent<ParticleSystem> ().duration);
		PoolMaster.Despawn (gameObject);
	}
}
