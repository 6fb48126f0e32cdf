// Stand-in for the PoolMaster pooling asset: named pools of named prefabs that the host registers (AddPool).
// Spawning reuses an inactive instance or instantiates a new one, places it and activates it; an unknown
// name gives null. Despawn deactivates the instance and takes it back under the pools' own object (holder, which
// the host places as a scene object), keeping its place; safe to call twice, also from OnDisable.
using System.Collections.Generic;
using UnityEngine;

public static class PoolMaster {
	class Entry {
		public GameObject prefab;
		public int preload;
		public List<GameObject> instances = new List<GameObject> ();
	}

	static Dictionary<string, List<Entry>> pools = new Dictionary<string, List<Entry>> ();
	public static GameObject holder;

	public static void AddPool (string poolName, GameObject prefab, int preload = 0) {
		if (!pools.ContainsKey (poolName))
			pools[poolName] = new List<Entry> ();
		pools[poolName].Add (new Entry { prefab = prefab, preload = preload });
	}

	public static void Clear () {
		pools.Clear ();
	}

	public static void PreloadAll () {
		foreach (List<Entry> pool in pools.Values)
			foreach (Entry entry in pool) {
				entry.instances.RemoveAll (go => go == null);
				while (entry.instances.Count < entry.preload) {
					GameObject go = NewInstance (entry, entry.prefab.transform.position, entry.prefab.transform.rotation);
					go.SetActive (false);
				}
			}
	}

	public static GameObject SpawnReference (string poolName, string objName) {
		Entry entry = Find (poolName, objName);
		return entry == null ? null : Spawn (entry, entry.prefab.transform.position, entry.prefab.transform.rotation);
	}

	public static GameObject SpawnReference (string poolName, string objName, Vector3 position) {
		return SpawnReference (poolName, objName, position, Quaternion.identity);
	}

	public static GameObject SpawnReference (string poolName, string objName, Vector3 position, Quaternion rotation) {
		Entry entry = Find (poolName, objName);
		return entry == null ? null : Spawn (entry, position, rotation);
	}

	public static GameObject SpawnRandomReference (string poolName, Vector3 position, Quaternion rotation) {
		List<Entry> pool;
		if (!pools.TryGetValue (poolName, out pool) || pool.Count == 0)
			return null;
		return Spawn (pool[Random.Range (0, pool.Count)], position, rotation);
	}

	public static void Despawn (GameObject g) {
		if (g == null)
			return;
		if (g.activeSelf)
			g.SetActive (false);
		if (holder == null)
			holder = new GameObject ("PoolMaster");
		if (g.transform.parent != holder.transform)
			g.transform.SetParent (holder.transform, true);
	}

	static Entry Find (string poolName, string objName) {
		List<Entry> pool;
		if (pools.TryGetValue (poolName, out pool))
			foreach (Entry entry in pool)
				if (entry.prefab.name == objName)
					return entry;
		Debug.Log ("PoolMaster: no " + objName + " in pool " + poolName);
		return null;
	}

	static GameObject Spawn (Entry entry, Vector3 position, Quaternion rotation) {
		entry.instances.RemoveAll (go => go == null);
		foreach (GameObject go in entry.instances) {
			if (!go.activeSelf) {
				go.transform.SetParent (null, false);
				go.transform.localScale = entry.prefab.transform.localScale;
				go.transform.position = position;
				go.transform.rotation = rotation;
				go.SetActive (true);
				return go;
			}
		}
		return NewInstance (entry, position, rotation);
	}

	static GameObject NewInstance (Entry entry, Vector3 position, Quaternion rotation) {
		GameObject go = (GameObject)Object.Instantiate (entry.prefab, position, rotation);
		go.name = entry.prefab.name;
		entry.instances.Add (go);
		return go;
	}
}
