/*
 * Places a pooled star-score effect under the game's score effect holder, at the
 * StarScorePfxPosition object's local position, and records it in the game state's finalStarPfx
 * list. The star object destroys itself when disabled.
 */
using UnityEngine;

public class StarBehavior : MonoBehaviour {
	public GameObject pfxHolder;
	public GameObject starScorePfxPosition;
	public GameObject starScorePfx;
	
	void Start()
	{
		pfxHolder = Management.instance.GetScorePfxManager().pfxHolderGame;
		starScorePfxPosition = GameObject.Find("StarScorePfxPosition");
	}
	
	public void SpawnStarScorePfx()
	{
		GameObject starPfx = PoolMaster.SpawnReference("PopPfxUI", "StarScorePfx", Vector3.zero);
		// A null spawn result skips parenting and registration.
		if(starPfx != null)
		{
			starPfx.transform.SetParent(pfxHolder.transform, false);

			starPfx.transform.localPosition = starScorePfxPosition.transform.localPosition;
			
			Management.instance.GetGameStateManager().finalStarPfx.Add(starPfx.transform);	
		}
	}
	
	public void AddOneStar()
	{
		Management.instance.GetPlayerManager().AddFakeStarScoreToTotalUI();
	}
	
	public void DestroyStar()
	{
		Destroy(gameObject);
	}
	
	void OnDisable()
	{
		Destroy(gameObject);
	}
}
