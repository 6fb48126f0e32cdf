/*
 * Pushes bodies away from an expanding wave, adds push trails to the popplers it moves, and breaks
 * fences and glass it touches. It also turns into a heat-wave or zap-surge combo when it meets a
 * fire or zap effect. Awake records the collider's authored radius. Each OnEnable shrinks the
 * collider to 10, and ExpandCollider then grows it back frame by frame, so the push area widens
 * over time. OnTriggerStay2D forwards poppler contacts to PushPopplings, which applies force to
 * everything inside the current radius at most once per time step. DelayDespawnTrail returns each
 * trail to the pool after a second.
 */
using UnityEngine;
using System.Collections;

public class PfxPushCollisionDetect : MonoBehaviour 
{
	public float power = 10.0f;

	private CircleCollider2D col;
	private bool spawnedCombo;

	/// <summary>
	/// Authored radius, captured once in Awake; ExpandCollider grows the collider back to this size
	/// on each enable.
	/// </summary>
	private float colRadius;
	/// <summary>
	/// Time of the last push; starting at -1 lets the first call through.
	/// </summary>
	private float pushTime = -1f;

	void Awake() {
		col = gameObject.GetComponent<CircleCollider2D>();
		colRadius = col.radius;
	}

	void OnEnable() {
		// Cancels any expansion or trail coroutine still registered from an earlier lifetime
		// before the new expansion starts.
		StopAllCoroutines ();
		spawnedCombo = false;
		col = gameObject.GetComponent<CircleCollider2D>();
		col.radius = 10f;
		StartCoroutine (ExpandCollider ());
	}

	IEnumerator ExpandCollider() {
		// Grows 0.5 per frame until the radius passes the authored size: with colRadius 30 this
		// takes 41 frames and ends at 30.5. If colRadius is below 10, the loop never runs and the
		// radius stays 10.
		while (col.radius <= colRadius) {
			col.radius += 0.5f;
			yield return null;
		}
	}

	void PushPopplings (float expForce, Vector3 expPosition, float expRadius)
	{
		// once a physics step, however many popplers overlap the wave
		if (pushTime == Time.time) return;
		pushTime = Time.time;
		// The overlap radius follows the collider's current, still-expanding radius, scaled by the
		// canvas x scale.
		float parentRadius = col.radius * Management.instance.GetLevelManager ().gameCanvas.transform.localScale.x;
		Collider2D[] colliders;
		colliders = Physics2D.OverlapCircleAll(expPosition, parentRadius);

		foreach (Collider2D hit in colliders) 
		{
			if (hit.rigidbody2D) {
				if (hit.gameObject.tag != "PopPfx") {
					Vector3 force = hit.gameObject.transform.position - expPosition;
					// Falloff is in absolute world units: only bodies within 1 unit of the centre
					// get force, e.g. 0.25 away gives 0.75 × power = 7.5 outward, and anything 1
					// or more away is clamped to 0.
					float distance = 1 - (force.magnitude);

					if (distance <= 0) {
						distance = 0;
					}
					// Uses the default force mode, so this acts as a continuous push, applied
					// again on each step the wave stays in contact.
					hit.gameObject.rigidbody2D.AddForce (force.normalized * expForce * distance);

					// Only popplers whose isPushed is false get the velocity adjustment and a
					// trail.
					if (hit.gameObject.GetComponent<PopplerBehavior> () != null && hit.gameObject.GetComponent<PopplerBehavior> ().isPushed == false) {
						if (hit.gameObject.GetComponent<PopplerBehavior> () != null) {
							hit.gameObject.GetComponent<PopplerBehavior> ().StartDelayVelocityAdjust ();
						}

						GameObject trail = PoolMaster.SpawnReference ("MiscEffects", "PushTrail");

						if (trail != null) {
							trail.transform.SetParent (hit.transform, false);
							trail.transform.localPosition = Vector3.zero;
							// Coroutines cannot start on an inactive object, so an inactive wave
							// returns the trail to the pool at once.
							if (gameObject.activeSelf) {
								StartCoroutine (DelayDespawnTrail (trail));
							} else {
								PoolMaster.Despawn(trail);
							}
						}
					}
				}
			}
		}
		System.Array.Clear(colliders, 0, colliders.Length);
	}

	IEnumerator DelayDespawnTrail(GameObject go) {
		Management.instance.GetSoundManager().PlayPushEffect();
		// WaitForSeconds counts scaled time, so slowed time stretches this delay.
		yield return new WaitForSeconds (1);
		// The trail may already be gone or back in the pool by now, so it is reset and despawned
		// only if it is still active.
		if (go != null && go.activeSelf) {
			go.GetComponent<TrailRendererHelper>().StartResetTrail();
			PoolMaster.Despawn(go);
		}
	}

	void OnCollisionStay2D(Collision2D colliderS) 
	{
		if (colliderS.gameObject.tag == "Fence") {
			// The prop is deactivated first, so it stops reporting contacts and breaks only once.
			colliderS.gameObject.SetActive(false);
			Vector3 posOne = new Vector3(colliderS.transform.localPosition.x, colliderS.transform.localPosition.y, 0);
			GameObject fencePfx = PoolMaster.SpawnReference("PropPfx", "BrokenFencePfx", posOne);
			if(fencePfx != null) {
				fencePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
			}
		}

		if (colliderS.gameObject.tag == "Glass") {
			colliderS.gameObject.SetActive (false);
			// Six shards are scattered within 20 units of the glass, each flung away from the
			// wave's centre with a 0.15 to 0.2 impulse and a random spin. A shard placed exactly
			// on the centre gets a zero direction and no push.
			for (int i=0; i<6;i++){
				GameObject glassPfx = PoolMaster.SpawnReference("PropPfx", "GlassShard", GetRandomPoint(colliderS.gameObject));
				if(glassPfx != null) {
					glassPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

					Vector2 dir = (Vector2)glassPfx.transform.position - (Vector2)transform.position;
					dir.Normalize();
					glassPfx.rigidbody2D.AddForce(dir * Random.Range(0.15f, 0.2f), ForceMode2D.Impulse);
					glassPfx.rigidbody2D.AddTorque(Random.Range(100f,500f));
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D popCol) 
	{
		if (Management.instance.GetLevelManager().comboActive == 1) {
			// Only the poppler carrier and this wave are despawned here; a plain Fire or ZapPfx
			// effect is left in place, and no sound is played.
			if ((popCol.gameObject.tag == "Fire" || popCol.gameObject.tag == "PopplerFire") && spawnedCombo == false) {
				spawnedCombo = true;
				if (popCol.gameObject.tag == "PopplerFire") {
					PoolMaster.Despawn (popCol.gameObject);
				}

				Vector3 posOne = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				GameObject popPfxCombo = PoolMaster.SpawnReference("PopPfxCombo", "PopHeatWavePfx", posOne);
				if(popPfxCombo != null) {
					popPfxCombo.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					popPfxCombo.GetComponent<ParticleSystem>().Clear ();
					popPfxCombo.GetComponent<ParticleSystem>().Simulate(0,false,true);
					popPfxCombo.GetComponent<ParticleSystem>().Play();
					Management.instance.GetSlowTimeManager().StartScaleTimeToStop(true);
					Management.instance.GetScorePfxManager().SpawnHeatWavePopComboText(this.gameObject);
				}
				// The Fence and Glass checks below still run after this despawn.
				PoolMaster.Despawn (this.gameObject);
			}

			if ((popCol.gameObject.tag == "ZapPfx" || popCol.gameObject.tag == "PopplerZap") && spawnedCombo == false) {
				spawnedCombo = true;
				if (popCol.gameObject.tag == "PopplerZap") {
					PoolMaster.Despawn (popCol.gameObject);
				}

				Vector3 posOne = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				GameObject popPfxCombo = PoolMaster.SpawnReference("PopPfxCombo", "PopZapSurgePfx", posOne);
				if(popPfxCombo != null) {
					popPfxCombo.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					popPfxCombo.GetComponent<ParticleSystem>().Clear ();
					popPfxCombo.GetComponent<ParticleSystem>().Simulate(0,false,true);
					popPfxCombo.GetComponent<ParticleSystem>().Play();
					Management.instance.GetSlowTimeManager().StartScaleTimeToStop(true);
					Management.instance.GetScorePfxManager().SpawnZapSurgePopComboText(this.gameObject);
				}
				PoolMaster.Despawn (this.gameObject);
			}
		}

		if (popCol.gameObject.tag == "Fence") {
			popCol.gameObject.SetActive(false);
			Vector3 posOne = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
			GameObject fencePfx = PoolMaster.SpawnReference("PropPfx", "BrokenFencePfx", posOne);
			if(fencePfx != null) {
				fencePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
			}
		}


		if (popCol.gameObject.tag == "Glass") {
			popCol.gameObject.SetActive (false);
			for (int i=0; i<6;i++){
				GameObject glassPfx = PoolMaster.SpawnReference("PropPfx", "GlassShard", GetRandomPoint(popCol.gameObject));
				if(glassPfx != null) {
					glassPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

					Vector2 dir = (Vector2)glassPfx.transform.position - (Vector2)transform.position;
					dir.Normalize();


					glassPfx.rigidbody2D.AddForce(dir * Random.Range(0.15f, 0.2f), ForceMode2D.Impulse);
					glassPfx.rigidbody2D.AddTorque(Random.Range(100f,500f));
				}
			}
		}
	}

	public Vector2 GetRandomPoint(GameObject go) {
		// Random offset within a 20-unit circle around the object's local position; the Vector2
		// conversion drops z.
		Vector2 point = (Vector2)go.transform.localPosition + (Random.insideUnitCircle * 20);
		return point;
	}
		
	
	void OnTriggerStay2D(Collider2D popCol) 
	{
		// Several popplers inside the wave each call PushPopplings in the same step, but its
		// pushTime check lets only the first call apply force.
		float parentRadius = col.radius * Management.instance.GetLevelManager().gameCanvas.transform.localScale.x;
		if( popCol.gameObject.tag == "Poppler") {
			Vector3 pushPosition = transform.position;
			PushPopplings(power, pushPosition, parentRadius);
		}
		
		if( popCol.gameObject.tag == "PopplerFire") {
			Vector3 pushPosition = transform.position;
			PushPopplings(power, pushPosition, parentRadius);
		}
		
		if( popCol.gameObject.tag == "PopplerZap") {
			Vector3 pushPosition = transform.position;
			PushPopplings(power, pushPosition, parentRadius);
		}
		
		if( popCol.gameObject.tag == "PopplerPush") {
			Vector3 pushPosition = transform.position;
			PushPopplings(power, pushPosition, parentRadius);
		}
		
		if( popCol.gameObject.tag == "PopplerPull") {
			Vector3 pushPosition = transform.position;
			PushPopplings(power, pushPosition, parentRadius);
		}
		
		if( popCol.gameObject.tag == "PopplerMulti") {
			Vector3 pushPosition = transform.position;
			PushPopplings(power, pushPosition, parentRadius);
		}
	}
}
