// Stand-in for Unity's runtime services: Time, Random, Debug, Application, Screen, Input, PlayerPrefs,
// JsonUtility, the yield instructions and the attributes the game's files use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
	public static class Time {
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// This equals deltaTime, with no smoothing as in Unity.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		internal static void Reset() { time = unscaledTime = deltaTime = 0; frameCount = 0; timeScale = 1f; Application.targetFrameRate = -1; }
		internal static void Advance() {
			// Each frame advances by a fixed step instead of measured time, as Unity does:
			// 1/targetFrameRate, or 1/30 s when the rate is unset. With timeScale 0.5 at 30 fps,
			// deltaTime is about 0.0167 while unscaledTime grows by about 0.0333.
			float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			unscaledTime += step;
			deltaTime = step * timeScale; time += deltaTime;
			frameCount++;
		}
	}

	public static class Random {
		static System.Random rng = new System.Random();
		/// <summary>Host side: makes the sequence repeatable.</summary>
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		/// <summary>
		/// In this stub max itself is never returned, unlike Unity's float Range, which includes
		/// max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public static class Debug {
		/// <summary>Whether Log and LogWarning print (the host's `log on`); errors always print to stderr.</summary>
		public static bool Verbose;
		public static void Log(object message) { if (Verbose) Console.WriteLine("[log] " + message); }
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) { if (Verbose) Console.WriteLine("[warning] " + message); }
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		/// <summary>
		/// In this stub errors print only when Verbose is set, unlike Unity, which always logs
		/// them.
		/// </summary>
		public static void LogError(object message) { if (Verbose) Console.Error.WriteLine("[error] " + message); }
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception ex) => Console.Error.WriteLine("[exception] " + ex);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public static class Application {
		public static int targetFrameRate = -1;
		public static string version = "1.0";
		/// <summary>
		/// In this stub the platform is always LinuxPlayer, whatever the host is.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets").Replace('\\', '/');
		/// <summary>Addresses opened so far (the host prints each).</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[open url] " + url); }
		/// <summary>STANDIN_DATA, else a folder in the user's home.</summary>
		public static string DataFolder {
			get {
				string dir = Environment.GetEnvironmentVariable("STANDIN_DATA");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".videopoker-standin");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
	}

	public static class Screen {
		/// <summary>
		/// In this stub the size is fixed at 1920 by 1080 unless code assigns these fields.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Input {
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>(), upThisFrame = new HashSet<KeyCode>();
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		/// <summary>Host side: the key is pressed and released; GetKeyUp is true for the next frame.</summary>
		public static void Release(KeyCode key) => released.Add(key);
		internal static void BeginFrame() { upThisFrame.Clear(); upThisFrame.UnionWith(released); released.Clear(); }
		internal static void Reset() { released.Clear(); upThisFrame.Clear(); deviceOrientation = DeviceOrientation.LandscapeLeft; }
		/// <summary>
		/// Only key-up is shown here: a key passed to Release becomes visible at the next
		/// BeginFrame and stays for that one frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => upThisFrame.Contains(key);
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Plus = 43, Minus = 45,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	/// <summary>Kept in playerprefs.json in the data folder, written on every change.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string FilePath => Path.Combine(Application.DataFolder, "playerprefs.json");
		static Dictionary<string, object> Values { get { if (values == null) Reload(); return values; } }
		internal static void Reload() {
			values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new Dictionary<string, object>();
		}
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out object v) && !(v is string) ? Convert.ToInt32(v) : def;
		public static float GetFloat(string key, float def = 0) => Values.TryGetValue(key, out object v) && !(v is string) ? Convert.ToSingle(v) : def;
		public static string GetString(string key, string def = "") => Values.TryGetValue(key, out object v) && v is string s ? s : def;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
	}

	/// <summary>Unity's rules (public and [SerializeField] fields, no properties), handed on to Newtonsoft.Json.</summary>
	public static class JsonUtility {
		class FieldsOnly : DefaultContractResolver {
			protected override List<MemberInfo> GetSerializableMembers(Type t) {
				var list = new List<MemberInfo>();
				// Base-class fields are collected too, and field types need no [Serializable]
				// mark, unlike Unity, which skips nested class fields that lack it.
				for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
					foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) list.Add(f);
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms) {
				JsonProperty p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type t) {
				JsonObjectContract c = base.CreateObjectContract(t);
				if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
					c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				return c;
			}
		}
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new FieldsOnly(), ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore, Error = (s, e) => e.ErrorContext.Handled = e.CurrentObject != null && e.ErrorContext.Member != null,
		};
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type) {
			if (string.IsNullOrEmpty(json)) return null;
			return JsonConvert.DeserializeObject(json, type, settings);
		}
		public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, settings);
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool pretty) => JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, settings);
	}

	// ---------- yield instructions ----------
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction {
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}
	public sealed class WaitWhile : CustomYieldInstruction {
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal float resumeAt;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		internal void Complete() { isDone = true; progress = 1f; }
	}

	// ---------- attributes ----------
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
