// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes the host registers. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		static readonly List<(string name, Action setUp)> scenes = new List<(string, Action)>();
		static int pending = -1;

		// Host API: a scene is an action that builds its objects.
		public static void RegisterScene(string name, Action setUp) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i >= 0) scenes[i] = (name, setUp); else scenes.Add((name, setUp));
		}
		public static void LoadScene(string name) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
			else pending = i;
		}
		internal static void ResetPending() { pending = -1; }
		internal static void DoPendingLoad() {
			if (pending < 0) return;
			int i = pending; pending = -1;
			foreach (var g in PlayerLoop.objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.dontDestroy && !g.isAsset) PlayerLoop.DestroyNow(g, true);
			try { scenes[i].setUp(); } catch (Exception e) { PlayerLoop.Report(e); }
		}
	}
}
