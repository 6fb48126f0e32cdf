// Stand-in for the Unity engine (UnityEngine): the base object, Destroy, Find, Debug, Application, attributes. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal int id = NewId();
		internal static int NewId() => ++nextId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }
		public override string ToString() => (destroyed ? "null" : name) + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead."); return; }
			PlayerLoop.destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
		}
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type) {
			foreach (var c in PlayerLoop.components)
				if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);
	}

	/// <summary>
	/// Only two kinds, with Log as 1; Unity's LogType also has Assert, Warning and Exception, and
	/// Log is 3.
	/// </summary>
	public enum LogType { Error, Log }

	public static class Debug {
		// Host switch: set false to keep the console quiet (messages still reach Application.logMessageReceived).
		public static bool writeToConsole = true;
		static void Write(object message, LogType type) {
			string s = message == null ? "Null" : message.ToString();
			if (writeToConsole) Console.WriteLine(type == LogType.Log ? s : type + ": " + s);
			Application.RaiseLog(s, type);
		}
		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogError(object message) => Write(message, LogType.Error);
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class Application {
		// Host settables.
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static bool quitRequested;
		/// <summary>
		/// Handlers get the message and its kind; Unity's event also passes the stack trace as a
		/// second string.
		/// </summary>
		public static event Action<string, LogType> logMessageReceived;
		internal static void RaiseLog(string s, LogType t) => logMessageReceived?.Invoke(s, t);
		/// <summary>
		/// Only raises a flag here; Unity's Quit closes the running player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
}
