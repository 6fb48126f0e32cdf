/*
 * Checks on each 2D collision whether the other object is tagged Poppler.
 */
using UnityEngine;

public class BoxBehavior : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D popCol) {
		if (popCol.gameObject.tag == "Poppler") {
		}
	}
}
