/*
 * A pooled particle effect whose CircleCollider2D trigger grows and shrinks over time, popping the
 * tagged objects it touches. OnEnable picks a radius script from the flags and starts a coroutine;
 * ManipulateColRadius writes the shared lerp fields (start and end radius, duration, elapsed time,
 * isLerp), Update advances the radius from them each frame, and the coroutine waits for lerpVal to
 * reach 1 before setting up the next phase. LateUpdate resizes the live particles to follow the
 * radius, and OnTriggerEnter2D acts on whatever the trigger overlaps, by its tag. When its radius
 * script finishes, the object despawns itself back to the pool.
 */
using UnityEngine;
using System.Collections;

public class PfxCollisionDetect : MonoBehaviour 
{
	public bool isUserPopPfx;
	public bool isMini;
	public bool isRegPopPfx;
	public bool isExplodePfx;
	public bool isMultiPfx;

	private CircleCollider2D col;
	private ParticleSystem myParticleSystem;
	private ParticleSystem.Particle[] myParticles;

	/// <summary>
	/// The fields from here to isLerp are shared between the coroutine, which sets them per phase,
	/// and Update, which reads and advances them.
	/// </summary>
	float timeToReach;
	float startRadius;
	float endRadius;
	float lerpVal;
	float currentTime = 0; 
	bool isLerp = false;

	private float mPopplingRegularRadius 	= 30;

	private float mPopplingDecrimentOne 	= 0.11f;
	private float mPopplingDecrimentTwo 	= 0.6f;
	private float regRate 					= 1.5f;

	private float mUserRegularRadius 		= 45;
	private float mUserDecrimentOne 		= 0.18f;
	private float mUserDecrimentTwo 		= 0.35f;
	private float userRate 					= 1;

	private float mPopplingMiniRadius 		= 23;
	private float mMiniDecrimentOne 		= 0.11f;
	private float mMiniDecrimentTwo 		= 0.2f;
	private float miniRate 					= 0.75f;

	/// <summary>
	/// Phase lengths in ManipulateColRadius are fractions of this value: 0.3 × 3.5 = 1.05 s to
	/// grow, a 0.7 s hold, 2.45 s to shrink to 80%, then 1.05 s to reach zero, 5.25 s in all.
	/// </summary>
	private float TotalLifeTime				= 3.5f;

	void OnEnable() {
		// Stops any radius script started earlier, so only the one started below drives the radius
		// on this enable.
		StopAllCoroutines ();
		col = gameObject.GetComponent<CircleCollider2D> ();
		// The explode variant keeps a fixed radius of 20; no coroutine is started for it and
		// LateUpdate skips it.
		if (isExplodePfx) {
			col.radius = 20;
		} else {
			col.radius = 0.0001f;
		}
		if (isMini) {
			StartCoroutine (ManipulateColRadius(mPopplingMiniRadius, mMiniDecrimentOne, mMiniDecrimentTwo ,miniRate));
		} else if (isUserPopPfx) {
			StartCoroutine (ManipulateUserColRadius (mUserRegularRadius, mUserDecrimentOne, mUserDecrimentTwo, userRate));
		} else if (isRegPopPfx || isMultiPfx) {
			StartCoroutine (ManipulateColRadius (mPopplingRegularRadius, mPopplingDecrimentOne, mPopplingDecrimentTwo, regRate));
		}

		if (isMini || isUserPopPfx || isRegPopPfx || isMultiPfx) {
			if (myParticleSystem == null) {
				myParticleSystem = GetComponent<ParticleSystem>();
			}

			// The buffer is kept across enables and only reallocated when too small for the
			// system's particle limit, so GetParticles can fill it.
			if (myParticles == null || myParticles.Length < myParticleSystem.maxParticles) {
				myParticles = new ParticleSystem.Particle[myParticleSystem.maxParticles];
			}
		}
	}

	void LateUpdate() 
	{
		if (isMini || isUserPopPfx || isRegPopPfx || isMultiPfx) {
			ParticleDetect ();
		}
	}

	private void ParticleDetect() {
		// GetParticles returns how many live particles were copied; only that many entries are
		// touched and written back.
		int count = myParticleSystem.GetParticles(myParticles);

		for (int i = 0; i < count; i++) {

			// Ties particle size to the collider: a radius of 30 gives a size of 1.35.
			myParticles[i].size = col.radius * 0.045f;

		}

		myParticleSystem.SetParticles(myParticles, count);
	}

	void Update () 
	{
		// A time scale of zero pauses the lerp, and with it the coroutine that waits on lerpVal.
		if (isLerp == true && Time.timeScale != 0) {
			// lerpVal is taken before currentTime advances, so the first frame of a phase lands
			// exactly on startRadius; it can pass 1 on the last frame, which Mathf.Lerp clamps to
			// endRadius.
			lerpVal = currentTime / timeToReach;
			col.radius = Mathf.Lerp (startRadius, endRadius, lerpVal);
			currentTime += Time.deltaTime;
			// Reaching 1 ends the phase here and releases the coroutine's wait loop on the same
			// value.
			if (lerpVal >= 1) {
				isLerp = false;
			}
		}
	}
		
	/// <summary>
	/// Runs the grow, hold, shrink-to-80% and shrink-to-zero phases in order; only typeRadius is
	/// read from the parameters, and isPopping is set true on each frame of the three lerp phases.
	/// </summary>
	IEnumerator ManipulateColRadius (float typeRadius, float decrimentOne, float decrimentTwo, float incrimentRate) {
		col.radius = 0.0001f;

		timeToReach = 0.3f * TotalLifeTime;
		startRadius = (0f);
		endRadius = (1f * typeRadius);
		// lerpVal must be reset before isLerp is set, or the wait loop below would see the
		// previous phase's 1 and exit at once.
		lerpVal = 0;
		currentTime = 0;
		isLerp = true;
		while (lerpVal < 1) {
			Management.instance.GetPlayerManager().isPopping = true;
			yield return null;
		}
		isLerp = false;
		// WaitForSeconds uses scaled time, so this hold also pauses when time is stopped.
		yield return new WaitForSeconds (0.2f * TotalLifeTime);

		timeToReach = 0.7f * TotalLifeTime;
		startRadius = (1f * typeRadius);
		endRadius = (0.8f * typeRadius);
		lerpVal = 0;
		currentTime = 0;
		isLerp = true;
		while (lerpVal < 1) {
			Management.instance.GetPlayerManager().isPopping = true;
			yield return null;
		}
		isLerp = false;

		timeToReach = 0.3f * TotalLifeTime;
		startRadius = (0.8f * typeRadius);
		endRadius = (0f);
		lerpVal = 0;
		currentTime = 0;
		isLerp = true;
		while (lerpVal < 1) {
			Management.instance.GetPlayerManager().isPopping = true;
			yield return null;
		}
		isLerp = false;

		Management.instance.GetPlayerManager().isPopping = false;
		// Once the radius has reached zero, isPopping is cleared before the object returns to the
		// pool.
		PoolMaster.Despawn(this.gameObject);
	}

	IEnumerator ManipulateUserColRadius (float typeRadius, float decrimentOne, float decrimentTwo, float incrimentRate) {
		// The user variant starts at full size, holds 2.8 s, then shrinks by 1 per frame; from 45
		// that takes 45 frames to reach 0 before despawning.
		col.radius = typeRadius;

		yield return new WaitForSeconds (2.8f);

		while (col.radius > 0.001f) {
			col.radius -= 1;
			yield return null;
		}

		PoolMaster.Despawn(this.gameObject);
	}



	void OnTriggerEnter2D(Collider2D popCol) 
	{
		// Each tag is checked on its own; every branch matches the other object's exact tag.
		if (popCol.gameObject.tag == "Poppler") {
			popCol.gameObject.GetComponent <PopplerBehavior>().PopPoppling();
		}

		if( popCol.gameObject.tag == "PopplerMulti") {
			// The multiplier object is despawned first; its transform is still read below for the
			// text and effect positions.
			PoolMaster.Despawn (popCol.gameObject);

			Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
			Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);

			Vector3 posOne = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
			// Only x and y of the hit object's local position are used; z is forced to 0.
			GameObject popMultiPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopMultiPfx", posOne);
			if(popMultiPfx != null) {
				// Passing false keeps the effect's local values as they are when it moves under
				// the holder.
				popMultiPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				popMultiPfx.GetComponent<ParticleSystem>().Clear ();
				// Simulate with restart true resets the pooled system to time 0 before Play, so no
				// particles left over from its last use show.
				popMultiPfx.GetComponent<ParticleSystem>().Simulate(0,false,true);
				popMultiPfx.GetComponent<ParticleSystem>().Play();
			}
		}

		if (popCol.gameObject.tag == "PopplerFire") {
			Management.instance.GetSoundManager().PlayPop();
			Vector3 posOne = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
			GameObject popFirePfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", posOne);
			if(popFirePfx != null) {
				popFirePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				popFirePfx.GetComponent<ParticleSystem>().Clear ();
				popFirePfx.GetComponent<ParticleSystem>().Simulate(0,false,true);
				popFirePfx.GetComponent<ParticleSystem>().Play();
			}
			GameObject firePfx = PoolMaster.SpawnRandomReference("FirePfx", posOne, Quaternion.identity);
			if(firePfx != null) {
				firePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
			}
			// Boosted fire objects still pop and spawn effects but award no points.
			bool isFirePopBoost = popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost;
			if (isFirePopBoost == false) {
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
			}
			PoolMaster.Despawn (popCol.gameObject);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		if (popCol.gameObject.tag == "PopplerZap") {
			Management.instance.GetSoundManager().PlayPop();
			bool isZapPopBoost = popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost;
			if (isZapPopBoost == false) {
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap", false);
			}
			Vector3 posOne = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
			GameObject popZapPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopZapPfx", posOne);
			if(popZapPfx != null) {
				popZapPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				// The zap effect takes the popped object's velocity, read before that object is
				// despawned below.
				popZapPfx.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx(popCol.gameObject.GetComponent<Rigidbody2D>().velocity);
				popZapPfx.GetComponent<ParticleSystem>().Clear ();
				popZapPfx.GetComponent<ParticleSystem>().Simulate(0,false,true);
				popZapPfx.GetComponent<ParticleSystem>().Play();
			}
			PoolMaster.Despawn (popCol.gameObject);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		if (popCol.gameObject.tag == "PopplerPush") {
			bool isPushBoost = popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost;
			if (isPushBoost == false) {
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
			}
			Vector3 posOne = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
			GameObject popPushPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPushPfx", posOne);
			if(popPushPfx != null) {
				popPushPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				popPushPfx.GetComponent<ParticleSystem>().Clear ();
				popPushPfx.GetComponent<ParticleSystem>().Simulate(0,false,true);
				popPushPfx.GetComponent<ParticleSystem>().Play();
			}
			PoolMaster.Despawn (popCol.gameObject);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		if (popCol.gameObject.tag == "PopplerPull") {
			bool isPullBoost = popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost;
			if (isPullBoost == false) {
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
			}
			Vector3 posOne = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
			GameObject popPullPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPullPfx", posOne);
			if(popPullPfx != null) {
				popPullPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				popPullPfx.GetComponent<ParticleSystem>().Clear ();
				popPullPfx.GetComponent<ParticleSystem>().Simulate(0,false,true);
				popPullPfx.GetComponent<ParticleSystem>().Play();
			}
			PoolMaster.Despawn (popCol.gameObject);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		// Bomb objects are not despawned here; they only get their explode timer started.
		if (popCol.gameObject.tag == "PopplerBomb") {
			popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer ();
		}
	}
		
}
