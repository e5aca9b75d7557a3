// Stand-in for Unity's asset and rendering-side types: TextAsset, Sprite, Texture2D, AudioClip,
// AnimationCurve, Animator with its state behaviours, ParticleSystem, Canvas, CanvasGroup,
// ScriptableObject, Resources, Caching and WWW.EscapeURL. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text => content;
		public override string ToString() => content;
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture2D : Texture {
		internal byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>Keeps the bytes; a PNG's size is read from its header.</summary>
		public bool LoadImage(byte[] bytes) {
			data = bytes;
			// Only a PNG header sets the size here; Unity also decodes JPG data and sets its size,
			// but a JPG here keeps the width and height given to the constructor.
			if (bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') {
				width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
			// Any non-empty byte array counts as loaded here, unlike Unity, which returns false
			// when the data cannot be decoded.
			return bytes != null && bytes.Length > 0;
		}
		public void Apply() { }
		public void Compress(bool highQuality) { }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		/// <summary>Host side: a placeholder sprite named for what it shows.</summary>
		public static Sprite Placeholder(string name) => new Sprite { name = name, texture = new Texture2D(1, 1) { name = name }, rect = new Rect(0, 0, 1, 1) };
	}

	public class AudioClip : Object {
		public float length = 1f;
		/// <summary>Host side: a silent clip named for its sound.</summary>
		public static AudioClip Named(string name) => new AudioClip { name = name };
	}

	[Serializable]
	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}
	[Serializable]
	public class AnimationCurve {
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		/// <summary>Piecewise linear between keys, clamped at the ends.</summary>
		public float Evaluate(float time) {
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time) {
					// Values between keys are blended linearly by this fraction, unlike Unity,
					// which interpolates with each key's tangents, so values between keys can
					// differ.
					float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
				}
			return keys[keys.Length - 1].value;
		}
	}

	public struct AnimatorStateInfo {
		public float length;
	}
	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	/// <summary>A state of the stand-in controller: entered by its trigger, left after its length.</summary>
	[Serializable]
	public class AnimatorState {
		public string name, trigger;
		public float length = 0.3f;
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
	}
	public class Animator : Behaviour {
		public List<AnimatorState> states = new List<AnimatorState>();
		public AnimatorState current;
		public float speed = 1f;
		public static int StringToHash(string name) { unchecked { int h = 23; foreach (char c in name ?? "") h = h * 31 + c; return h == 0 ? 1 : h; } }
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) {
			if (!isActiveAndEnabled) return;
			AnimatorState next = states.FirstOrDefault(s => StringToHash(s.trigger) == id);
			if (next == null) return;
			AnimatorState from = current;
			if (from != null) foreach (var b in from.behaviours) b.OnStateExit(this, Info(from), 0);
			current = next;
			foreach (var b in next.behaviours) b.OnStateEnter(this, Info(next), 0);
			Engine.Schedule(this, next.length / (speed > 0 ? speed : 1), () => {
				if (current != next) return;
				current = null;
				foreach (var b in next.behaviours) b.OnStateExit(this, Info(next), 0);
			});
		}
		static AnimatorStateInfo Info(AnimatorState s) => new AnimatorStateInfo { length = s.length };
	}

	public class ParticleSystem : Component {
		bool playing;
		public float duration = 1f;
		public bool loop;
		public bool isPlaying => playing;
		public bool IsAlive() => playing;
		public void Play() { playing = true; if (!loop) Engine.Schedule(this, duration, () => playing = false); }
		public void Play(bool withChildren) => Play();
		public void Stop() => playing = false;
		public void Stop(bool withChildren) => Stop();
	}

	public class Canvas : Behaviour {
		public bool overrideSorting;
	}
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type t) {
			var o = (ScriptableObject)Activator.CreateInstance(t, true);
			o.name = t.Name;
			foreach (string m in new[] { "Awake", "OnEnable" }) Engine.FindMethod(t, m)?.Invoke(o, null);
			return o;
		}
	}

	public static class Resources {
		public static void UnloadAsset(Object asset) { }
	}
	public static class Caching {
		/// <summary>
		/// This reports success and clears nothing, unlike Unity, which returns false while cached
		/// data is in use.
		/// </summary>
		public static bool ClearCache() => true;
	}
	public static class WWW {
		/// <summary>Escapes as a form would: spaces as +, the rest as %XX.</summary>
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}
}
