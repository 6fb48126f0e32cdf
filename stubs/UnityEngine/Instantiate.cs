// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, copying an object tree with its components. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)memberwiseClone.Invoke(original, null);
				copy.id = Object.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CopyTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			if (position.HasValue) { root.transform.lp = position.Value; root.transform.lr = rotation.Value; }
			root.isAsset = false;
			PlayerLoop.Sync(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, Object> map, List<(Component, Component)> pairs) {
			var g = new GameObject(src.name);
			if (parent == null) g.isAsset = true; // hidden until the whole copy is built
			g.tag = src.tag; g.layer = src.layer; g.active = src.active;
			if (src.transform is RectTransform srt) { var rt = g.MakeRect(); rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot; }
			Transform t = g.transform, st = src.transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			map[src] = g; map[st] = t;
			foreach (var c in src.components.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n); map[c] = n; pairs.Add((c, n));
			}
			foreach (var ch in st.children.ToArray()) CopyTree(ch.gameObject, t, map, pairs);
			return g;
		}

		static FieldInfo[] FieldsOf(Type type) {
			if (fieldCache.TryGetValue(type, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				// Every field not marked NonSerialized is copied, private ones too; Unity copies
				// only public fields and those marked SerializeField, so other private fields keep
				// their initial values in the clone.
				foreach (var f in t.GetFields(Fields)) if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)) l.Add(f);
			}
			return fieldCache[type] = l.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<object, Object> map, int depth = 0) {
			foreach (var f in FieldsOf(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, Object> map, int depth) {
			if (v == null) return null;
			if (v is Object u) return map.TryGetValue(u, out var m) ? m : u;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a) {
				var na = (Array)a.Clone();
				var et = t.GetElementType();
				if (a.Rank == 1 && !et.IsPrimitive && !et.IsEnum && et != typeof(string))
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth));
				return nl;
			}
			if (depth < 10 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System")) {
				object n = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			// Any other value, such as a dictionary or a class without Serializable, is shared
			// with the original here; Unity does not copy such fields, so the clone keeps its own
			// initial value.
			return v;
		}
	}
}
