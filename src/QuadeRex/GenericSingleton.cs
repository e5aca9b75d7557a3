using UnityEngine;

namespace QuadeRex
{
	/// <summary>
	/// Base of the game's scene-placed managers: Instance is the one that woke last, or the scene's
	/// component of the type before any has woken. Subclasses go on initialising after base.Awake
	/// and keep themselves across scenes where they need to, so nothing is destroyed or persisted here.
	/// </summary>
	public class GenericSingleton<T> : MonoBehaviour where T : GenericSingleton<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance;
			}
		}

		public virtual void Awake()
		{
			_instance = (T)this;
		}
	}
}
