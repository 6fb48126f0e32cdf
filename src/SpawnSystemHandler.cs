/*
 * At Start, adds each direct child of this object to the spawns list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnSystemHandler : MonoBehaviour
{
	public List<GameObject> spawns = new List<GameObject>();
	
	void Start()
	{
		foreach (Transform spawn in transform)
		{
			spawns.Add(spawn.gameObject);
		}
	}
}
