/*
 * Runs a fence prop that pops objects touching it while it is on fire, for a limited time. Some
 * other code sets isOnFire and isCountDownBegun. Update then starts ChargeCountDown, which after
 * burnLength seconds stops the fire and disables the fence's image and collider. While isOnFire is
 * true the fence sets PlayerManager.isBurning every frame. Collisions dispatch on the other
 * object's tag, and enabling the fence runs ResetProp to restore it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;

public class FenceBehavior : MonoBehaviour 
{
	/// <summary>
	/// Checked on every collision; only a burning fence affects what hits it.
	/// </summary>
	public bool isOnFire;
	/// <summary>
	/// A one-shot request: Update starts one countdown and clears it in the same frame.
	/// </summary>
	public bool isCountDownBegun;

	/// <summary>
	/// Seconds the fire lasts once the countdown starts.
	/// </summary>
	public float burnLength = 6;

	public GameObject fire;
	public Collider2D fireCol;
	public ParticleSystem firePfx;
	
	void OnEnable() {
	    ResetProp();
	}

	// a fence taken off while burning ends its fire, as its countdown would
	void OnDisable() {
		if(isOnFire) {
			Management.instance.GetPlayerManager().isBurning = false;
		}
	}

	/// <summary>
	/// Restores the unburnt, solid fence. StopAllCoroutines cancels any running countdown, so a
	/// reset mid-burn does not later hide the fence. The fire object is reactivated, its particles
	/// are stopped, and the image and collider are enabled again.
	/// </summary>
	public void ResetProp() {
		StopAllCoroutines();

		if(!fire.activeSelf) {
			fire.SetActive(true);	
		}

		firePfx.Stop ();
		gameObject.GetComponent<Image>().enabled = true;
		gameObject.GetComponent<Collider2D>().enabled = true;
		isOnFire = false;
		isCountDownBegun = false;
	}

	// Update is called once per frame
	void Update () 
	{
		if (isCountDownBegun) 
		{
			StartCoroutine(ChargeCountDown());
			isCountDownBegun = false;
		}

		if(isOnFire) 
		{
			// This is set on every frame rather than once, so other code clearing isBurning is
			// overridden until the fence stops burning.
			Management.instance.GetPlayerManager().isBurning = true;
		}
	}

	/// <summary>
	/// Plays the burn sound and awards prop points once at the start, then after burnLength seconds
	/// ends the fire and makes the fence invisible and non-colliding. ResetProp is what brings the
	/// fence back.
	/// </summary>
	private IEnumerator ChargeCountDown() {
		Management.instance.GetSoundManager().PlayFireBurnArea();
		Management.instance.GetScorePfxManager().SpawnPopPoints(gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);

		yield return new WaitForSeconds(burnLength);
		firePfx.Stop();
		Management.instance.GetPlayerManager().isBurning = false;
		isOnFire = false;
		gameObject.GetComponent<Image>().enabled =  false;
		gameObject.GetComponent<Collider2D>().enabled = false;
	}

	void OnCollisionEnter2D(Collision2D popCol)
	{
		if(isOnFire) 
		{
			if(popCol.gameObject.tag == "Poppler") 
			{
				PoolMaster.Despawn(popCol.gameObject);

				// A regular tagged object counts as one pop: pops remaining goes down by one and
				// pops made goes up by one.
				Management.instance.GetPlayerManager().numPopLeft--;
				Management.instance.GetPlayerManager().numPops++;
				Management.instance.GetSoundManager().PlayPop ();
								
				Vector3 tempPopPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, -1f);

				// Reference to the poppler behavior script (for size and type checking)
				PopplerScript tempPoppler = popCol.gameObject.GetComponent<PopplerScript>();

				// Sends back correct pop type when given reference to poppler using pop manager
				String type = Management.instance.GetPopManager().ReturnCorrectPop(tempPoppler);

				// The size decides the points and the effect pool: Regular uses regPopPoint and
				// PopPfxRegular, Mini uses miniPopPoint and PopPfxMini, and any other size goes to
				// the multiplier path instead.
				if(tempPoppler.Size == PopplerManager.PopplerSize.Regular)
				{
					Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().regPopPoint, type, false);

					GameObject popPfx = PoolMaster.SpawnReference("PopPfxRegular", type, tempPopPfxPos, Quaternion.identity);
					if(popPfx != null)
					{
						popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
						popPfx.GetComponent<ParticleSystem>().Clear();
						// Clearing, then simulating with restart set, resets the pooled particle
						// system to its start before Play, so a reused effect does not continue an
						// old run.
						popPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
						popPfx.GetComponent<ParticleSystem>().Play();
					}
				}
				else if (tempPoppler.Size == PopplerManager.PopplerSize.Mini)
				{
					Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().miniPopPoint, type, false);

					GameObject popPfx = PoolMaster.SpawnReference("PopPfxMini", type, tempPopPfxPos, Quaternion.identity);
					if(popPfx != null)
					{
						popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
						popPfx.GetComponent<ParticleSystem>().Clear();
						popPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
						popPfx.GetComponent<ParticleSystem>().Play();
					}
				}
				else
				{
					PoolMaster.Despawn(popCol.gameObject);
					Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
					Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
				}

				// Setting isPopping holds regular candies in place, since CandyBehavior only moves
				// them while this flag is false.
				Management.instance.GetPlayerManager().isPopping = true;
			}

			if (popCol.gameObject.tag == "PopplerZap") {
				// Zap, Fire, Push and Pull objects flagged as boosts give no points here, but are
				// still popped with their effects.
				if (!popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost) {
					Management.instance.GetScorePfxManager().SpawnPopPoints (popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap", false);

				}
				
				// Spawn the zap sound
				Management.instance.GetSoundManager().PlayPop();
				
				// Spawn the zap prefx
				Vector3 tempPopPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y ,0);
				GameObject popPfx = PoolMaster.SpawnReference ("SpecialPopPfx", "PopZapPfx", tempPopPfxPos);
				if (popPfx != null) {
					popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					
					// Set the velocity of the Zap to the velocity of the poppler that triggered the fence
					popPfx.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx(popCol.gameObject.GetComponent<Rigidbody2D>().velocity);
					popPfx.GetComponent<ParticleSystem>().Clear();
					popPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
					popPfx.GetComponent<ParticleSystem>().Play();
				}
				
				// Call destroy function in poppler
				PoolMaster.Despawn(popCol.gameObject);
				Management.instance.GetPlayerManager().isPopping = true;
			}

			if (popCol.gameObject.tag == "PopplerBomb") {
				// A bomb is not despawned here; it only starts its own explode timer.
				popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
			}

			if (popCol.gameObject.tag == "PopplerMulti") {
				// Remove the Poppler
				PoolMaster.Despawn(popCol.gameObject);
				
				Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();

				Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
				
				// Show pfx for the score
				Vector3 tempPopPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y ,0);
				GameObject popPfx = PoolMaster.SpawnReference ("SpecialPopPfx", "PopMultiPfx", tempPopPfxPos);
				if (popPfx != null) {
					popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					
					popPfx.GetComponent<ParticleSystem>().Clear();
					popPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
					popPfx.GetComponent<ParticleSystem>().Play();
				}
			}

			// A fire object spawns two effects at the same spot: an explosion from the special
			// pool and a random pick from the FirePfx pool.
			if (popCol.gameObject.tag == "PopplerFire") {
				// Show pfx for the score
				if (!popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost) {
					Management.instance.GetScorePfxManager().SpawnPopPoints (popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
				}
				
				// Remove the Poppler
				PoolMaster.Despawn(popCol.gameObject);
				
				Management.instance.GetSoundManager().PlayPop();
				
				// Spawn the explosion prefx
				Vector3 tempPopPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y , -1f);
				GameObject popPfx = PoolMaster.SpawnReference ("SpecialPopPfx", "PopPfxExplode", tempPopPfxPos);
				if (popPfx != null) {
					popPfx.transform.SetParent (Management.instance.GetLevelManager().popPfxHolder.transform, false);
					popPfx.GetComponent<ParticleSystem>().Clear();
					popPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
					popPfx.GetComponent<ParticleSystem>().Play();
				}
				
				// Spawn the fire prefx
				GameObject firePfx = PoolMaster.SpawnRandomReference ("FirePfx", tempPopPfxPos, Quaternion.identity);
				if (firePfx != null) {
					firePfx.transform.SetParent (Management.instance.GetLevelManager().popPfxHolder.transform, false);
				}
				
				Management.instance.GetPlayerManager().isPopping = true;
			}

			if (popCol.gameObject.tag == "PopplerPush") {
				// Show pfx for the score
				if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost) {
					Management.instance.GetScorePfxManager().SpawnPopPoints (popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
				}
				
				Vector3 tempPopPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y ,0);
				GameObject popPfx = PoolMaster.SpawnReference ("SpecialPopPfx", "PopPushPfx", tempPopPfxPos);
				if (popPfx != null) {
					popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				}
				
				PoolMaster.Despawn(popCol.gameObject);
				Management.instance.GetPlayerManager().isPopping = true;
			}

			if (popCol.gameObject.tag == "PopplerPull") {
				// Show pfx for the score
				if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost) {
					Management.instance.GetScorePfxManager().SpawnPopPoints (popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
				}
				
				Vector3 tempPopPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y ,0);
				GameObject popPfx = PoolMaster.SpawnReference ("SpecialPopPfx", "PopPullPfx", tempPopPfxPos);
				if (popPfx != null) {
					popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					// The pull effect is cleared and played without the Simulate restart used by
					// the other effects.
					popPfx.GetComponent<ParticleSystem>().Clear();
					popPfx.GetComponent<ParticleSystem>().Play();
				}
				
				PoolMaster.Despawn(popCol.gameObject);
				Management.instance.GetPlayerManager().isPopping = true;
			}
		}
	}
}
