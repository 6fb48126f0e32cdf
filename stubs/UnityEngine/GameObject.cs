// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, dontDestroy, dying;
		internal bool active = true;
		public Transform transform { get; internal set; }
		/// <summary>
		/// Any string is taken as a tag here; Unity rejects a tag that is not defined in its tag
		/// list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			PlayerLoop.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy {
			get {
				for (var t = transform; t != null; t = t.parent) { var g = t.gameObject; if (!g.active || g.isAsset || g.dying || g.destroyed) return false; }
				return true;
			}
		}
		// Active ignoring whether the object is an asset (what GetComponentInChildren looks at).
		internal bool activeLocally { get { for (var t = transform; t != null; t = t.parent) if (!t.gameObject.active) return false; return true; } }
		public void SetActive(bool value) {
			// A destroyed object quietly ignores this here, unlike Unity, which throws a
			// MissingReferenceException.
			if (active == value || destroyed) return;
			active = value;
			PlayerLoop.Sync(this);
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); PlayerLoop.components.Add(c); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform)) return MakeRect();
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b) PlayerLoop.Sync(b);
			return c;
		}
		// The plain Transform becomes a RectTransform, taking over its place, children and local values.
		internal RectTransform MakeRect() {
			if (transform is RectTransform rt) return rt;
			var old = transform; rt = new RectTransform();
			rt.go = this; components[0] = rt;
			PlayerLoop.components[PlayerLoop.components.IndexOf(old)] = rt;
			rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls;
			rt.parentT = old.parentT;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			rt.children.AddRange(old.children);
			foreach (var ch in rt.children) ch.parentT = rt;
			old.children.Clear(); old.parentT = null; old.destroyed = true;
			transform = rt;
			return rt;
		}

		/// <summary>
		/// Asking for a RectTransform that is not there turns the Transform into one here, unlike
		/// Unity, which returns null.
		/// </summary>
		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return MaybeRect<T>(); }
		T MaybeRect<T>() => typeof(T) == typeof(RectTransform) && !destroyed ? (T)(object)MakeRect() : default;
		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return type == typeof(RectTransform) && !destroyed ? MakeRect() : null;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) {
			if (!includeInactive && !activeLocally) return default;
			foreach (var c in components) if (c is T t) return t;
			foreach (var ch in transform.children) { var r = ch.gameObject.GetComponentInChildren<T>(includeInactive); if (r != null) return r; }
			return default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); Collect(r, includeInactive); return r.ToArray(); }
		void Collect<T>(List<T> r, bool includeInactive) {
			if (!includeInactive && !activeLocally) return;
			foreach (var c in components) if (c is T t) r.Add(t);
			foreach (var ch in transform.children) ch.gameObject.Collect(r, includeInactive);
		}

		/// <summary>
		/// Only whole names match here; Unity also reads a name containing '/' as a path down the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (var g in PlayerLoop.objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public Rigidbody2D rigidbody2D => go.GetComponent<Rigidbody2D>();
		public Collider2D collider2D => go.GetComponent<Collider2D>();
		// The engine's own per-frame work (particles, audio), after LateUpdate.
		internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get => isEnabled;
			set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour b) PlayerLoop.Sync(b); }
		}
		public bool isActiveAndEnabled => isEnabled && !destroyed && go != null && go.activeInHierarchy;
	}
}
