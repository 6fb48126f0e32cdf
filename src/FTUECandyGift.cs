using UnityEngine;
using UnityEngine.UI;

public class FTUECandyGift : MonoBehaviour {

	public Text playerCandy;
}
