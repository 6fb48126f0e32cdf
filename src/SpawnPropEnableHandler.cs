using UnityEngine;

public class SpawnPropEnableHandler : MonoBehaviour
{
	
	public SpawnPropEnableHandler()
	{
		
	}
}
