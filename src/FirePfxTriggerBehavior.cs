/*
 * Runs on a fire object whose trigger collider reacts to whatever it touches, choosing a branch by
 * the other object's tag. Popplers are despawned through PoolMaster. The player counters, score
 * popups and sounds are updated through Management, and a pooled particle effect is spawned under
 * the level's popPfxHolder. Ice blocks are melted and fences set alight, and bombs only have their
 * timer started. Ice, fence and solid blocks also switch this fire object off, which is why
 * OnEnable turns the collider back on when the object is reused.
 */
using UnityEngine;

public class FirePfxTriggerBehavior : MonoBehaviour {
	
	void OnEnable(){
		gameObject.SetActive (true);
		// The ice branches disable this collider before deactivating the object, so it has to be
		// re-enabled here or a reused fire object would never trigger again.
		CircleCollider2D circCol = gameObject.GetComponent<CircleCollider2D> ();
		circCol.enabled = true;
	}
	
	//OnTriggerEnter2D
	void OnTriggerEnter2D (Collider2D popCol){
		
		//Poppler Hit
		if(popCol.gameObject.tag == "Poppler") {
			
			PoolMaster.Despawn( popCol.gameObject );
			
			Management.instance.GetPlayerManager().numPopLeft--;
			Management.instance.GetPlayerManager().numPops++;
			Management.instance.GetSoundManager ().PlayPop ();
			// The z is zeroed so the effect sits on the 2D plane; the x and y are local, not
			// world, coordinates.
			Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			
			PopplerScript popScript = popCol.gameObject.GetComponent<PopplerScript>();
			// The returned string is used twice: as the score popup's type and as the second
			// argument of SpawnReference.
			string popType = Management.instance.GetPopManager().ReturnCorrectPop(popScript);
			
			// Regular and Mini differ only in the point value and the effect group. Any other size
			// takes the else branch, which raises the multiplier instead of awarding points.
			if ( popScript.Size == PopplerManager.PopplerSize.Regular ){
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().regPopPoint, popType);
				
				GameObject popReg = PoolMaster.SpawnReference( "PopPfxRegular", popType, popLoc, Quaternion.identity );
				if( popReg != null ){
					// With worldPositionStays false, the transform keeps its local values rather
					// than being recomputed to hold its world position.
					popReg.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
					popReg.GetComponent<ParticleSystem>().Clear();
					// Clear followed by Simulate(0, false, true) with restart set resets a reused
					// pooled system, so Play starts it fresh rather than continuing old particles.
					popReg.GetComponent<ParticleSystem>().Simulate(0, false, true);
					popReg.GetComponent<ParticleSystem>().Play();
				}
			}
			else if ( popScript.Size == PopplerManager.PopplerSize.Mini ){
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().miniPopPoint, popType);
				
				GameObject popMini = PoolMaster.SpawnReference( "PopPfxMini", popType, popLoc, Quaternion.identity );
				if( popMini != null ){
					popMini.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
					popMini.GetComponent<ParticleSystem>().Clear();
					popMini.GetComponent<ParticleSystem>().Simulate(0, false, true);
					popMini.GetComponent<ParticleSystem>().Play();
				}
			}else{
				PoolMaster.Despawn( popCol.gameObject );
				Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
				Management.instance.GetScorePfxManager().SpawnPopMultiplier( popCol.gameObject );
			}
			// This is set for every plain Poppler, whichever size branch ran.
			Management.instance.GetPlayerManager().isPopping = true;
		}

		//Poppler Multi
		if(popCol.gameObject.tag == "PopplerMulti") {
			PoolMaster.Despawn( popCol.gameObject );
			
			// This adds to the multiplier only; no points are spawned for this tag.
			Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
			Management.instance.GetScorePfxManager().SpawnPopMultiplier( popCol.gameObject );
			
			Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			GameObject specPopMulti = PoolMaster.SpawnReference( "SpecialPopPfx", "PopMultiPfx", popLoc );
			if( specPopMulti != null ){
				specPopMulti.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				specPopMulti.GetComponent<ParticleSystem>().Clear();
				specPopMulti.GetComponent<ParticleSystem>().Simulate(0, false, true);
				specPopMulti.GetComponent<ParticleSystem>().Play();
			}
		}//end Poppler Multi

		//Poppler Fire
		if(popCol.gameObject.tag == "PopplerFire") {
			
			// Boost fire popplers still pop and spawn effects, but award no points.
			if( popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost == false )  {
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire");
			}			
			PoolMaster.Despawn( popCol.gameObject );
			Management.instance.GetSoundManager().PlayPop();
			Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			GameObject popFireExp = PoolMaster.SpawnReference( "SpecialPopPfx", "PopPfxExplode", popLoc );
			if( popFireExp != null ){
				popFireExp.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				popFireExp.GetComponent<ParticleSystem>().Clear();
				popFireExp.GetComponent<ParticleSystem>().Simulate(0, false, true);
				popFireExp.GetComponent<ParticleSystem>().Play();
			}
			
			// The lingering fire effect is only parented; unlike the explosion, it is not cleared
			// or replayed here.
			GameObject popFire = PoolMaster.SpawnRandomReference( "FirePfx", popLoc, Quaternion.identity );
			if( popFire != null ){
				popFire.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
			}
			
			Management.instance.GetPlayerManager().isPopping = true;
		}//end Poppler Fire
		
		//Ice Block
		if( popCol.gameObject.tag == "IceBlock"){
			// After melting a block the fire object stops: its collider is disabled now and the
			// object is deactivated at the end of this branch.
			CircleCollider2D circCol = gameObject.GetComponent<CircleCollider2D> ();
			circCol.enabled = false;
			// The block is hidden rather than despawned. GetComponent still works on an inactive
			// object, so its spawn settings can be read below.
			popCol.gameObject.SetActive(false);
			Management.instance.GetPlayerManager().numIcePops ++;
			Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop");
			
			Vector3 propLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);

			//spawns the ice block's popplings
			int numOfPopplings = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings;
			string popType = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().popplingTypeString;
			// The coroutine runs on the LevelManager because this object is deactivated below, and
			// a coroutine started on an inactive object's component would stop. The spawn point is
			// the block's full RectTransform local position, not the z-zeroed copy.
			Management.instance.GetLevelManager().StartCoroutine(Management.instance.GetLevelManager().InstantiateIcePopplers( numOfPopplings, popCol.gameObject.GetComponent<RectTransform>().localPosition, popType));

			
			Management.instance.GetSoundManager().PlayIceMelt();
			
			GameObject propPfx = PoolMaster.SpawnReference( "PropPfx", "IcePfx", propLoc );
			if( propPfx != null ){
				propPfx.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				// Position is set again after parenting, so the effect lands at the block's local
				// coordinates inside popPfxHolder.
				propPfx.transform.localPosition = propLoc;
				propPfx.GetComponent<ParticleSystem>().Clear();
				propPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
				propPfx.GetComponent<ParticleSystem>().Play();
			}
			
			gameObject.SetActive(false);
		}//end Ice Block
		
		//Ice Block Empty
		if( popCol.gameObject.tag == "IceBlockEmpty"){
			
			// This branch is the same as IceBlock, except that no popplings are spawned.
			CircleCollider2D circCol = gameObject.GetComponent<CircleCollider2D> ();
			circCol.enabled = false;
			popCol.gameObject.SetActive(false);
			Management.instance.GetPlayerManager().numIcePops ++;
			Management.instance.GetSoundManager().PlayIceMelt();
			Vector3 propLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			
			Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop");
			
			GameObject propPfx = PoolMaster.SpawnReference( "PropPfx", "IcePfx", propLoc );
			if( propPfx != null ){
				propPfx.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				propPfx.transform.localPosition = propLoc;
				propPfx.GetComponent<ParticleSystem>().Clear();
				propPfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
				propPfx.GetComponent<ParticleSystem>().Play();
			}
			
			gameObject.SetActive(false);
		}//end Ice Block Empty
		
		//Poppler Zap
		if(popCol.gameObject.tag == "PopplerZap") {
			
			if( popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost == false )  {
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap");
			}

			Management.instance.GetSoundManager().PlayPop();

			Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			GameObject specPopZap = PoolMaster.SpawnReference( "SpecialPopPfx", "PopZapPfx", popLoc );
			if( specPopZap != null ){
				specPopZap.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				// The zap poppler's velocity is read here, before the poppler is despawned below,
				// so the effect can carry on in the same direction.
				specPopZap.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx( popCol.gameObject.GetComponent<Rigidbody2D>().velocity  );
				specPopZap.GetComponent<ParticleSystem>().Clear();
				specPopZap.GetComponent<ParticleSystem>().Simulate(0, false, true);
				specPopZap.GetComponent<ParticleSystem>().Play();
			}

			PoolMaster.Despawn( popCol.gameObject );
			Management.instance.GetPlayerManager().isPopping = true;
		}//end Poppler Zap
		
		//Fence Hit
		if(popCol.gameObject.tag == "Fence") {
			// GetComponentInChildren also checks the fence object itself.
			FenceBehavior fenceScript = popCol.gameObject.GetComponentInChildren<FenceBehavior>();
			// A fence is lit only once, and only while it is active. The fire object is switched
			// off whether or not the fence was lit.
			if( fenceScript.isOnFire == false &&  popCol.gameObject.activeSelf ){
				fenceScript.fire.GetComponent<ParticleSystem>().Play();
				fenceScript.isOnFire = true;
				fenceScript.isCountDownBegun = true;
			}
			gameObject.SetActive(false);
		}//end Fence Hit
		
		//Poppler Push
		if(popCol.gameObject.tag == "PopplerPush") {
			
			if( popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost == false )  {
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push");
			}			
			Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			// As with the fire effect, this push effect is only parented and is not cleared or
			// replayed.
			GameObject specPopPush = PoolMaster.SpawnReference( "SpecialPopPfx", "PopPushPfx", popLoc );
			if( specPopPush != null ){
				specPopPush.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
			}
			PoolMaster.Despawn( popCol.gameObject );
			Management.instance.GetPlayerManager().isPopping = true;
			
		}//end Poppler Push
		
		//Poppler Pull
		if(popCol.gameObject.tag == "PopplerPull") {
			
			if( popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost == false )  {
				Management.instance.GetScorePfxManager().SpawnPopPoints( popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull");
			}
			
			Vector3 popLoc = new Vector3 (popCol.transform.localPosition.x, popCol.transform.localPosition.y , 0);
			GameObject specPopPull = PoolMaster.SpawnReference( "SpecialPopPfx", "PopPullPfx", popLoc );
			if( specPopPull != null ){
				specPopPull.transform.SetParent( Management.instance.GetLevelManager().popPfxHolder.transform, false );
				specPopPull.GetComponent<ParticleSystem>().Clear();
				specPopPull.GetComponent<ParticleSystem>().Simulate(0, false, true);
				specPopPull.GetComponent<ParticleSystem>().Play();
			}
			PoolMaster.Despawn( popCol.gameObject );
			
			Management.instance.GetPlayerManager().isPopping = true;
		}//end Poppler Pull
		
		//Poppler Bomb
		if( popCol.gameObject.tag == "PopplerBomb") {
			// The bomb is neither despawned nor scored here, and this fire object stays active.
			popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
		}//end Poppler Bomb
		
		//Distroyable blocks
		if(popCol.gameObject.tag == "Prop" || popCol.gameObject.tag == "MetalBlock" || popCol.gameObject.tag == "Glass") {
			gameObject.SetActive(false);
		}//end Distroyable blocks
	}//end OnTriggerEnter2D
}
