// Stand-in for the Unity engine (UnityEngine): the player loop the host drives, message dispatch, Time, Input. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	// Host API: runs frames of the engine.
	public static class PlayerLoop {
		public static float frameTime = 1f / 60f;
		// Every exception thrown by a script message or coroutine (also logged with Debug.LogError).
		public static readonly List<Exception> exceptions = new List<Exception>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();

		public static void Step() {
			Time.BeginFrame();
			Input.BeginFrame();
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done);
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && !b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
			// FixedUpdate and the physics step run exactly once per Step, using deltaTime, unlike
			// Unity, which runs them at Time.fixedDeltaTime intervals, zero or more times per
			// frame.
			if (Time.timeScale > 0f) { Each("FixedUpdate"); Physics2D.Step(Time.deltaTime); }
			Each("Update");
			RunCoroutines(false, false);
			RunCoroutines(false, true);
			Each("LateUpdate");
			foreach (var c in components.ToArray()) if (!c.destroyed && c.go.activeInHierarchy) c.EngineUpdate();
			RunCoroutines(true, false);
			var due = destroyQueue.FindAll(d => d.due <= Time.time + 1e-5f);
			destroyQueue.RemoveAll(d => d.due <= Time.time + 1e-5f);
			foreach (var d in due) DestroyNow(d.obj, true);
			SceneManager.DoPendingLoad();
		}
		public static void Run(float seconds) { int n = (int)Math.Ceiling(seconds / frameTime - 1e-4); for (int i = 0; i < n; i++) Step(); }
		public static bool RunUntil(Func<bool> done, float maxSeconds) {
			float end = Time.unscaledTime + maxSeconds - 1e-5f;
			while (true) { if (done()) return true; if (Time.unscaledTime >= end) return false; Step(); }
		}
		// Destroys every object without messages and resets the engine's state.
		public static void Reset() {
			foreach (var g in objects) g.destroyed = true;
			foreach (var c in components) c.destroyed = true;
			objects.Clear(); components.Clear(); coroutines.Clear(); destroyQueue.Clear(); exceptions.Clear();
			Time.Reset(); Input.Reset(); Physics2D.Reset(); SceneManager.ResetPending();
			Random.InitState(0);
			Application.quitRequested = false;
		}
		public static void Pause(bool paused) { foreach (var b in ActiveScripts()) Send(b, "OnApplicationPause", paused); }
		// As Unity quits: OnApplicationQuit, then every scene object is destroyed (OnDisable, OnDestroy).
		public static void Quit() {
			foreach (var b in ActiveScripts()) Send(b, "OnApplicationQuit");
			foreach (var g in objects.ToArray()) if (!g.isAsset && !g.destroyed && g.transform.parentT == null) DestroyNow(g, true);
		}
		// A new asset root (prefab): not in the scene, gets no messages until instantiated.
		public static GameObject NewPrefab(string name) { var g = new GameObject(name); g.isAsset = true; return g; }

		static List<MonoBehaviour> ActiveScripts() {
			var r = new List<MonoBehaviour>();
			foreach (var c in components) if (c is MonoBehaviour b && b.isActiveAndEnabled) r.Add(b);
			return r;
		}
		static void Each(string message) {
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled) Send(b, message);
		}
		static void RunCoroutines(bool endOfFrame, bool secondsPass) {
			foreach (var co in coroutines.ToArray())
				if (co.Ready(endOfFrame, secondsPass)) { co.wait = Coroutine.Wait.None; co.Advance(); }
		}

		internal static void Report(Exception e) {
			exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo FindMessage(Type type, string name) {
			if (messages.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return messages[(type, name)] = m;
		}
		internal static void Send(MonoBehaviour b, string message, object arg = null) {
			var m = FindMessage(b.GetType(), message);
			if (m == null) return;
			object r;
			try { r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
			catch (Exception e) { Report(e); return; }
			if (r is IEnumerator e2) b.StartCoroutine(e2);
		}

		// Brings a script's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Sync(MonoBehaviour b) {
			if (b.destroyed || b.go == null) return;
			var g = b.go;
			if (!b.awoken && g.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
			bool on = b.enabled && !b.destroyed && g.activeInHierarchy;
			if (on && !b.onSent) { b.onSent = true; Send(b, "OnEnable"); }
			else if (!on && b.onSent) { b.onSent = false; Send(b, "OnDisable"); }
			if (!g.activeInHierarchy) b.StopAllCoroutines();
		}
		internal static void Sync(GameObject g) {
			if (g.destroyed) return;
			foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Sync(b);
			foreach (var ch in g.transform.children.ToArray()) Sync(ch.gameObject);
		}

		internal static void DestroyNow(Object o, bool messages) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				var tree = g.GetComponentsInChildren<Transform>(true);
				if (messages) {
					g.dying = true;
					Sync(g);
					foreach (var t in tree) foreach (var c in t.gameObject.components.ToArray())
						if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
				}
				g.transform.parentT?.children.Remove(g.transform);
				g.transform.parentT = null;
				foreach (var t in tree) { t.gameObject.destroyed = true; foreach (var c in t.gameObject.components) c.destroyed = true; }
			} else if (o is Component c) {
				if (c is Transform) return;
				if (messages && c is MonoBehaviour b) {
					if (b.onSent) { b.onSent = false; Send(b, "OnDisable"); }
					b.StopAllCoroutines();
					if (b.awoken) Send(b, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			} else o.destroyed = true;
		}
	}

	public static class Time {
		static float scale = 1f;
		public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
		/// <summary>
		/// Every frame has the same length, frameTime times timeScale, unlike Unity, where
		/// deltaTime is the measured frame time.
		/// </summary>
		public static float deltaTime => PlayerLoop.frameTime * scale;
		public static float unscaledDeltaTime => PlayerLoop.frameTime;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// realtimeSinceStartup advances by frameTime each frame, unlike Unity, where it reads the
		/// real clock.
		/// </summary>
		internal static void BeginFrame() { frameCount++; time += deltaTime; unscaledTime += PlayerLoop.frameTime; realtimeSinceStartup += PlayerLoop.frameTime; }
		internal static void Reset() { scale = 1f; time = unscaledTime = realtimeSinceStartup = 0; frameCount = 0; }
	}

	/// <summary>
	/// Only Escape is defined, unlike Unity's KeyCode, which lists every key.
	/// </summary>
	public enum KeyCode { Escape = 27 }

	public static class Input {
		static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		// Host API: the key is down (GetKeyDown) during the next frame only.
		public static void PressKey(KeyCode key) => pending.Add(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		internal static void BeginFrame() { down = pending; pending = new HashSet<KeyCode>(); }
		internal static void Reset() { pending.Clear(); down.Clear(); }
	}
}
