/*
 * Turns a pooled glass-shard UI object into a short-lived hazard that pops any popper it touches.
 * Each time the shard is enabled, it picks a random sprite and schedules its own return to the
 * pool. Meanwhile, the trigger handler branches on the other object's tag. Depending on the tag,
 * it updates the player manager's counters and flags, asks the score manager for floating points
 * or a multiplier, plays the pop sound and spawns pooled particle effects under the level's effect
 * holder.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class GlassShardCollisionDetect : MonoBehaviour {
  /// <summary>
  /// Seconds between enabling and despawning. This is read once per enable, when the coroutine
  /// starts waiting.
  /// </summary>
  public float shardLifeTime = 1f;
  /// <summary>
  /// Needs at least four assigned entries, because OnEnable indexes 0 to 3 directly.
  /// </summary>
  public Sprite[] glassImgs =new  Sprite[4];
  /// <summary>
  /// Runs on every enable, not only the first, so a shard reused from the pool gets a fresh sprite
  /// and a fresh despawn timer.
  /// </summary>
  void OnEnable () {
    // The integer overload excludes the upper bound, so this yields 0, 1, 2 or 3.
    var imgIndex = UnityEngine.Random.Range(0, 4);
    GetComponent<Image>().sprite = glassImgs[imgIndex];
    StartCoroutine(DelayDespawn());
  }

  IEnumerator DelayDespawn () {
    yield return new WaitForSeconds(shardLifeTime);
    PoolMaster.Despawn(gameObject);
  }

  /// <summary>
  /// Each tag is tested in a separate if, but an object has one tag, so at most one branch runs per
  /// contact.
  /// </summary>
  void OnTriggerEnter2D (Collider2D popCol)
  {
    if (popCol.gameObject.tag == "Poppler") {
      PoolMaster.Despawn(popCol.gameObject);
      // The remaining count goes down and the popped count goes up by one for each Poppler-tagged
      // hit, whatever its size.
      Management.instance.GetPlayerManager().numPopLeft--;
      Management.instance.GetPlayerManager().numPops++;
      Management.instance.GetSoundManager().PlayPop();
      // Copies the popper's local x and y and zeroes z. The popper itself is returned to the pool,
      // so only this value carries its position into the effect.
      Vector3 popPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0f);
      PopplerScript pop = popCol.gameObject.GetComponent<PopplerScript>();
      // The returned string is used both as the score material and as the particle prefab name
      // within the size-specific pool group.
      string popMat = Management.instance.GetPopManager().ReturnCorrectPop(pop);
      if (pop.Size == PopplerManager.PopplerSize.Regular) {//regular pops
        Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().regPopPoint, popMat, false);
        GameObject pfx = PoolMaster.SpawnReference("PopPfxRegular", popMat, popPos, Quaternion.identity);
        if (pfx != null) {
          // Passing false keeps the transform's local values instead of its world placement, so
          // the copied local coordinates end up relative to the holder.
          pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
          // A pooled particle system may still hold particles from its last use. Clear, then a
          // zero-time Simulate with restart, then Play, starts it from its initial state.
          pfx.GetComponent<ParticleSystem>().Clear();
          pfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
          pfx.GetComponent<ParticleSystem>().Play();
        }
      } else if (pop.Size == PopplerManager.PopplerSize.Mini) {//mini pops
        Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().miniPopPoint, popMat, false);
        GameObject pfx = PoolMaster.SpawnReference("PopPfxMini", popMat, popPos, Quaternion.identity);
        if (pfx != null) {
          pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
          pfx.GetComponent<ParticleSystem>().Clear();
          pfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
          pfx.GetComponent<ParticleSystem>().Play();
        }
      } else {//multi pops
        PoolMaster.Despawn(popCol.gameObject);
        Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
        Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
      }
      // Set for every Poppler-tagged hit, including the multiplier case.
      Management.instance.GetPlayerManager().isPopping = true;
    }
    // A popper with this tag only raises the multiplier. It plays no sound, does not touch the
    // counters and does not set isPopping.
    if (popCol.gameObject.tag == "PopplerMulti") {
      PoolMaster.Despawn(popCol.gameObject);
      Management.instance.GetPlayerManager().IncrementPlayerMultiplyer();
      Management.instance.GetScorePfxManager().SpawnPopMultiplier(popCol.gameObject);
      Vector3 popPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0f);
      GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopMultiPfx", popPos);
      if (pfx != null) {
        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
        pfx.GetComponent<ParticleSystem>().Clear();
        pfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
        pfx.GetComponent<ParticleSystem>().Play();
      }
    }
    // Fire poppers get two effects: an explosion that is restarted like the others, and a randomly
    // chosen fire effect that is only parented.
    if (popCol.gameObject.tag == "PopplerFire") {
      Management.instance.GetSoundManager().PlayPop();
      Vector3 popPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0f);
      GameObject popPfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPfxExplode", popPos);
      if (popPfx != null) {
        popPfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
        popPfx.GetComponent<ParticleSystem>().Clear();
        popPfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
        popPfx.GetComponent<ParticleSystem>().Play();
      }
      GameObject pfx = PoolMaster.SpawnRandomReference("FirePfx", popPos, Quaternion.identity);
      if (pfx != null) {
        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
      }
      // Boosted fire poppers still pop and show effects but award no points. The zap, push and
      // pull branches follow the same rule.
      bool isBoost = popCol.gameObject.GetComponent<PopplerFireBehavior>().isBoost;
      if (!isBoost) {
        Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().firePopPoint, "Fire", false);
      }
      PoolMaster.Despawn(popCol.gameObject);
      Management.instance.GetPlayerManager().isPopping = true;
    }
    if (popCol.gameObject.tag == "PopplerZap") {
      Management.instance.GetSoundManager().PlayPop();
      if (!popCol.gameObject.GetComponent<PopplerZapBehavior>().isBoost) {
        Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().zapPopPoint, "Zap", false);
      }
      Vector3 popPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0f);
      GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopZapPfx", popPos);
      if (pfx != null) {
        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
        // The velocity is read from the popper's Rigidbody2D before the popper is despawned below,
        // so the effect can move in the popper's direction.
        pfx.GetComponent<DeleteZapBallPfx>().ApplyVelocityToZapPfx(popCol.gameObject.GetComponent<Rigidbody2D>().velocity);
        pfx.GetComponent<ParticleSystem>().Clear();
        pfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
        pfx.GetComponent<ParticleSystem>().Play();
      }
      PoolMaster.Despawn(popCol.gameObject);
      Management.instance.GetPlayerManager().isPopping = true;
    }
    // Push and pull pops differ from fire and zap in that they play no pop sound.
    if (popCol.gameObject.tag == "PopplerPush") {
      if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost) {
        Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pushPopPoint, "Push", false);
      }
      Vector3 popPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0f);
      GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPushPfx", popPos);
      if (pfx != null) {
        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
        pfx.GetComponent<ParticleSystem>().Clear();
        pfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
        pfx.GetComponent<ParticleSystem>().Play();
      }
      PoolMaster.Despawn(popCol.gameObject);
      Management.instance.GetPlayerManager().isPopping = true;
    }
    if (popCol.gameObject.tag == "PopplerPull") {
      if (!popCol.gameObject.GetComponent<PopplerPushPullBehavior>().isBoost) {
        Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().pullPopPoint, "Pull", false);
      }
      Vector3 popPos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0f);
      GameObject pfx = PoolMaster.SpawnReference("SpecialPopPfx", "PopPullPfx", popPos);
      if (pfx != null) {
        pfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
        pfx.GetComponent<ParticleSystem>().Clear();
        pfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
        pfx.GetComponent<ParticleSystem>().Play();
      }
      PoolMaster.Despawn(popCol.gameObject);
      Management.instance.GetPlayerManager().isPopping = true;
    }
    // A bomb is not despawned or scored here. Contact only starts its own explode timer, and what
    // happens next is left to the bomb's behaviour.
    if (popCol.gameObject.tag == "PopplerBomb") {
      popCol.gameObject.GetComponent<PopplerBombBehavior>().StartExplodeTimer();
    }
  }

}
