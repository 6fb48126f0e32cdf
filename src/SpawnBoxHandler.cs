using UnityEngine;

public class SpawnBoxHandler : MonoBehaviour
{

	//variables for creating spawn points to hold special props on the board at the start of a level
	public bool isAnything;
	public bool isReg;
	public bool isFire;
	public bool isZap;
	public bool isPush;
	public bool isPull;
	public bool isMulti;
	public bool isMini;

	public void DeactivateSpawner()
	{
		gameObject.SetActive(false);
	}
	
	public void ActivateSpawner()
	{
		gameObject.SetActive(true);
	}
}
