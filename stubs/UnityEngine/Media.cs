// Stand-in for the Unity engine (UnityEngine): assets, renderers, Animator, AudioSource, ParticleSystem, kept as state. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// Assets the host makes by name.
	public class Sprite : Object { public Sprite(string name) { this.name = name; } }
	public class Font : Object { public Font(string name) { this.name = name; } }
	public class RuntimeAnimatorController : Object { public RuntimeAnimatorController(string name) { this.name = name; } }
	public class TextAsset : Object {
		readonly string content;
		public TextAsset(string text) { content = text; name = ""; }
		public string text => content;
		public override string ToString() => content;
	}
	public sealed class AudioClip : Object {
		public float length { get; private set; }
		// Host API: a clip of the given length in seconds.
		public static AudioClip Make(string name, float length) => new AudioClip { name = name, length = length };
	}

	// An orthographic camera of size 5 at its transform, looking along z, onto a 768 x 1024 screen.
	public class Camera : Behaviour {
		const float pixelWidth = 768, pixelHeight = 1024, unit = 2f * 5f / pixelHeight; // world units a pixel
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - pixelWidth / 2f) * unit, (p.y - pixelHeight / 2f) * unit, p.z);
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 d = p - transform.position; return new Vector3(d.x / unit + pixelWidth / 2f, d.y / unit + pixelHeight / 2f, d.z); }
	}

	public class Renderer : Component {
		public int sortingLayerID;
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

	// Plays no clip: it records what the scripts ask of it; animation events are called by the host.
	public class Animator : Behaviour {
		[NonSerialized] public List<string> triggers = new List<string>();
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public AnimatorUpdateMode updateMode;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		/// <summary>
		/// Triggers pile up in this list and are never used up; Unity resets a trigger once a
		/// transition consumes it.
		/// </summary>
		public void SetTrigger(string name) => triggers.Add(name);
		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] public float time;
		public bool isPlaying => playing;
		public void Play() { playing = true; time = 0f; }
		public void Stop() { playing = false; time = 0f; }
		internal override void EngineUpdate() {
			if (!playing || !enabled) return;
			if (clip == null) { playing = false; return; }
			time += Time.unscaledDeltaTime * Math.Abs(pitch);
			if (time >= clip.length) { if (loop && clip.length > 0f) time %= clip.length; else { playing = false; time = 0f; } }
		}
	}

	public class ParticleSystem : Component {
		public struct Particle { public float size; }
		public float duration = 5f;
		public bool loop = true;
		public int maxParticles = 10;
		public Color startColor = Color.white;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float elapsed;
		[NonSerialized] Particle[] particles = new Particle[0];
		[NonSerialized] int count;

		public bool isPlaying => playing;

		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() { foreach (var p in Systems(true)) p.Begin(); }
		/// <summary>
		/// Stop removes every particle at once here; Unity's Stop by default only ends emission and
		/// lets live particles run out.
		/// </summary>
		public void Stop() { foreach (var p in Systems(true)) { p.playing = p.paused = false; p.count = 0; } }
		public void Clear() { foreach (var p in Systems(true)) p.count = 0; }
		public void Simulate(float t, bool withChildren, bool restart) {
			foreach (var p in Systems(withChildren)) {
				if (restart) { p.elapsed = 0f; p.count = 0; }
				p.elapsed += t;
				p.playing = false; p.paused = true;
				if (t > 0f && (p.loop || p.elapsed < p.duration)) p.Fill(); else if (!p.loop && p.elapsed >= p.duration) p.count = 0;
			}
		}
		public int GetParticles(Particle[] buffer) { int n = Math.Min(count, buffer.Length); Array.Copy(particles, buffer, n); return n; }
		public void SetParticles(Particle[] buffer, int size) {
			size = Math.Min(size, buffer.Length);
			if (particles.Length < size) particles = new Particle[size];
			Array.Copy(buffer, particles, size); count = size;
		}

		void Begin() {
			if (paused) { paused = false; playing = true; return; }
			if (playing) return;
			elapsed = 0f; playing = true; Fill();
		}
		/// <summary>
		/// All maxParticles appear at once, with default values; Unity emits them over time from
		/// the emission settings.
		/// </summary>
		void Fill() { particles = new Particle[maxParticles]; count = maxParticles; }
		internal override void EngineUpdate() {
			if (!playing) return;
			elapsed += Time.deltaTime;
			if (!loop && elapsed >= duration) { playing = false; count = 0; }
		}
	}
}
