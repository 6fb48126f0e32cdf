/*
 * A circular trigger that grows from almost nothing up to its authored radius each time it is
 * enabled, and reacts by tag to whatever it touches. Awake stores the authored radius, OnEnable
 * shrinks the collider and starts the growth coroutine, and LateUpdate resizes the live particles
 * to match the current radius every frame. On first contact, plain popplers are popped and flamed;
 * special popplers are scored, given pooled effects under the level's effect holder and despawned;
 * bombs start their timer. While overlapping, fences are set alight, ice blocks are broken, and
 * zap popplers are popped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlasmaTrapBehavior : MonoBehaviour {

    private CircleCollider2D col;
    /// <summary>
    /// Authored radius, read in Awake before OnEnable shrinks the collider; it is the target that
    /// ExpandCollider grows toward.
    /// </summary>
    private float colRadius;
    private bool spawnedCombo;

    /// <summary>
    /// Strength handed to StartPullEffect when a plain poppler is flamed.
    /// </summary>
    public float power = 10f;

    private ParticleSystem myParticleSystem;
    /// <summary>
    /// Reused particle buffer, so each frame's read and write needs no new array.
    /// </summary>
    private ParticleSystem.Particle[] myParticles;

    void Awake(){
        col = gameObject.GetComponent<CircleCollider2D>();
        colRadius = col.radius;
    }

	void OnEnable(){
		// Restarting from a tiny radius on every enable means nearby objects are reached gradually
		// as the circle grows, not all at once.
		col.radius = .0001f;
		StartCoroutine(ExpandCollider());
	}

    void LateUpdate(){
        ParticleDetect();
    }

    void ParticleDetect(){
        if(myParticleSystem == null){
            myParticleSystem = GetComponent<ParticleSystem>();
        }
        // Allocates only when there is no buffer yet or the system's maximum has grown past it.
        if(myParticles==null||myParticles.Length < myParticleSystem.maxParticles){
            myParticles = new ParticleSystem.Particle[myParticleSystem.maxParticles];
        }
        // GetParticles fills the buffer and returns how many are alive, so only those entries are
        // resized and written back.
        int numParticlesAlive = myParticleSystem.GetParticles(myParticles);
        for(int i=0; i<numParticlesAlive; i++){
            // Particle size follows the collider, for example a radius of 50 gives a size of 2.
            myParticles[i].size = col.radius*.04f;
        }
        myParticleSystem.SetParticles(myParticles, numParticlesAlive);

    }

    //Expands the collider until it reaches the max size
    IEnumerator ExpandCollider () {
		// Grows one unit per frame, and the loop only stops once the radius exceeds the target.
		// From 0.0001 toward 3.5 it goes 1.0001, 2.0001, 3.0001, 4.0001 and then stops, ending
		// less than one unit past the authored radius.
		while (col.radius <= colRadius){
			col.radius = col.radius + 1f;
			yield return null;
		}
	}

    //Waits, then sets the level's wood props on fire
    IEnumerator DelayDistort(){
        yield return new WaitForSeconds(1.5f);
        
        IgniteWoodProps();
        yield return new WaitForSeconds(3.75f);
    }

    /// <summary>
    /// Walks the props holder child whose index equals the current level number. Each child tagged
    /// Fence with an enabled Image is lit, unless it is already burning, and its countdown is
    /// flagged as begun.
    /// </summary>
    void IgniteWoodProps () {
        int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
        foreach (Transform prop in Management.instance.GetLevelManager().propsHolder.transform.GetChild(currentLevel)){
            if (prop.gameObject.tag == "Fence"){
                if(prop.GetComponent<Image> ().enabled){
                    FenceBehavior fenceBehavior = prop.gameObject.GetComponent<FenceBehavior>();
                    if(!fenceBehavior.isOnFire){
                        fenceBehavior.fire.GetComponent<ParticleSystem>().Play();
                        fenceBehavior.isOnFire = true;
                        fenceBehavior.isCountDownBegun = true;
                    }
                }
            }
        }
    }

    //Checks if the poppler is a special one, and if it is performs actions accordingly
    void OnTriggerEnter2D(Collider2D popCol){

        // Each tag is checked in its own if statement; a collider has a single tag, so at most one
        // branch runs per contact.
        if(popCol.gameObject.tag == "Poppler"){
            //Do not respawn replacement poppler!
            if(!popCol.GetComponent<PopplerBehavior>().isFlamed){
                // The isFlamed check stops a poppler that is already flamed from being popped and
                // pulled again if it re-enters.
                popCol.GetComponent<PopplerBehavior>().PopPoppling();

                popCol.GetComponent<PopplerBehavior>().StartFlamed();
                // The pull is centred on the trap's local position and uses the trap's own
                // particle system.
                popCol.GetComponent<PopplerBehavior>().StartPullEffect(power, this.transform.localPosition, GetComponent<ParticleSystem>(), false);
            }
        }

        if(popCol.gameObject.tag == "PopplerMulti"){
            //ADD COMBO MULTIPLAYER & COMBOPFX
            PoolMaster.Despawn(popCol.gameObject);
            Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
            Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);

            //Pop pfx spawn
            Vector3 popPfxPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject comboPopPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopMultiPfx", popPfxPos);
            if (comboPopPfx != null){
                comboPopPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                // Clear, then Simulate with restart true and children excluded, then Play rewinds
                // this pooled effect to time zero before playing it again.
                comboPopPfx.GetComponent<ParticleSystem>().Clear();
                comboPopPfx.GetComponent<ParticleSystem>().Simulate(0f,false, true);
                comboPopPfx.GetComponent<ParticleSystem>().Play();
            }
        }

        if(popCol.gameObject.tag == "PopplerFire"){
            // A boosted poppler gives no points, but it is still despawned and still triggers the
            // sound and effects.
            if(!popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost){
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
            }
            PoolMaster.Despawn(popCol.gameObject);

            Management.instance.GetSoundManager().PlayPop();
            Vector3 fireIspawnPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            //Pop pfx spawn
            GameObject fireARpfxPop = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", fireIspawnPos);
            if (fireARpfxPop != null){
                fireARpfxPop.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                fireARpfxPop.GetComponent<ParticleSystem>().Clear();
                fireARpfxPop.GetComponent<ParticleSystem>().Simulate(0f,false, true);
                fireARpfxPop.GetComponent<ParticleSystem>().Play();
            }

            // Picks a random fire trail from the FirePfx pool with no rotation; unlike the burst
            // above, it is not cleared or replayed.
            GameObject fireTrailPfx = PoolMaster.SpawnRandomReference("FirePfx", fireIspawnPos, Quaternion.identity);
            if(fireTrailPfx != null){
                fireTrailPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
            }
            
            // Fire, push, pull and zap pops set isPopping; the multiplier and bomb branches do
            // not.
            Management.instance.GetPlayerManager().isPopping = true;
        }

        if(popCol.gameObject.tag == "PopplerPush"){
            if(!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost){
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
            }
            Vector3 pushSpawnPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject pushARpfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPushPfx", pushSpawnPos);
            if (pushARpfx != null){
                pushARpfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
            }
            PoolMaster.Despawn(popCol.gameObject);
            Management.instance.GetPlayerManager().isPopping = true;
        }

        if(popCol.gameObject.tag == "PopplerPull"){
            if(!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost){
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
            }
            Vector3 pullSpawnPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject pullARpfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPullPfx", pullSpawnPos);
            if (pullARpfx != null){
                pullARpfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                pullARpfx.GetComponent<ParticleSystem>().Clear();
                pullARpfx.GetComponent<ParticleSystem>().Simulate(0f,false, true);
                pullARpfx.GetComponent<ParticleSystem>().Play();
            }
            PoolMaster.Despawn(popCol.gameObject);
            Management.instance.GetPlayerManager().isPopping = true;
        }

        if(popCol.gameObject.tag == "PopplerBomb"){
            // A bomb is not despawned here; only its timer is started.
            popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
        }
        
    }

    //Checks return collision of a fence prop to begin their ignition process and for ice blocks
    void OnTriggerStay2D(Collider2D popCol){
        // OnTriggerStay2D repeats while the objects overlap, so the isOnFire check keeps the fire
        // from being replayed and re-flagged on every call.
        if(popCol.gameObject.tag == "Fence"){
            // The fence script is looked up in children here, whereas IgniteWoodProps reads it
            // from the prop itself.
            FenceBehavior fb = popCol.gameObject.GetComponentInChildren<FenceBehavior>();
            if(!fb.isOnFire){
                fb.fire.GetComponent<ParticleSystem>().Play();
                fb.isOnFire = true;
                fb.isCountDownBegun = true;
            }
        }

        if(popCol.gameObject.tag == "IceBlock"){
            // Deactivating the block first ends its overlap, so it is counted and scored only
            // once.
            popCol.gameObject.SetActive(false);
            Management.instance.GetPlayerManager().numIcePops++;
            Vector3 iceSpawnPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
            int numberOfPopplings = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings;
            string popplingType = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().popplingTypeString;
            // The coroutine runs on the level manager with the block's RectTransform position, so
            // the spawned popplings do not depend on the trap staying active.
            Management.instance.GetLevelManager().StartCoroutine(Management.instance.GetLevelManager().InstantiateIcePopplers(numberOfPopplings, popCol.gameObject.GetComponent<RectTransform>().localPosition, popplingType));
            Management.instance.GetSoundManager().PlayIceMelt();

            GameObject iceARpfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", iceSpawnPos);
            if (iceARpfx != null){
                iceARpfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                // Places the effect at the block's local coordinates inside the holder's space.
                iceARpfx.transform.localPosition = iceSpawnPos;
                iceARpfx.GetComponent<ParticleSystem>().Clear();
                iceARpfx.GetComponent<ParticleSystem>().Simulate(0f,false, true);
                iceARpfx.GetComponent<ParticleSystem>().Play();
            }
        }

        // Same as the block above, but with no popplings spawned from it.
        if(popCol.gameObject.tag == "IceBlockEmpty"){
            popCol.gameObject.SetActive(false);
            Management.instance.GetPlayerManager().numIcePops++;
            Management.instance.GetSoundManager().PlayIceMelt();

            Vector3 iceSpawnPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
            GameObject iceARpfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", iceSpawnPos);
            if (iceARpfx != null){
                iceARpfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                iceARpfx.transform.localPosition = iceSpawnPos;
                iceARpfx.GetComponent<ParticleSystem>().Clear();
                iceARpfx.GetComponent<ParticleSystem>().Simulate(0f,false, true);
                iceARpfx.GetComponent<ParticleSystem>().Play();
            }
        }

        // Zap popplers are handled while overlapping rather than on entry; the despawn below ends
        // the overlap after one pass.
        if(popCol.gameObject.tag == "PopplerZap"){
            if(!popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost){
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap", false);
            }
            Management.instance.GetSoundManager().PlayPop();
            Vector3 spawnPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject zapARpfxPop = PoolMaster.SpawnReference("SpecialPopPfx", "PopZapPfx", spawnPos);
            if (zapARpfxPop != null){
                zapARpfxPop.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                // The poppler's current Rigidbody2D velocity is passed to the effect before the
                // poppler is despawned.
                zapARpfxPop.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx(popCol.gameObject.GetComponent<Rigidbody2D>().velocity);
                zapARpfxPop.GetComponent<ParticleSystem>().Clear();
                zapARpfxPop.GetComponent<ParticleSystem>().Simulate(0f,false, true);
                zapARpfxPop.GetComponent<ParticleSystem>().Play();
            }
            PoolMaster.Despawn(popCol.gameObject);
            Management.instance.GetPlayerManager().isPopping = true;
        }

    }

    // Returns the trap to the pool when disabled
    void OnDisable(){
        // Any disable, wherever it comes from, hands this object back to PoolMaster.
        PoolMaster.Despawn(gameObject);
    }
    
	
}
