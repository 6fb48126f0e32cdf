/*
 * Turns a particle effect into a shrinking trigger zone that pops, scores and transforms whatever
 * touches it. Enabling restores the collider radius and starts two timers: the first shrinks the
 * collider once 75% of the particle duration has passed, and the second stops the lightning effect
 * when the full duration ends. While the collider overlaps objects, entering objects are handled
 * by tag. Regular popplers become pooled zap popplers, special popplers are scored and replaced by
 * effects, and bombs start their own timer. Metal blocks inside the zone get charged. The work
 * runs through the shared Management.instance managers and the PoolMaster pools.
 */
using UnityEngine;
using System.Collections;

public class EnergyVortexBehavior : MonoBehaviour {
	public int pushComboZapCount = 0;
	/// <summary>
	/// Child lightning effect, which is stopped and cleared when the main particle duration has
	/// elapsed.
	/// </summary>
	public ParticleSystem lightningPfx;
	CircleCollider2D col;
	/// <summary>
	/// Authored radius captured once in Awake, because ExpandCollider shrinks col.radius in place
	/// and a reused object would otherwise start at the shrunken size.
	/// </summary>
	float colRadius;
	
	void Awake()
	{
		col = this.gameObject.GetComponent<CircleCollider2D>();
		colRadius = col.radius;
	}
	
	void OnEnable()
	{
		// Undoes the previous activation's shrinking so each enable starts with the full trigger
		// area.
		col.radius = colRadius;
		StartCoroutine(ExpandCollider());
		StartCoroutine(StopLightningPfx());
	}
	
	IEnumerator ExpandCollider()
	{
		// Waits three quarters of the effect's duration; with a 4 second duration, shrinking
		// starts at 3 seconds.
		yield return new WaitForSeconds(this.GetComponent<ParticleSystem>().duration * 0.75f);
		
		// Shrinks by one unit per frame, so a radius of 2.5 goes 1.5, 0.5, -0.5 and then the loop
		// exits; OnEnable sets it back.
		while(col.radius > 0.001f)
		{
			col.radius-=1f;
			yield return null;
		}
	}
	
	IEnumerator StopLightningPfx()
	{
		yield return new WaitForSeconds(this.GetComponent<ParticleSystem>().duration);
		lightningPfx.Stop();
		// Clear removes particles that are still alive, so nothing lingers after Stop.
		lightningPfx.Clear();
	}
	
	void ZapMetalBlocks()
	{
		int curLevel = Management.instance.GetLevelManager().GetCurrentLevel();
		// The props holder has one child per level, indexed by the current level, so only the
		// active level's blocks are searched.
		Transform ltp = Management.instance.GetLevelManager().propsHolder.transform.GetChild(curLevel);
		
		foreach(Transform child in ltp)
		{
			if(child.gameObject.tag == "MetalBlock")
			{
				MetalBlockBehavior mbb = child.gameObject.GetComponentInChildren<MetalBlockBehavior>();
				
				// The isCharged guard means each block plays its effect and starts its countdown
				// only once while the flag stays set.
				if(!mbb.isCharged)
				{
					ParticleSystem ps = child.gameObject.GetComponentInChildren<ParticleSystem>();
					ps.Play();
					mbb.isCharged = true;
					mbb.isCountDownBegun = true;
				}
			}
		}
	}
	
	void ReplaceWithZapPopplers(int count)
	{		
	}
	
	/// <summary>
	/// Toggles the zap distortion on and off for 0.25 seconds each, a 0.5 second cycle, for as long
	/// as this particle system plays.
	/// </summary>
	IEnumerator DelayDistort()
	{
		while(this.GetComponent<ParticleSystem>().isPlaying)
		{
			Management.instance.GetDistortionHandler().ToggleZapDistort(true);
			yield return new WaitForSeconds(0.25f);
			Management.instance.GetDistortionHandler().ToggleZapDistort(false);
			yield return new WaitForSeconds(0.25f);
			yield return null;
		}
	}
	
	/// <summary>
	/// The tag checks are separate ifs, but an object has only one tag, so at most one branch runs
	/// per contact.
	/// </summary>
	void OnTriggerEnter2D(Collider2D popCol)
	{
		if(popCol.gameObject.tag == "Poppler")
		{
			// The velocity is saved so the replacement zap poppler keeps moving the way the popped
			// one did.
			Vector2 popVelocity = popCol.rigidbody2D.velocity;
			// The counters and score are updated before the spawn, so they still change if the
			// pool returns nothing and the method exits.
			Management.instance.GetPlayerManager().numPopLeft --;
			Management.instance.GetPlayerManager().numPops ++;
			
			PopplerScript ps = popCol.gameObject.GetComponent<PopplerScript>();
			string color = Management.instance.GetPopManager().ReturnCorrectPop(ps);
			Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().regPopPoint, color, false);
			
			// Z is zeroed so spawned objects stay on the 2D plane at the poppler's local x and y.
			Vector3 pos = new Vector3(popCol.transform.localPosition.x,
									popCol.transform.localPosition.y,
									0f);
			
			GameObject go = PoolMaster.SpawnReference("PopplingsSpecial", "PopplerZap", pos);
			if(go == null) return;
			
			if(go != null)
			{
				go.GetComponent<PopplerZapBehavior>().StartDelayColliderOnZapCombo(this.GetComponent<ParticleSystem>().duration);
				// Parenting with worldPositionStays false and then assigning pos applies the
				// poppler's local coordinates under unitGO.
				go.transform.SetParent(Management.instance.GetLevelManager().unitGO.transform, false);
				go.transform.localPosition = pos;
				go.rigidbody2D.velocity = popVelocity;
			}
			
			GameObject pfx = PoolMaster.SpawnReference("MiscEffects", "ZapAttackPfx" );
			
			if(pfx != null)
			{
				// The attack effect is parented to the zap poppler so it travels with it.
				pfx.transform.SetParent(go.transform, false);
			}
			
			// Pulls the new zap poppler toward this vortex's local position, passing this particle
			// system along with it.
			go.GetComponent<PopplerZapBehavior>().StartPullEffect(0.02f, this.transform.localPosition, this.GetComponent<ParticleSystem>());
			go.GetComponent<PopplerZapBehavior>().StartBlinkPopplerWithZap(go, popCol.gameObject);
		}
		
		if(popCol.gameObject.tag == "PopplerMulti")
		{
			PoolMaster.Despawn(popCol.gameObject);
			Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
			Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
			
			Vector3 pos = new Vector3(popCol.transform.localPosition.x,
									popCol.transform.localPosition.y,
									0f);
			
			GameObject go = PoolMaster.SpawnReference("SpecialPopPfx", "PopMultiPfx", pos);
			
			if(go != null)
			{
				go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				
				go.GetComponent<ParticleSystem>().Clear();
				// Clear, then Simulate at time zero with restart, then Play, so a reused pooled
				// effect begins from its start instead of carrying over old particles.
				go.GetComponent<ParticleSystem>().Simulate(0f, false, true);
				go.GetComponent<ParticleSystem>().Play();
			}
		}
		
		if(popCol.gameObject.tag == "PopplerFire")
		{
			// Boosted fire popplers give no points, but they are still despawned and still spawn
			// effects.
			if(!popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost)
			{
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
			}
			
			PoolMaster.Despawn(popCol.gameObject);
			Management.instance.GetSoundManager().PlayPop();
			
			Vector3 pos = new Vector3(popCol.transform.localPosition.x,
									popCol.transform.localPosition.y,
									0f);
								
			GameObject go = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", pos);
				
			if(go != null)
			{
				go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				
				go.GetComponent<ParticleSystem>().Clear();
				go.GetComponent<ParticleSystem>().Simulate(0f, false, true);
				go.GetComponent<ParticleSystem>().Play();
			}
			
			// Picks a random effect from the FirePfx pool group.
			GameObject fireGo = PoolMaster.SpawnRandomReference("FirePfx",
                                                pos,
												Quaternion.identity);
				
			if(fireGo != null)
			{
                fireGo.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
			}
			
			// Every special branch except the multiplier sets isPopping.
			Management.instance.GetPlayerManager().isPopping = true;
		}
		
		if(popCol.gameObject.tag == "PopplerPush")
		{
			if(!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost)
			{
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
			}
			
			Vector3 pos = new Vector3(popCol.transform.localPosition.x,
									popCol.transform.localPosition.y,
									0f);
								
			GameObject go = PoolMaster.SpawnReference("SpecialPopPfx", "PopPushPfx", pos);
				
			if(go != null)
			{
				go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
			}
			
			PoolMaster.Despawn(popCol.gameObject);
			
			Management.instance.GetPlayerManager().isPopping = true;
		}
		
		if(popCol.gameObject.tag == "PopplerPull")
		{
			if(!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost)
			{
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
			}
			
			Vector3 pos = new Vector3(popCol.transform.localPosition.x,
									popCol.transform.localPosition.y,
									0f);
				
			GameObject go = PoolMaster.SpawnReference("SpecialPopPfx", "PopPullPfx", pos);
				
			if(go != null)
			{
				go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				
				go.GetComponent<ParticleSystem>().Clear();
				go.GetComponent<ParticleSystem>().Simulate(0f, false, true);
				go.GetComponent<ParticleSystem>().Play();
			}
			
			PoolMaster.Despawn(popCol.gameObject);
			
			Management.instance.GetPlayerManager().isPopping = true;
		}
		
		if(popCol.gameObject.tag == "PopplerZap")
		{
			if(!popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost)
			{
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap", false);
			}
			
			Management.instance.GetSoundManager().PlayPop();
			
			Vector3 pos = new Vector3(popCol.transform.localPosition.x,
									popCol.transform.localPosition.y,
									0f);
								
			GameObject go = PoolMaster.SpawnReference("SpecialPopPfx", "PopZapPfx", pos);
				
			if(go != null)
			{
				go.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
				// The poppler's velocity is read here, before the poppler is despawned below, so
				// the effect inherits its motion.
				go.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx(popCol.gameObject.rigidbody2D.velocity);
				go.GetComponent<ParticleSystem>().Clear();
				go.GetComponent<ParticleSystem>().Simulate(0f, false, true);
				go.GetComponent<ParticleSystem>().Play();
			}
			
			PoolMaster.Despawn(popCol.gameObject);
			
			Management.instance.GetPlayerManager().isPopping = true;
		}
		
		if(popCol.gameObject.tag == "PopplerBomb")
		{
			// The bomb is not despawned here; its own explode timer takes over.
			popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
		}
	}
	
	/// <summary>
	/// Stay runs on every physics step while a block overlaps the zone, so blocks already inside
	/// when it appears still get charged; the isCharged check makes repeat calls do nothing.
	/// </summary>
	void OnTriggerStay2D(Collider2D popCol)
	{
		if(popCol.gameObject.tag == "MetalBlock")
		{
			MetalBlockBehavior mbb = popCol.gameObject.GetComponentInChildren<MetalBlockBehavior>();
			
			if(!mbb.isCharged)
			{
				ParticleSystem ps = popCol.gameObject.GetComponentInChildren<ParticleSystem>();
				ps.Play();
				mbb.isCharged = true;
				mbb.isCountDownBegun = true;
			}
		}
	}
}
