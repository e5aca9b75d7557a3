// Stand-in for QuickEngine.Common.Singleton: Instance is the scene's component of the type, or one made
// on a new GameObject kept across scene loads when there is none.
using UnityEngine;

namespace QuickEngine.Common {
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;

		static Singleton() { Engine.ResetHooks += () => instance = null; }

		public static T Instance {
			get {
				if (!instance) instance = FindObjectOfType<T>();
				if (!instance) {
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
