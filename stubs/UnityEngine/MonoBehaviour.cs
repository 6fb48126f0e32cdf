// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and yield instructions, WWW. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, onSent, started;
		internal List<Coroutine> routines;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) return null;
			if (destroyed || go == null || !go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(co);
			(routines ??= new List<Coroutine>()).Add(co);
			co.Advance();
			return co;
		}
		public void StopAllCoroutines() { if (routines == null) return; foreach (var co in routines) co.Stop(); routines.Clear(); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public sealed class Coroutine : YieldInstruction {
		internal enum Wait { None, Frame, Seconds, EndOfFrame, Routine }
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal int yieldFrame;
		internal float until;
		internal Coroutine waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal void Stop() { done = true; stack.Clear(); }

		// Whether the coroutine may go on now, in the given phase of the frame.
		internal bool Ready(bool endOfFrame, bool secondsPass) {
			if (done) return false;
			if (endOfFrame) return wait == Wait.EndOfFrame;
			if (wait == Wait.EndOfFrame || Time.frameCount <= yieldFrame) return false;
			if (secondsPass) return wait == Wait.Seconds && Time.time >= until;
			return wait == Wait.Frame || wait == Wait.Routine && waitingOn.done;
		}

		internal void Advance() {
			while (!done) {
				if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { PlayerLoop.Report(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
				object y = top.Current;
				yieldFrame = Time.frameCount;
				switch (y) {
				case IEnumerator nested: stack.Push(nested); continue;
				case Coroutine c: if (c.done) continue; wait = Wait.Routine; waitingOn = c; return;
				case WaitForSeconds w: wait = Wait.Seconds; until = Time.time + w.seconds; return;
				case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
				default: wait = Wait.Frame; return;
				}
			}
		}
	}

	// Reads the file at its url or path at once; there is no network.
	public class WWW {
		public string text { get; }
		public string error { get; }
		public WWW(string url) {
			string path = url;
			if (path.StartsWith("file://")) path = path.Substring(7);
			else if (path.StartsWith("jar:file://")) path = path.Substring(11);
			// Web addresses always give this error and empty text in this stub, unlike Unity's
			// WWW, which downloads them.
			if (path.StartsWith("http://") || path.StartsWith("https://")) { error = "Cannot connect to destination host"; text = ""; return; }
			try { text = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)).TrimStart('\uFEFF'); }
			catch (Exception e) { error = e.Message; text = ""; }
		}
	}
}
