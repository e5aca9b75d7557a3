// Stand-in for Unity UI (uGUI): UIBehaviour, Graphic, Image, RawImage, Text, Selectable, Button, Slider,
// Scrollbar, ScrollRect, Dropdown, VerticalLayoutGroup, and SpriteAtlas. Plain data holders with their
// events; nothing is drawn. Hosts read `text` and click through Button.Click.
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
		protected virtual void Start() { }
		protected virtual void OnRectTransformDimensionsChange() { }
	}
}

namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		public Sprite sprite;
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
	}
	public class Text : MaskableGraphic {
		public string text = "";
	}

	[System.Serializable]
	public struct ColorBlock {
		public Color disabledColor;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
		public Graphic targetGraphic;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		/// <summary>Interactable unless it or an enclosing CanvasGroup says not.</summary>
		public bool IsInteractable() {
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable {
		[System.Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>Host side: a click, as a pointer would give it (ignored when inactive or not interactable).</summary>
		public bool Click() {
			if (!isActiveAndEnabled || !IsInteractable()) return false;
			onClick.Invoke();
			return true;
		}
	}

	public class Slider : Selectable {
		[System.Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
		/// <summary>Clamped to the range; a change raises onValueChanged.</summary>
		public float value {
			get => m_Value;
			set {
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable {
		public float value;
	}

	public class ScrollRect : UIBehaviour {
		public RectTransform content;
		public Scrollbar verticalScrollbar;
	}

	public class Dropdown : Selectable { }

	public class VerticalLayoutGroup : UIBehaviour { }
}

namespace UnityEngine.U2D {
	public class SpriteAtlas : Object { }
}
