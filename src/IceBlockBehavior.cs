/*
 * Turns the block's 2D collider back on each time it is enabled; collisions trigger no action.
 */
using UnityEngine;

public class IceBlockBehavior : MonoBehaviour {

	void OnEnable(){
		collider2D.enabled = true;
	}
	
	void OnCollisionEnter2D (Collision2D popCol) {
		
		if(popCol.gameObject.tag == "Poppler" ){
		//do nothing
		}

		if(popCol.gameObject.tag == "PopplerFire" ){
		//do nothing
		}
	}
}
