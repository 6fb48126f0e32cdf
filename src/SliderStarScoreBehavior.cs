/*
 * Destroys its object whenever the component is disabled.
 */
using UnityEngine;

public class SliderStarScoreBehavior : MonoBehaviour {
	
	void OnDisable()
	{
		Destroy(gameObject);
	}
}
