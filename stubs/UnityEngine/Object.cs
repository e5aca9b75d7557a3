// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Life-cycle messages, coroutines and destruction are run by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// Imitates Unity's object model. Equality and the bool conversion treat a destroyed object as
	/// null, while creation, cloning, destruction, activation and the component life cycle are
	/// handed to Engine. A GameObject keeps its components in a list whose first entry is its
	/// Transform. Its scene, activity and asset status are read from the root of its hierarchy.
	/// </summary>
	public class Object {
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => instanceId;
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object other) => other is Object o ? o.instanceId == instanceId : other == null && destroyed;
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
		/// <summary>
		/// Unlike Unity, which ignores a non-root object here and logs a warning, this stub moves
		/// the whole hierarchy of any given object's root into the don't-destroy scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool isAsset;
		internal Scene sceneField;
		internal bool lifeActive; // whether OnEnable has been dispatched for the current activation


		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			sceneField = Engine.CurrentScene;
			AddComponentInternal(typeof(Transform));
			Engine.Register(this);
			Engine.RefreshActive(this);
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect) {
			this.name = name;
			sceneField = Engine.CurrentScene;
			AddComponentInternal(rect ? typeof(RectTransform) : typeof(Transform));
			Engine.Register(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public Scene scene { get => transform.root.gameObject.sceneField; internal set => sceneField = value; }
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => !destroyed && !IsAssetPart && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool IsAssetPart => transform.root.gameObject.isAsset;

		public void SetActive(bool value) {
			Engine.MainThreadOnly("SetActive");
			if (activeSelfField == value) return;
			activeSelfField = value;
			Engine.RefreshActive(this);
		}

		public Component AddComponent(Type type) {
			if (type == typeof(Transform) || type == typeof(RectTransform)) {
				if (type == typeof(RectTransform) && !(transform is RectTransform)) Engine.UpgradeToRect(this);
				return transform;
			}
			Component c = AddComponentInternal(type);
			Engine.OnComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponentInternal(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectField = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		internal IEnumerable<object> GetComponentsInChildren(Type type, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy && !IsAssetPart) yield break;
			foreach (Component c in components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in transform.children.ToList())
				foreach (object o in child.gameObject.GetComponentsInChildren(type, includeInactive)) yield return o;
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null && !c.Equals(null)) return c; }
			return default;
		}

		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject root in Engine.Roots()) if (root.activeInHierarchy && root.name == parts[0]) {
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
	}

	public class Component : Object {
		internal GameObject gameObjectField;
		public GameObject gameObject => gameObjectField;
		public Transform transform => gameObjectField?.transform;
		public override string name { get => gameObjectField.name; set => gameObjectField.name = value; }
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component {
		internal bool enabledField = true;
		public bool enabled {
			get => enabledField;
			set { if (enabledField == value) return; enabledField = value; Engine.OnEnabledChanged(this); }
		}
		public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
	}
}
