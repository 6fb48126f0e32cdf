/*
 * Turns a block into a timed hazard that pops poppler objects it touches. When isCountDownBegun is
 * set, the next Update starts the countdown coroutine, shows the lightning object and clears the
 * flag. While isCharged is true, Update copies it onto the player manager every frame. After
 * chargeLength seconds, the countdown clears both flags, stops the block's particles and hides the
 * lightning. Collisions during the charge despawn the other object by its tag, award points, spawn
 * pooled effects under the level's effect holder and, in most branches, mark the player as
 * popping.
 */
using UnityEngine;

public class MetalBlockBehavior : MonoBehaviour
{
    /// <summary>
    /// While true, collisions pop things and the player is kept charged; this class only ever sets
    /// it to false, at the end of the countdown.
    /// </summary>
    public bool isCharged;
    /// <summary>
    /// One-shot trigger: Update consumes it the frame it is seen, so setting it again during a
    /// countdown starts a second coroutine alongside the first.
    /// </summary>
    public bool isCountDownBegun;
    /// <summary>
    /// Seconds the charge lasts; WaitForSeconds measures it in scaled time, so it follows
    /// Time.timeScale.
    /// </summary>
    public float chargeLength = 6f;
    public GameObject lightning;

    void OnEnable()
    {
    }

    // a block taken off mid-charge ends its charge, as its countdown would
    void OnDisable()
    {
        if (isCharged)
        {
            Management.instance.GetPlayerManager().isCharged = false;
        }
    }

    void Update()
    {
        // The flag is cleared in the same frame as StartCoroutine, otherwise a new countdown would
        // start every frame.
        if (isCountDownBegun)
        {
            StartCoroutine(ChargeCountDown());
            lightning.SetActive(true);
            // The lightning is activated first because GetComponentInChildren skips inactive
            // objects by default.
            lightning.transform.GetComponentInChildren<LightningBehavior>().isBlock = true;
            isCountDownBegun = false;
        }
        // The player flag is rewritten every frame, not once, so it is restored for as long as
        // this block stays charged.
        if (isCharged)
        {
            Management.instance.GetPlayerManager().isCharged = true;
        }
    }

    System.Collections.IEnumerator ChargeCountDown()
    {
        // The sound and the propPoint popup fire at the start of each countdown, before the wait.
        Management.instance.GetSoundManager().PlayZapArea();
        Management.instance.GetScorePfxManager().SpawnPopPoints(gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
        yield return new WaitForSeconds(chargeLength);
        // Block and player flags are cleared together, so the player's charge ends with the
        // block's.
        isCharged = false;
        Management.instance.GetPlayerManager().isCharged = false;
        // The first ParticleSystem found on the block or its children is stopped, which ends
        // emission.
        ParticleSystem chargePfx = gameObject.GetComponentInChildren<ParticleSystem>();
        chargePfx.Stop();
        lightning.SetActive(false);
    }

    /// <summary>
    /// Nothing happens unless charged; only one tag can match a hit, so at most one branch runs.
    /// </summary>
    void OnCollisionEnter2D(Collision2D popCol)
    {
        if (isCharged)
        {
            if (popCol.gameObject.tag == "Poppler")
            {
                PoolMaster.Despawn(popCol.gameObject);
                // Each Poppler-tagged hit moves one from the remaining count to the popped count,
                // whatever its size.
                Management.instance.GetPlayerManager().numPopLeft -= 1;
                Management.instance.GetPlayerManager().numPops += 1;
                Management.instance.GetSoundManager().PlayPop();
                // z is forced to 0; with SetParent(..., false) below, the effect lands at this
                // position relative to popPfxHolder.
                Vector3 pos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0.0f);
                PopplerScript p = popCol.gameObject.GetComponent<PopplerScript>();
                // The returned string serves both as the points label and as the pool entry name
                // for the effect.
                string popColor = Management.instance.GetPopManager().ReturnCorrectPop(p);
                // Regular and Mini differ only in the points field and the effect pool group.
                if (p.Size == PopplerManager.PopplerSize.Regular)
                {
                    Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().regPopPoint, popColor, false);
                    GameObject pfx = PoolMaster.SpawnReference("PopPfxRegular", popColor, pos, Quaternion.identity);
                    if (pfx != null)
                    {
                        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                        pfx.GetComponent<ParticleSystem>().Clear();
                        // Clear plus Simulate(0) with restart rewinds a reused pooled system so it
                        // plays from its start.
                        pfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
                        pfx.GetComponent<ParticleSystem>().Play();
                    }
                }
                else if (p.Size == PopplerManager.PopplerSize.Mini)
                {
                    Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().miniPopPoint, popColor, false);
                    GameObject pfx = PoolMaster.SpawnReference("PopPfxMini", popColor, pos, Quaternion.identity);
                    if (pfx != null)
                    {
                        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                        pfx.GetComponent<ParticleSystem>().Clear();
                        pfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
                        pfx.GetComponent<ParticleSystem>().Play();
                    }
                }
                else
                {
                    // Any other size acts like a multiplier pop: the multiplier rises and a
                    // multiplier popup shows, with no points.
                    PoolMaster.Despawn(popCol.gameObject);
                    Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
                    Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
                }
                Management.instance.GetPlayerManager().isPopping = true;
            }

            if (popCol.gameObject.tag == "PopplerMulti")
            {
                PoolMaster.Despawn(popCol.gameObject);
                Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
                Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
                Vector3 pos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0.0f);
                // The effect comes from the SpecialPopPfx group by a fixed name instead of a
                // color.
                GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopMultiPfx", pos);
                if (pfx != null)
                {
                    pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                    pfx.GetComponent<ParticleSystem>().Clear();
                    pfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
                    pfx.GetComponent<ParticleSystem>().Play();
                }
            }

            if (popCol.gameObject.tag == "PopplerFire")
            {
                // A boosted fire poppler gives no points but still plays the sound and effects.
                if (!popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost)
                {
                    Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
                }
                PoolMaster.Despawn(popCol.gameObject);
                Management.instance.GetSoundManager().PlayPop();
                Vector3 pos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0.0f);
                GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", pos);
                if (pfx != null)
                {
                    pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                    pfx.GetComponent<ParticleSystem>().Clear();
                    pfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
                    pfx.GetComponent<ParticleSystem>().Play();
                }
                // The fire effect is drawn at random from its pool and only parented, not rewound.
                GameObject firePfx = PoolMaster.SpawnRandomReference("FirePfx", pos, Quaternion.identity);
                if (firePfx != null)
                {
                    firePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                }
                Management.instance.GetPlayerManager().isPopping = true;
            }
            if (popCol.gameObject.tag == "PopplerPush")
            {
                // A boosted push poppler scores nothing; the effect still spawns.
                if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost)
                {
                    Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
                }
                Vector3 pos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0.0f);
                GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPushPfx", pos);
                if (pfx != null)
                {
                    pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                }
                PoolMaster.Despawn(popCol.gameObject);
                Management.instance.GetPlayerManager().isPopping = true;
            }
            if (popCol.gameObject.tag == "PopplerPull")
            {
                // The pull branch reads the same push/pull component as the push branch.
                if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost)
                {
                    Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
                }
                Vector3 pos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0.0f);
                GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPullPfx", pos);
                if (pfx != null)
                {
                    pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
                    pfx.GetComponent<ParticleSystem>().Clear();
                    pfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
                    pfx.GetComponent<ParticleSystem>().Play();
                }
                PoolMaster.Despawn(popCol.gameObject);
                Management.instance.GetPlayerManager().isPopping = true;
            }
        }
    }

}
