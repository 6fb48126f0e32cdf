/*
 * After the press animation, buys one of two heart packs through the store manager. It uses the
 * map-store purchase methods when isMapStore is set and the in-game ones otherwise.
 */
using UnityEngine;

public class PurchaseButtonAnimationEvents : MonoBehaviour {

	public bool isMapStore;
	public bool isHeartPack0;
	public bool isHeartPack1;
	public bool isCandyPack0;
	public bool isCandyPack1;
	public bool isCandyPack2;
	public bool isCandyPack3;
	public bool isCandyPack4;
	public bool isCandyPack5;

	Animator thisAnimator;

	// Use this for initialization
	void Start () {
		thisAnimator = this.gameObject.GetComponent<Animator> ();	
	}

	void OnEnable() {
	
	}	

	public void StartofAnimation() {
		
	}

	public void PlayAnimation(){
		this.thisAnimator.SetTrigger ("Press");

	}

	public void EndOfAnimation() {
		thisAnimator.SetTrigger ("End");
		// Heart pack 0 wins if both heart flags are set; with neither set, the end event buys
		// nothing.
		if (isHeartPack0) {
			if (isMapStore) {
				Management.instance.GetStoreManager().PurchaseHeartPack0 ();
			} else {
				Management.instance.GetStoreManager().GamePurchaseHeartPack0 ();
			}
		} else if (isHeartPack1) {
			if (isMapStore) {
				Management.instance.GetStoreManager().PurchaseHeartPack1 ();
			}else {
				Management.instance.GetStoreManager().GamePurchaseHeartPack1 ();
			}
		}
	}
}
