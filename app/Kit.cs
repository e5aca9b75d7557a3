// Small helpers the scene builders use to make what a Unity scene file would hold: UI objects,
// texts, buttons with their scene-set listeners, DoozyUI elements, prefabs and TextAssets.
using System.IO;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VideoPokerApp {
	public static class Kit {
		/// <summary>A UI object (RectTransform) under the parent.</summary>
		public static GameObject Go(string name, Transform parent = null, bool active = true) {
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			if (!active) go.SetActive(false);
			return go;
		}
		public static GameObject Go(string name, GameObject parent, bool active = true) => Go(name, parent?.transform, active);
		/// <summary>A prefab: an asset template that Instantiate copies.</summary>
		public static GameObject Prefab(string name) => Engine.NewPrefab(name);
		public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

		public static TextMeshProUGUI Label(string name, GameObject parent, string text = "") {
			TextMeshProUGUI t = Add<TextMeshProUGUI>(Go(name, parent));
			t.text = text;
			return t;
		}
		public static Image Img(string name, GameObject parent, string sprite = null) {
			Image i = Add<Image>(Go(name, parent));
			if (sprite != null) i.sprite = Sprite.Placeholder(sprite);
			return i;
		}
		/// <summary>A Button whose click calls target.method (a listener set in the scene).</summary>
		public static Button Btn(string name, GameObject parent, string label = null, Object target = null, string method = null) {
			GameObject go = Go(name, parent);
			Button b = Add<Button>(go);
			b.targetGraphic = Add<Image>(go);
			if (label != null) Label("Text", go, label);
			if (target != null) b.onClick.AddPersistentListener(target, method);
			return b;
		}
		/// <summary>A DoozyUI button whose OnClick calls target.method.</summary>
		public static UIButton UIBtn(string name, GameObject parent, string label = null, Object target = null, string method = null, object arg = null) {
			GameObject go = Go(name, parent);
			Add<Image>(go);
			UIButton b = Add<UIButton>(go);
			b.Button.targetGraphic = go.GetComponent<Image>();
			if (label != null) Label("Text", go, label);
			if (target != null) b.OnClick.AddPersistentListener(target, method, arg);
			return b;
		}
		/// <summary>Makes the object a DoozyUI element (category, name), hidden at start when so marked.</summary>
		public static UIElement Elem(GameObject go, string category, string name, bool hidden) {
			UIElement e = Add<UIElement>(go);
			e.elementCategory = category;
			e.elementName = name;
			e.startHidden = hidden;
			return e;
		}
		/// <summary>Sets a field as the inspector would (private [SerializeField] fields included).</summary>
		public static void Set(object target, string field, object value) {
			for (System.Type t = target.GetType(); t != null; t = t.BaseType) {
				var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}
		/// <summary>A button click that shows (and hides) DoozyUI elements of the category "UserInterfaces".</summary>
		public static UIButton Nav(UIButton b, string show, params string[] hide) {
			if (show != null) b.navigationPointerData.show = new System.Collections.Generic.List<NavigationPointer> { new NavigationPointer("UserInterfaces", show) };
			if (hide.Length > 0) b.navigationPointerData.hide = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(hide, h => new NavigationPointer("UserInterfaces", h)));
			return b;
		}
		/// <summary>A data file of src/Configs (copied beside the program) as the TextAsset a scene holds.</summary>
		public static TextAsset Config(string fileName) {
			string path = Path.Combine(System.AppContext.BaseDirectory, "Configs", fileName);
			return new TextAsset(File.ReadAllText(path)) { name = Path.GetFileNameWithoutExtension(fileName) };
		}
	}
}
