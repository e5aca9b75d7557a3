/*
 * Base for UI panels: Awake caches the object's UIElement, which Show (delayed through Invoke by
 * name) and Hide drive, so overrides must call base.Awake.
 */
using UnityEngine;
using DoozyUI;

namespace QuadeRex {
	public class BaseUI : MonoBehaviour {
		protected Transform myTransform;
		protected UIElement myUIElement;

		protected virtual void Awake() {
			myTransform = transform;
			myUIElement = GetComponent<UIElement>();
		}

		public void Show(float delay) {
			Invoke("ShowElement", delay);
		}

		protected void ShowElement() {
			myUIElement.Show(false);
		}

		public void Hide() {
			myUIElement.Hide(false);
		}
	}
}
