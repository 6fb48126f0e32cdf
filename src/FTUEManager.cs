/*
 * Unity component that only stores prefab collections and a shared element list; Start and Update
 * are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class FTUEManager : MonoBehaviour
{	
	public List<GameObject> FTUEPrefabs = new List<GameObject>();
	public Dictionary<int, GameObject> FTUEPrefabForLevel = new Dictionary<int, GameObject>();
	/// <summary>
	/// Static, so every instance shares this one list.
	/// </summary>
	public static List<FTUEElement> activeFTUEs = new List<FTUEElement>();

	void Start()
	{
	}

	void Update()
	{
	
	}
}
