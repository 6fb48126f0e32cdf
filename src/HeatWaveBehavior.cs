/*
 * Runs a heat wave: each time the object is enabled, its circle trigger restarts almost empty and
 * grows back one unit per frame, so it reaches nearby objects in order of distance. The trigger
 * callbacks react by tag as contacts happen: OnTriggerEnter2D handles poppler variants, and
 * OnTriggerStay2D ignites fences, melts ice blocks and pops zap popplers. After 1.5 seconds a
 * timed sweep, IgniteWoodProps, does the same fence and ice work for every prop in the current
 * level, whatever its distance. All scoring, sound, spawning and effect parenting go through the
 * Management.instance managers and the PoolMaster pools, and disabling the object hands it back to
 * its pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeatWaveBehavior : MonoBehaviour
{
    /// <summary>
    /// Awake caches the collider and its authored radius before the first OnEnable shrinks it, so
    /// colRadius always holds the full size to grow back to.
    /// </summary>
    CircleCollider2D col;
    float colRadius;

    public float power = 10f;

    bool spawnedCombo;

    void Awake()
    {
        col = gameObject.GetComponent<CircleCollider2D>();
        colRadius = col.radius;
    }

    void OnEnable()
    {
        // A pooled heat wave is re-enabled many times, so the radius has to be reset here, not in
        // Awake, or later waves would start fully grown.
        col.radius = 0.0001f;
        StartCoroutine(ExpandCollider());
        StartCoroutine(DelayDistort());

    }

    /// <summary>
    /// The growth is a fixed 1 unit per frame, so how fast the wave spreads depends on frame rate.
    /// Because the test is &lt;=, the final radius overshoots: with colRadius 5.5 the steps go
    /// 0.0001, 1.0001, … 5.0001, 6.0001, and the loop stops after 6 frames at 6.0001.
    /// </summary>
    IEnumerator ExpandCollider()
    {
        while (col.radius <= colRadius)
        {
            col.radius += 1f;
            yield return null;
        }
    }

    /// <summary>
    /// Coroutines on this object stop when it is disabled, so if the wave is disabled within 1.5
    /// seconds the prop sweep never runs.
    /// </summary>
    IEnumerator DelayDistort()
    {     
        yield return new WaitForSeconds(1.5f);
        IgniteWoodProps();

        yield return new WaitForSeconds(3.75f);
    }

    /// <summary>
    /// Takes the child of propsHolder at index currentLevel, so the holder needs one child per
    /// level in level order. Each prop is tested against every tag block in turn rather than by
    /// else-if, and only the first level of children under an animated prop is searched.
    /// </summary>
    void IgniteWoodProps()
    {
        int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
        foreach (Transform prop in Management.instance.GetLevelManager().propsHolder.transform.GetChild(currentLevel))
        {
            // Animated props can hold fences and ice blocks as direct children. Their particle
            // effect is stopped first, when the prop has an AnimatedPropPfxHandler.
            if (prop.gameObject.tag == "PropAnimation")
            {
                if (prop.GetComponent<AnimatedPropPfxHandler>() != null)
                {
                    prop.GetComponent<AnimatedPropPfxHandler>().StopAnimatedPfx();
                }

                foreach (Transform child in prop)
                {
                    // Only fences whose Image is enabled count. The isOnFire guard keeps an
                    // already burning fence from restarting its fire effect or countdown.
                    if (child.gameObject.tag == "Fence" && child.GetComponent<Image>().enabled)
                    {
                        FenceBehavior fenceBehavior = child.gameObject.GetComponent<FenceBehavior>();
                        if(!fenceBehavior.isOnFire)
                        {
                            fenceBehavior.fire.GetComponent<ParticleSystem>().Play();
                            fenceBehavior.isOnFire = true;
                            fenceBehavior.isCountDownBegun = true; // start fence countdown after starting fire.
                        }
                    }

                    // The activeSelf check means a block already melted by the trigger callbacks
                    // is skipped, so it is not scored or counted twice.
                    if (child.gameObject.tag == "IceBlock" && child.GetComponent<Image>().enabled && child.gameObject.activeSelf) // ice scene
                    {
                        child.gameObject.SetActive(false);
                        Management.instance.GetPlayerManager().numIcePops++;
                        Vector3 icePopPosition = new Vector3(child.transform.localPosition.x, child.transform.localPosition.y, 0);
                        Management.instance.GetScorePfxManager().SpawnPopPoints(child.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
                        int numberOfPopplers = child.gameObject.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings;
                        string popplerType = child.gameObject.GetComponent<IceBlockSpawnsBehavior>().popplingTypeString;
                        // The child's local position is relative to the animated prop, so its
                        // world position is converted into unitGO's space before popplers are
                        // placed. The coroutine runs on the level manager, so it continues even if
                        // this wave is despawned.
                        Management.instance.GetLevelManager().StartCoroutine(Management.instance.GetLevelManager().InstantiateIcePopplers(numberOfPopplers, Management.instance.GetLevelManager().unitGO.transform.InverseTransformPoint(child.position), popplerType));
                        Management.instance.GetSoundManager().PlayIceMelt();
                        GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePopPosition);
                        if (icePfx != null)
                        {
                            icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                            icePfx.transform.localPosition = icePopPosition;

                            // Clear followed by Simulate with restart true resets a reused pooled
                            // effect to time zero before Play, so it does not resume from where
                            // its last use stopped.
                            icePfx.GetComponent<ParticleSystem>().Clear();
                            icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                            icePfx.GetComponent<ParticleSystem>().Play();
                        }
                    }

                    // Melts and scores like an ice block but spawns no popplers. Unlike the other
                    // ice checks there is no activeSelf test, only the Image check.
                    if (child.gameObject.tag == "IceBlockSpawns" && child.GetComponent<Image>().enabled)
                    {
                        child.gameObject.SetActive(false);
                        Management.instance.GetPlayerManager().numIcePops++;
                        Management.instance.GetSoundManager().PlayIceMelt();
                        Management.instance.GetScorePfxManager().SpawnPopPoints(child.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
                        Vector3 icePopPosition = new Vector3(child.transform.localPosition.x, child.transform.localPosition.y, 0);
                        GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePopPosition);
                        if (icePfx != null)
                        {
                            icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                            icePfx.transform.localPosition = icePopPosition;

                            icePfx.GetComponent<ParticleSystem>().Clear();
                            icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                            icePfx.GetComponent<ParticleSystem>().Play();
                        }
                    }
                }
            }

            // Top-level fence: same ignite rule as the nested case above.
            if (prop.gameObject.tag == "Fence" && prop.GetComponent<Image>().enabled)
            {
                FenceBehavior fenceBehavior = prop.gameObject.GetComponent<FenceBehavior>();
                if (!fenceBehavior.isOnFire)
                {
                    fenceBehavior.fire.GetComponent<ParticleSystem>().Play();
                    fenceBehavior.isOnFire = true;
                    fenceBehavior.isCountDownBegun = true; // start fence countdown after starting fire.
                }
            }

            // Top-level ice block: its RectTransform local position is passed as is for poppler
            // placement, unlike the nested case, which converts it through unitGO.
            if (prop.gameObject.tag == "IceBlock" && prop.GetComponent<Image>().enabled && prop.gameObject.activeSelf) // ice scene
            {
                prop.gameObject.SetActive(false);
                Management.instance.GetPlayerManager().numIcePops++;
                Vector3 icePopPosition = new Vector3(prop.transform.localPosition.x, prop.transform.localPosition.y, 0);
                Management.instance.GetScorePfxManager().SpawnPopPoints(prop.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
                int numberOfPopplers = prop.gameObject.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings;
                string popplerType = prop.gameObject.GetComponent<IceBlockSpawnsBehavior>().popplingTypeString;
                Management.instance.GetLevelManager().StartCoroutine(Management.instance.GetLevelManager().InstantiateIcePopplers(numberOfPopplers, prop.gameObject.GetComponent<RectTransform>().localPosition, popplerType));
                Management.instance.GetSoundManager().PlayIceMelt();
                GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePopPosition);
                if (icePfx != null)
                {
                    icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                    icePfx.transform.localPosition = icePopPosition;

                    icePfx.GetComponent<ParticleSystem>().Clear();
                    icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                    icePfx.GetComponent<ParticleSystem>().Play();
                }
            }

            // Empty ice block: melted, counted and scored like a normal ice block, but it spawns
            // no popplers.
            if (prop.gameObject.tag == "IceBlockEmpty" && prop.GetComponent<Image>().enabled && prop.gameObject.activeSelf)
            {
                prop.gameObject.SetActive(false);
                Management.instance.GetPlayerManager().numIcePops++;
                Management.instance.GetSoundManager().PlayIceMelt();
                Management.instance.GetScorePfxManager().SpawnPopPoints(prop.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
                Vector3 icePopPosition = new Vector3(prop.transform.localPosition.x, prop.transform.localPosition.y, 0);
                GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePopPosition);
                if (icePfx != null)
                {
                    icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                    icePfx.transform.localPosition = icePopPosition;

                    icePfx.GetComponent<ParticleSystem>().Clear();
                    icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                    icePfx.GetComponent<ParticleSystem>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Fires once per object as the growing radius first reaches it. The tag checks are independent
    /// ifs, and each case despawns or hands off its poppler.
    /// </summary>
    void OnTriggerEnter2D(Collider2D popCol)
    {
        if (popCol.gameObject.tag == "Poppler")
        {
            popCol.GetComponent<PopplerBehavior>().PopPoppling();
        }

        // Multiplier popplers give no points. They raise the player multiplier and show the
        // multiplier pop instead.
        if (popCol.gameObject.tag == "PopplerMulti")
        {
            PoolMaster.Despawn(popCol.gameObject);
            Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
            Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);

            // The effect is placed at the poppler's local x and y with z forced to 0, then
            // re-parented under popPfxHolder with worldPositionStays false, so the position is
            // read in that holder's space.
            Vector3 spawnPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject multiPopPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopMultiPfx", spawnPosition);

            if (multiPopPfx != null)
            {
                multiPopPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

                multiPopPfx.GetComponent<ParticleSystem>().Clear();
                multiPopPfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                multiPopPfx.GetComponent<ParticleSystem>().Play();
            }
        }

        if (popCol.gameObject.tag == "PopplerFire")
        {
            // Boost popplers skip the points popup but are still despawned with their sound and
            // effects.
            if (!popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost)
            {
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
            }

            PoolMaster.Despawn(popCol.gameObject);

            Management.instance.GetSoundManager().PlayPop();
            Vector3 popPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject popPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", popPosition);
            if (popPfx != null)
            {
                popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                popPfx.GetComponent<ParticleSystem>().Clear();
                popPfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                popPfx.GetComponent<ParticleSystem>().Play();
            }

            // Picks a random effect from the FirePfx pool. Unlike the other effects it is only
            // parented, not cleared or restarted.
            GameObject firePfx = PoolMaster.SpawnRandomReference("FirePfx", popPosition, Quaternion.identity);
            if (firePfx != null)
            {
                firePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
            }

            // isPopping is set after every fire, push, pull and zap pop, but not for plain,
            // multiplier or bomb popplers.
            Management.instance.GetPlayerManager().isPopping = true;
        }

        if (popCol.gameObject.tag == "PopplerPush")
        {
            if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost)
            {
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
            }
            // The push effect is parented but not cleared or restarted, unlike the pull effect
            // below.
            Vector3 popPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject popPushPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPushPfx", popPosition);
            if (popPushPfx != null)
            {
                popPushPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
            }
            PoolMaster.Despawn(popCol.gameObject);

            Management.instance.GetPlayerManager().isPopping = true;
        }

        if (popCol.gameObject.tag == "PopplerPull")
        {
            if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost)
            {
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
            }
            Vector3 popPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);

            GameObject popPullPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPullPfx", popPosition);

            if (popPullPfx != null)
            {
                popPullPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);

                popPullPfx.GetComponent<ParticleSystem>().Clear();
                popPullPfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                popPullPfx.GetComponent<ParticleSystem>().Play();
            }
            PoolMaster.Despawn(popCol.gameObject);

            Management.instance.GetPlayerManager().isPopping = true;
        }

        // Bombs are not despawned here. This only starts their own timer, so the explosion itself
        // is left to PopplerBombBehavior.
        if (popCol.gameObject.tag == "PopplerBomb")
        {
            popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
        }
    }

    /// <summary>
    /// Called every physics step while something overlaps the trigger, so each case must do its
    /// work once. Fences rely on isOnFire, and ice blocks and zap popplers are deactivated or
    /// despawned on the first call, which ends further callbacks for them.
    /// </summary>
    void OnTriggerStay2D(Collider2D popCol)
    {
        if (popCol.gameObject.tag == "Fence")
        {
            // GetComponentInChildren also searches the object itself, so the FenceBehavior may sit
            // on the tagged object or on one of its descendants.
            FenceBehavior fence = popCol.gameObject.GetComponentInChildren<FenceBehavior>();
            if (!fence.isOnFire)
            {
                fence.fire.GetComponent<ParticleSystem>().Play();
                fence.isOnFire = true;
                fence.isCountDownBegun = true; // start fence countdown after starting fire.
            }
        }

        // Unlike the timed sweep, there are no Image or activeSelf checks here. The block is
        // deactivated at once, so it cannot be handled again on a later step.
        if (popCol.gameObject.tag == "IceBlock")
        {
            popCol.gameObject.SetActive(false);
            Management.instance.GetPlayerManager().numIcePops++;
            Vector3 icePopPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
            int numberOfPopplers = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings;
            string popplerType = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().popplingTypeString;
            Management.instance.GetLevelManager().StartCoroutine(Management.instance.GetLevelManager().InstantiateIcePopplers(numberOfPopplers, popCol.gameObject.GetComponent<RectTransform>().localPosition, popplerType));
            Management.instance.GetSoundManager().PlayIceMelt();
            GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePopPosition);
            if (icePfx != null)
            {
                icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                icePfx.transform.localPosition = icePopPosition;

                icePfx.GetComponent<ParticleSystem>().Clear();
                icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                icePfx.GetComponent<ParticleSystem>().Play();
            }
        }

        if (popCol.gameObject.tag == "IceBlockEmpty")
        {
            popCol.gameObject.SetActive(false);
            Management.instance.GetPlayerManager().numIcePops++;
            Management.instance.GetSoundManager().PlayIceMelt();
            Vector3 icePopPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
            GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePopPosition);
            if (icePfx != null)
            {
                icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                icePfx.transform.localPosition = icePopPosition;

                icePfx.GetComponent<ParticleSystem>().Clear();
                icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                icePfx.GetComponent<ParticleSystem>().Play();
            }
        }

        // Zap popplers are handled on stay rather than on enter. Their velocity is passed to the
        // zap effect before the poppler is despawned, because the effect takes its motion from it.
        if (popCol.gameObject.tag == "PopplerZap")
        {
            if (!popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost)
            {
                Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap", false);
            }

            Management.instance.GetSoundManager().PlayPop();
            Vector3 popPosition = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
            GameObject popZapPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopZapPfx", popPosition);
            if (popZapPfx != null)
            {
                popZapPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                popZapPfx.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx(popCol.gameObject.GetComponent<Rigidbody2D>().velocity);

                popZapPfx.GetComponent<ParticleSystem>().Clear();
                popZapPfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
                popZapPfx.GetComponent<ParticleSystem>().Play();
            }
            PoolMaster.Despawn(popCol.gameObject);

            Management.instance.GetPlayerManager().isPopping = true;
        }
    }

    /// <summary>
    /// Disabling the wave by any means, including deactivating a parent, returns it to the pool. It
    /// also stops both coroutines, so a re-enable begins a fresh wave through OnEnable.
    /// </summary>
    void OnDisable()
    {
        PoolMaster.Despawn(gameObject);
    }

}
