/*
 * Handles a lightning trigger hitting popplers and metal blocks, sorted by the tag of the other
 * collider. A plain poppler is marked as zapped once and keeps the attack effect as a child. A zap
 * poppler pops at once, with points, sound and a burst effect. Multi, fire, bomb, push and pull
 * popplers first get a ZapAttackPfx effect, and DelayPopPfx waits for that effect's duration
 * before it runs their type-specific pop and despawns them. An uncharged metal block is charged
 * and has its countdown started. Effects come from PoolMaster by group and name and are
 * null-checked before use.
 */
using UnityEngine;
using System.Collections;

public class LightningBehavior : MonoBehaviour {

	public bool isBlock;

	void OnEnable(){
	
	}
	
	/// <summary>
	/// Waiting popCol.duration-long here lines the pop up with the end of the attack effect. The
	/// coroutine belongs to this component, so if this GameObject is deactivated before the wait
	/// ends, Unity stops it and the poppler is never popped.
	/// </summary>
	IEnumerator DelayPopPfx( float waitTime , Collider2D popCol){
		
		yield return new WaitForSeconds(waitTime);
		
		// The position is read after the wait because the poppler can move meanwhile. Z is forced
		// to 0.
		Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
		
		//Poppler Hit
		if(popCol.gameObject.tag == "Poppler") {
		}//end Poppler Hit

		//Poppler Multi
		if(popCol.gameObject.tag == "PopplerMulti") {
			// A multi poppler is despawned here and again by the shared despawn at the end of the
			// method.
			PoolMaster.Despawn( popCol.gameObject );
			
			Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
			Management.instance.GetScorePfxManager().SpawnPopMultiplier( popCol.gameObject );

			GameObject specPopMulti = PoolMaster.SpawnReference( "SpecialPopPfx", "PopMultiPfx", popLoc );
			if( specPopMulti != null ){
				specPopMulti.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				specPopMulti.GetComponent<ParticleSystem>().Clear();
				// Clear followed by Simulate(0, false, true) restarts the pooled system at time
				// zero without its children, so a reused instance does not carry over old
				// particles before Play.
				specPopMulti.GetComponent<ParticleSystem>().Simulate(0, false, true);
				specPopMulti.GetComponent<ParticleSystem>().Play();
			}
		}//end Poppler Multi
		
		//Poppler Fire
		if(popCol.gameObject.tag == "PopplerFire") {
			
			// Boosted fire popplers give no points, but they still play sound and effects and set
			// isPopping.
			if( popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost == false )  {
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire");
			}			
			Management.instance.GetSoundManager().PlayPop();

			GameObject popFireExp = PoolMaster.SpawnReference( "SpecialPopPfx", "PopPfxExplode", popLoc );
			if( popFireExp != null ){
				popFireExp.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				popFireExp.GetComponent<ParticleSystem>().Clear();
				popFireExp.GetComponent<ParticleSystem>().Play();				
			}

			// The fire effect is chosen at random from the FirePfx group. Unlike the others, it is
			// only reparented and not restarted.
			GameObject popFire = PoolMaster.SpawnRandomReference( "FirePfx", popLoc, Quaternion.identity );
			if( popFire != null ){
				popFire.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
			}

			Management.instance.GetPlayerManager().isPopping = true;
		}//end Poppler Fire

		//Poppler Bomb
		if( popCol.gameObject.tag == "PopplerBomb") {
			// The bomb only gets its explode timer started here. Its object is still passed to the
			// despawn at the end.
			popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
		}//end Poppler Bomb

		//Poppler Push
		if(popCol.gameObject.tag == "PopplerPush") {
			
				if( popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost == false )  {
					Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push");
				}
				GameObject specPopPush = PoolMaster.SpawnReference( "SpecialPopPfx", "PopPushPfx", popLoc );
				if( specPopPush != null ){
					specPopPush.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
					specPopPush.GetComponent<ParticleSystem>().Clear();
					specPopPush.GetComponent<ParticleSystem>().Simulate(0, false, true);
					specPopPush.GetComponent<ParticleSystem>().Play();
					
				}
				Management.instance.GetPlayerManager().isPopping = true;
				
			}//end Poppler Push
			
			//Poppler Pull
			if(popCol.gameObject.tag == "PopplerPull") {
				
				if( popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost == false )  {
					Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull");
				}
				GameObject specPopPull = PoolMaster.SpawnReference( "SpecialPopPfx", "PopPullPfx", popLoc );
				if( specPopPull != null ){
					specPopPull.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
					specPopPull.GetComponent<ParticleSystem>().Clear();
					specPopPull.GetComponent<ParticleSystem>().Simulate(0, false, true);
					specPopPull.GetComponent<ParticleSystem>().Play();
					
				}
				Management.instance.GetPlayerManager().isPopping = true;
			}//end Poppler Pull
		
		// Every tag that reaches this point, including one with no branch that matches, has its
		// object returned to the pool.
		PoolMaster.Despawn( popCol.gameObject );
	}

	void OnTriggerEnter2D (Collider2D popCol) {
		
		//Poppler Hit
		if(popCol.gameObject.tag == "Poppler") {
			
			// The isZapped check keeps repeated hits from stacking attack effects. The effect's
			// duration is passed to StartZapped, so the zapped state lasts as long as the visual.
			if( popCol.GetComponent<PopplerBehavior>().isZapped == false ){
				GameObject go = PoolMaster.SpawnReference( "MiscEffects", "ZapAttackPfx" );
				if( go != null ){
					float zapPfxTime = go.GetComponent<ParticleSystem>().duration;
					popCol.GetComponent<PopplerBehavior>().StartZapped( zapPfxTime );
					go.transform.SetParent( popCol.transform, false );
				}
			}
		}//end Poppler Hit
		
		//Poppler Multi
		if(popCol.gameObject.tag == "PopplerMulti") {

				Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
				
				GameObject go = PoolMaster.SpawnReference( "MiscEffects", "ZapAttackPfx", popLoc, Quaternion.identity);
				if( go != null ){
					// With worldPositionStays false the effect keeps its local values, so it moves
					// with the poppler until the delayed pop.
					go.transform.SetParent( popCol.gameObject.transform, false  );
					float zapPfxTime = go.GetComponent<ParticleSystem>().duration;
					StartCoroutine( DelayPopPfx(zapPfxTime, popCol) );
				}
			
		}//end Poppler Multi
		
		//Poppler Fire
		if(popCol.gameObject.tag == "PopplerFire") {
			
				Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);

				GameObject go = PoolMaster.SpawnReference( "MiscEffects", "ZapAttackPfx", popLoc, Quaternion.identity );
				if( go != null ){
					go.transform.SetParent( popCol.gameObject.transform, false );
					float zapPfxTime = go.GetComponent<ParticleSystem>().duration;
					StartCoroutine( DelayPopPfx(zapPfxTime, popCol) );
				}
			
		}//end Poppler Fire
		
		//Poppler Bomb
		if( popCol.gameObject.tag == "PopplerBomb") {

				Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
				
				GameObject go = PoolMaster.SpawnReference( "MiscEffects", "ZapAttackPfx", popLoc, Quaternion.identity );
				if( go != null ){
					go.transform.SetParent( popCol.gameObject.transform, false  );
					float zapPfxTime = go.GetComponent<ParticleSystem>().duration;
					StartCoroutine( DelayPopPfx(zapPfxTime, popCol) );
				}
		}//end Poppler Bomb
		
		//Poppler Zap
		if(popCol.gameObject.tag == "PopplerZap") {

				// The zap type pops right away with no delay coroutine. Its points are skipped
				// when isBoost is true.
				if( popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost == false )  {
					Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap");
				}				
				Management.instance.GetSoundManager().PlayPop();
				Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
				GameObject specPopZap = PoolMaster.SpawnReference( "MiscEffects", "PopZapPfx", popLoc );
				if( specPopZap != null ){
					specPopZap.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
					// The burst effect gets the poppler's current Rigidbody2D velocity before the
					// poppler is despawned a few lines below.
					specPopZap.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx( popCol.gameObject.GetComponent<Rigidbody2D>().velocity  );
					specPopZap.GetComponent<ParticleSystem>().Clear();
					specPopZap.GetComponent<ParticleSystem>().Simulate(0, false, true);
					specPopZap.GetComponent<ParticleSystem>().Play();

				}
				
				PoolMaster.Despawn( popCol.gameObject );
				Management.instance.GetPlayerManager().isPopping = true;
		}//end Poppler Zap
		
		//Poppler Push
		if(popCol.gameObject.tag == "PopplerPush") {

				Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
				
				GameObject go = PoolMaster.SpawnReference( "MiscEffects", "ZapAttackPfx", popLoc, Quaternion.identity );
				if( go != null ){
					go.transform.SetParent( popCol.gameObject.transform, false  );
					float zapPfxTime = go.GetComponent<ParticleSystem>().duration;
					StartCoroutine( DelayPopPfx(zapPfxTime, popCol) );
				}
			
		}//end Poppler Push
		
		//Poppler Pull
		if(popCol.gameObject.tag == "PopplerPull") {

				Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
				
				GameObject go = PoolMaster.SpawnReference( "MiscEffects", "ZapAttackPfx", popLoc, Quaternion.identity );
				if( go != null ){
					go.transform.SetParent( popCol.gameObject.transform, false  );
					float zapPfxTime = go.GetComponent<ParticleSystem>().duration;
					StartCoroutine( DelayPopPfx(zapPfxTime, popCol) );
				}
			
		}//end Poppler Pull
		
		//Distroyable metal block
		if(popCol.gameObject.tag == "MetalBlock") {
			// The charge state and glow live on children of the block. The first ParticleSystem
			// found among them is the one that plays, and the isCharged check keeps later hits
			// from restarting the countdown.
			MetalBlockBehavior metalScript = popCol.gameObject.GetComponentInChildren<MetalBlockBehavior>();

				if( metalScript.isCharged == false )  {
					ParticleSystem zapGlow = popCol.gameObject.GetComponentInChildren<ParticleSystem>();
					zapGlow.Play();
					metalScript.isCharged = true;
					metalScript.isCountDownBegun = true;
				}
		}//end Distroyable metal block
	}//end OnTriggerEnter2D
}
