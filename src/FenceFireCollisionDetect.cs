/*
 * Turns a burning fence's trigger into a fire source. The trigger is enabled only while the linked
 * fence burns, and it stays pinned to its parent's origin. While it overlaps another fence that is
 * not burning, it sets that fence alight after one second. While it overlaps an ice block, it
 * melts the block, counts and scores the pop, plays a sound and spawns a pooled melt effect. Full
 * ice blocks also have the level manager release their popplers.
 */
using UnityEngine;
using System.Collections;

public class FenceFireCollisionDetect : MonoBehaviour {

	public FenceBehavior fence;
	
	/// <summary>
	/// Each frame the collider's enabled state follows fence.isOnFire, and its local position is
	/// reset to zero in both cases.
	/// </summary>
	void Update()
	{
		if(fence.isOnFire)
		{
			gameObject.collider2D.enabled = true;
			gameObject.transform.localPosition = Vector3.zero;
		}
		else {
			gameObject.collider2D.enabled = false;
			gameObject.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Runs on every physics step while something overlaps the trigger, so each branch checks
	/// activeSelf before acting.
	/// </summary>
	void OnTriggerStay2D(Collider2D popCol)
	{
		if(popCol.gameObject.tag == "Fence")
		{
			if(fence.isOnFire && popCol.gameObject.activeSelf)
			{
				if(transform.parent.gameObject.activeSelf)
				{
					FenceBehavior fenceB = popCol.GetComponent<FenceBehavior>();
					
					// Disabling the collider right after starting the coroutine ends this overlap,
					// but Update turns it back on the next frame while the fence burns.
					// DelayFireSpread therefore checks the neighbour again before setting it
					// alight.
					if(fence.isOnFire && !fenceB.isOnFire)
					{
						StartCoroutine(DelayFireSpread(popCol));
						gameObject.collider2D.enabled = false;
					}
				}
			}
		}
		
		// Deactivating the block stops further triggers from it, so each block is counted and
		// scored once.
		if(popCol.gameObject.tag == "IceBlock")
		{
			if(fence.isOnFire && popCol.gameObject.activeSelf)
			{
				popCol.gameObject.SetActive(false);
				Management.instance.GetPlayerManager().numIcePops++;
				
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
				Vector3 icePos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
				int nPop = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings;
				string typePop = popCol.gameObject.GetComponent<IceBlockSpawnsBehavior>().popplingTypeString;
				// The coroutine runs on the level manager, so it keeps going even if this fence is
				// later deactivated.
				Management.instance.GetLevelManager().StartCoroutine(Management.instance.GetLevelManager().InstantiateIcePopplers(nPop,popCol.gameObject.GetComponent<RectTransform>().localPosition, typePop));
				
				Management.instance.GetSoundManager().PlayIceMelt();
		
				// The pool can return null, and then no effect is shown.
				GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePos);
				if(icePfx != null)
				{
					icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
		
					icePfx.transform.localPosition = icePos;
					// Clearing and rewinding the pooled particle system restarts it from an empty
					// state before Play.
					icePfx.GetComponent<ParticleSystem>().Clear();
					icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
					icePfx.GetComponent<ParticleSystem>().Play();
				
				}
				
			}
		}
		
		// Same melt, score and effect as a full block, but no popplers are spawned.
		if(popCol.gameObject.tag == "IceBlockEmpty")
		{
			if(fence.isOnFire && popCol.gameObject.activeSelf)
			{
				popCol.gameObject.SetActive(false);
				Management.instance.GetPlayerManager().numIcePops++;
				
				Management.instance.GetSoundManager().PlayIceMelt();
				Vector3 icePos = new Vector3(popCol.transform.localPosition.x, popCol.transform.localPosition.y, 0);
				Management.instance.GetScorePfxManager().SpawnPopPoints(popCol.gameObject, Management.instance.GetLevelManager().propPoint, "Prop", false);
		
				GameObject icePfx = PoolMaster.SpawnReference("PropPfx", "IcePfx", icePos);
				if(icePfx != null)
				{
					icePfx.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
		
					icePfx.transform.localPosition = icePos;
					icePfx.GetComponent<ParticleSystem>().Clear();
					icePfx.GetComponent<ParticleSystem>().Simulate(0f, false, true);
					icePfx.GetComponent<ParticleSystem>().Play();
				
				}
				
			}
		}
		
		
	}
	
	/// <summary>
	/// After one second it fetches the neighbour's FenceBehavior again and sets it alight only if
	/// it still isn't burning. It also flags the fire countdown as started.
	/// </summary>
	IEnumerator DelayFireSpread(Collider2D popCol)
	{
		yield return new WaitForSeconds(1f);
		FenceBehavior fenceB = popCol.GetComponent<FenceBehavior>();
		if(!fenceB.isOnFire)
		{
			fenceB.fire.GetComponent<ParticleSystem>().Play();
			fenceB.isOnFire = true;
			fenceB.isCountDownBegun = true;
		}
	}
}
