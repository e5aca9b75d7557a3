// Stand-in for the Unity player loop: the registry of live objects, life-cycle messages by reflection,
// coroutines, Invoke, destruction at the end of a frame, cloning for Instantiate and the fixed-step frame.
// The host (app/ and the tests) drives it through Engine.Reset, Engine.Frame and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		internal static int suspended;
		internal static Scene CurrentScene;
		internal static readonly Scene DontDestroyScene = new Scene(-1, "DontDestroyOnLoad", -1);
		/// <summary>Exceptions thrown by game code inside messages, coroutines and invokes (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Runs every frame after the coroutines (stand-ins that advance by themselves hook in here).</summary>
		public static event Action FrameUpdate;
		/// <summary>Raised by Reset, for stand-ins that keep static state.</summary>
		public static event Action ResetHooks;
		static List<(Object owner, float due, Action action)> timers = new List<(Object, float, Action)>();
		/// <summary>Calls the action after the delay (game time) unless the owner is destroyed by then.</summary>
		public static void Schedule(Object owner, float delay, Action action) => timers.Add((owner, Time.time + delay, action));
		static int mainThread = Environment.CurrentManagedThreadId;
		/// <summary>As in the player, engine calls throw off the main thread (the one that reset the engine).</summary>
		internal static void MainThreadOnly(string call) {
			if (Environment.CurrentManagedThreadId != mainThread) throw new InvalidOperationException(call + " can only be called from the main thread.");
		}

		/// <summary>Destroys everything and starts a fresh player (tests call it between runs).</summary>
		public static void Reset() {
			DestroyAll();
			objects = new List<GameObject>(); coroutines = new List<Coroutine>();
			invokes.Clear(); destroyQueue.Clear(); timers.Clear(); Errors.Clear(); suspended = 0;
			mainThread = Environment.CurrentManagedThreadId;
			CurrentScene = default;
			Time.Reset(); Input.Reset(); SceneManager.ResetState(); PlayerPrefs.Reload();
			ResetHooks?.Invoke();
		}

		/// <summary>Destroys every live object as the player does when it closes (OnDestroy runs): the newest first, so
		/// the scene's go before the objects kept across scenes, which theirs still use.</summary>
		public static void DestroyAll() {
			foreach (GameObject root in Roots().Reverse().ToList()) DestroyNow(root);
		}

		/// <summary>Host side: a prefab (an asset template, never live; Instantiate makes live copies).</summary>
		public static GameObject NewPrefab(string name) {
			GameObject go = new GameObject(name, true) { isAsset = true };
			return go;
		}

		internal static void Register(GameObject go) => objects.Add(go);
		internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed && !g.IsAssetPart).ToList();
		public static IEnumerable<GameObject> Roots() => AllGameObjects().Where(g => g.transform.parent == null);
		internal static IEnumerable<Object> FindObjects(Type type) {
			if (type == typeof(GameObject)) return AllGameObjects().Where(g => g.activeInHierarchy).Cast<Object>();
			return AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
		}

		// ---------- messages ----------
		internal static MethodInfo FindMethod(Type type, string name) {
			if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methodCache[(type, name)] = m;
		}
		internal static object Call(Component c, string name, object arg = null) {
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try {
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && c is MonoBehaviour mb && (name == "Start")) StartCoroutine(mb, e);
				return r;
			} catch (TargetInvocationException ex) { Report(ex.InnerException); return null; }
		}
		internal static void Report(Exception ex) {
			Errors.Add(ex);
			Debug.LogException(ex);
		}

		// ---------- activation ----------
		internal static void RefreshActive(GameObject go) {
			if (suspended > 0) return;
			Walk(go);
		}
		static void Walk(GameObject go) {
			if (go.destroyed) return;
			bool should = go.activeInHierarchy;
			if (should != go.lifeActive) {
				go.lifeActive = should;
				foreach (Component c in go.components.ToList()) {
					if (!(c is MonoBehaviour mb) || c.destroyed) continue;
					if (should) {
						if (!go.lifeActive) break;
						if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
						if (mb.enabledField && go.lifeActive && !mb.destroyed) Call(mb, "OnEnable");
					} else {
						if (mb.enabledField && mb.awoken) Call(mb, "OnDisable");
						StopAllCoroutines(mb);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToList()) Walk(child.gameObject);
		}
		internal static void ResumeScene(Scene scene) {
			foreach (GameObject root in Roots().Where(r => r.scene == scene).ToList()) Walk(root);
		}
		internal static void OnComponentAdded(Component c) {
			if (suspended > 0 || !(c is MonoBehaviour mb) || !c.gameObject.lifeActive) return;
			mb.awoken = true; Call(mb, "Awake");
			if (mb.enabledField && !mb.destroyed) Call(mb, "OnEnable");
		}
		internal static void OnEnabledChanged(Behaviour b) {
			if (suspended > 0 || !(b is MonoBehaviour mb) || !b.gameObject.lifeActive) return;
			if (b.enabledField) { if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); } Call(mb, "OnEnable"); }
			else Call(mb, "OnDisable");
		}
		internal static void UpgradeToRect(GameObject go) {
			Transform old = go.transform;
			RectTransform rt = new RectTransform { gameObjectField = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rt.parentField = old.parentField;
			if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
			foreach (Transform c in old.children) { rt.children.Add(c); c.parentField = rt; }
			go.components[0] = rt;
		}

		// ---------- destruction ----------
		internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
				go.destroyed = true; go.transform.destroyed = true;
				objects.Remove(go);
			} else if (obj is Component c) {
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb) {
					if (mb.enabledField && mb.gameObject.lifeActive && mb.awoken) Call(mb, "OnDisable");
					StopAllCoroutines(mb);
					invokes.RemoveAll(i => i.target == (object)mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else obj.destroyed = true;
		}

		// ---------- cloning ----------
		internal static Object Clone(Object original, Transform parent, bool worldStays) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is Component oc ? oc.gameObject : original as GameObject;
			if (srcGo == null) {
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.instanceId = new Object().instanceId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			suspended++;
			GameObject root;
			try {
				root = CloneObjects(srcGo, map);
				root.name = srcGo.name + "(Clone)";
				foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
				if (parent != null) root.transform.SetParent(parent, worldStays);
			} finally { suspended--; }
			if (suspended == 0) Walk(root);
			return original is Component ? map[original] : root;
		}
		static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map) {
			GameObject dst = new GameObject(src.name, src.transform is RectTransform);
			dst.activeSelfField = src.activeSelfField;
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.components.Skip(1)) {
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectField = dst;
				dst.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) {
				GameObject cd = CloneObjects(child.gameObject, map);
				cd.transform.parentField = dst.transform;
				dst.transform.children.Add(cd.transform);
			}
			return dst;
		}
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			if (src is Transform st) {
				Transform dt = (Transform)dst;
				dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
				if (st is RectTransform sr && dt is RectTransform dr) { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
				return;
			}
			if (src is Behaviour sb) ((Behaviour)dst).enabledField = sb.enabledField;
			CopySerialized(src, dst, map, 0, typeof(MonoBehaviour));
		}
		static void CopySerialized(object src, object dst, Dictionary<Object, Object> map, int depth, Type stopAt) {
			for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerialized(f)) continue;
					if (TryCopyValue(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
				}
		}
		static bool IsSerialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
			&& (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
		static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result) {
			result = value;
			if (value == null) return true;
			if (value is Object o) { if (map.TryGetValue(o, out Object m)) result = m; return true; }
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal) return true;
			if (depth > 8) return false;
			if (value is Array arr) {
				Type et = vt.GetElementType();
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) if (TryCopyValue(arr.GetValue(i), et, map, depth + 1, out object e)) copy.SetValue(e, i);
				result = copy; return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = vt.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)value) { TryCopyValue(item, et, map, depth + 1, out object e); copy.Add(e); }
				result = copy; return true;
			}
			if (vt.IsValueType && vt.Namespace == "UnityEngine") return true;
			if (vt.GetCustomAttribute<SerializableAttribute>() == null || vt.IsGenericType && !vt.IsValueType && vt.Namespace == "System.Collections.Generic") return false;
			object obj = vt.IsValueType ? Activator.CreateInstance(vt) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
			if (!vt.IsValueType && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo ci) ci.Invoke(obj, null);
			CopySerialized(value, obj, map, depth + 1, null);
			result = obj; return true;
		}

		// ---------- coroutines and invokes ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			MainThreadOnly("StartCoroutine");
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co) {
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); } catch (Exception ex) { Report(ex); Finish(co); return; }
				if (co.done) return;
				if (!moved) { co.stack.Pop(); if (co.stack.Count == 0) { Finish(co); return; } continue; }
				object y = top.Current;
				co.wait = y; co.waitFrame = Time.frameCount; co.resumeAt = 0;
				if (y is WaitForSeconds ws) { co.resumeAt = Time.time + ws.seconds; return; }
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other && other.done) continue;
				if (y is AsyncOperation op && op.isDone) continue;
				return;
			}
		}
		static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
		static bool Ready(Coroutine co, bool endOfFrame) {
			object y = co.wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (y is Coroutine other) return other.done;
			if (y is AsyncOperation op) return op.isDone;
			return Time.frameCount > co.waitFrame;
		}
		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.owner && Ready(co, endOfFrame)) Advance(co);
		}
		internal static void StopAllCoroutines(MonoBehaviour owner) {
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList()) Finish(co);
		}
		internal static void Invoke(MonoBehaviour target, string method, float time) {
			MainThreadOnly("Invoke");
			invokes.Add((target, method, Time.time + time));
		}
		static void RunInvokes() {
			foreach (var inv in invokes.Where(i => Time.time >= i.due - 1e-5f).ToList()) {
				invokes.Remove(inv);
				if (!inv.target) continue;
				Call(inv.target, inv.method);
			}
		}

		// ---------- the frame ----------
		static IEnumerable<MonoBehaviour> LiveBehaviours() =>
			objects.ToList().Where(g => !g.destroyed && g.lifeActive).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

		/// <summary>Runs one fixed-step frame.</summary>
		public static void Frame() {
			Time.Advance();
			SceneManager.ProcessPending();
			Input.BeginFrame();
			RunStarts();
			RunInvokes();
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && mb.enabledField && !mb.destroyed && mb.gameObject.lifeActive) Call(mb, "Update");
			RunCoroutines(false);
			foreach (var t in timers.Where(t => Time.time >= t.due - 1e-5f).ToList()) {
				timers.Remove(t);
				if (t.owner) try { t.action(); } catch (Exception ex) { Report(ex); }
			}
			try { FrameUpdate?.Invoke(); } catch (Exception ex) { Report(ex); }
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && mb.enabledField && !mb.destroyed && mb.gameObject.lifeActive) Call(mb, "LateUpdate");
			RunStarts();
			RunCoroutines(true);
			foreach (var d in destroyQueue.Where(d => Time.time >= d.due - 1e-5f).ToList()) { destroyQueue.Remove(d); DestroyNow(d.target); }
		}
		static void RunStarts() {
			for (int pass = 0; pass < 10; pass++) {
				var pending = LiveBehaviours().Where(mb => !mb.started && mb.awoken && mb.enabledField && !mb.destroyed).ToList();
				if (pending.Count == 0) return;
				foreach (MonoBehaviour mb in pending) if (!mb.started && mb.gameObject.lifeActive) { mb.started = true; Call(mb, "Start"); }
			}
		}
		/// <summary>Runs frames until the given game time has passed.</summary>
		public static void Run(float seconds) {
			float end = Time.unscaledTime + seconds;
			do Frame(); while (Time.unscaledTime < end - 1e-4f);
		}
	}
}
