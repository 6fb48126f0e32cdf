/*
 * Exposes a boost button, slider, cost text and slider number for the Unity inspector to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostSliderTextBehavior : MonoBehaviour {

	public Button boostButton;
	public Slider boostSlider;
	public Text boostCostText;
	
	public float boostSliderNumber;

	public void UpdateBoostCostText() {
		
	}
}
