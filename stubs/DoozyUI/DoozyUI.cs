// Stand-in for DoozyUI: UIElement show/hide state with its animation events, UINavigation by
// category/name, UIButton/UIToggle clicked by the host, UIManager sounds (printed while the master
// volume is up), UIEffect, and the data types the game's DoozyUI_Data asset lists. Nothing is animated.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DoozyUI {
	public static class UIAnimator {
		[Serializable] public class SoundDetails { }
		[Serializable] public class Move { public float duration = 0.5f; }
		[Serializable] public class Scale { public bool enabled; public Vector3 max = Vector3.one; }
		[Serializable] public class Animations { public Move move = new Move(); }
		[Serializable] public class LoopAnimations { public Scale scale = new Scale(); }
	}

	/// <summary>A panel shown and hidden by name; its GameObject stays active while hidden.</summary>
	public class UIElement : MonoBehaviour {
		[Serializable] public class ElementName { }

		public string elementCategory;
		public string elementName;
		/// <summary>Set by the scene: the element starts hidden.</summary>
		public bool startHidden;
		public UIAnimator.Animations inAnimations = new UIAnimator.Animations();
		public UIAnimator.Animations outAnimations = new UIAnimator.Animations();
		public UIAnimator.LoopAnimations loopAnimations = new UIAnimator.LoopAnimations();
		public string inAnimationsSoundAtStart;
		public UnityEvent OnInAnimationsStart = new UnityEvent();
		public UnityEvent OnInAnimationsFinish = new UnityEvent();
		public UnityEvent OnOutAnimationsFinish = new UnityEvent();

		bool? visible;
		int version;

		public bool isVisible => visible ?? !startHidden;

		/// <summary>Shows it: the in animation's start event (and sound) now, its finish event after the move duration.</summary>
		public void Show(bool instantAction = false) {
			if (isVisible) return;
			visible = true;
			int v = ++version;
			if (!instantAction) UIManager.PlaySound(inAnimationsSoundAtStart);
			OnInAnimationsStart.Invoke();
			if (instantAction || inAnimations.move.duration <= 0) OnInAnimationsFinish.Invoke();
			else Engine.Schedule(this, inAnimations.move.duration, () => { if (v == version) OnInAnimationsFinish.Invoke(); });
		}

		/// <summary>Hides it: the out animation's finish event after the move duration (now when instant).</summary>
		public void Hide(bool instantAction = false) {
			if (!isVisible) return;
			visible = false;
			int v = ++version;
			if (instantAction || outAnimations.move.duration <= 0) OnOutAnimationsFinish.Invoke();
			else Engine.Schedule(this, outAnimations.move.duration, () => { if (v == version) OnOutAnimationsFinish.Invoke(); });
		}
	}

	[RequireComponent(typeof(RectTransform), typeof(Button))]
	public class UIButton : MonoBehaviour {
		[Serializable] public class ButtonName { }
		[Serializable] public class ButtonSound { }

		public bool customOnClickSound;
		public string onClickSound;
		public UnityEvent OnClick = new UnityEvent();
		/// <summary>The elements a click shows and hides (set in the scene).</summary>
		public NavigationPointerData navigationPointerData = new NavigationPointerData();

		public Button Button => GetComponent<Button>();
		public RectTransform RectTransform => transform as RectTransform;
		public bool Interactable { get => Button.interactable; set => Button.interactable = value; }

		/// <summary>Host side: a pointer click (the Button's onClick, then OnClick, with the click sound); ignored when inactive or not interactable.</summary>
		public bool Click() {
			if (!isActiveAndEnabled || !Button.IsInteractable()) return false;
			UIManager.PlaySound(onClickSound);
			Button.onClick.Invoke();
			OnClick.Invoke();
			if (navigationPointerData.hide != null) UINavigation.Hide(navigationPointerData.hide);
			if (navigationPointerData.show != null) UINavigation.Show(navigationPointerData.show);
			return true;
		}
		public void ExecuteClick() => Click();
	}

	public class UIToggle : MonoBehaviour {
		public bool interactable = true;
		/// <summary>Raised by a click that turns it on / off (setting IsOn from code raises nothing).</summary>
		public UnityEvent OnToggleOn = new UnityEvent();
		public UnityEvent OnToggleOff = new UnityEvent();
		[SerializeField] bool isOn;

		public bool IsOn { get => isOn; set => isOn = value; }

		/// <summary>Host side: flips the state and raises its event; ignored when inactive or not interactable.</summary>
		public bool Click() {
			if (!isActiveAndEnabled || !interactable) return false;
			isOn = !isOn;
			(isOn ? OnToggleOn : OnToggleOff).Invoke();
			return true;
		}
	}

	public class UIEffect : MonoBehaviour {
		public ParticleSystem targetParticleSystem;
	}

	public static class UIManager {
		public static class Soundy {
			public static float masterVolume = 1f;
			static Soundy() { Engine.ResetHooks += () => masterVolume = 1f; }
		}

		/// <summary>Prints `[sound] NAME` while the master volume is above 0.</summary>
		public static void PlaySound(string name) {
			if (Soundy.masterVolume > 0 && !string.IsNullOrEmpty(name)) Console.WriteLine("[sound] " + name);
		}
	}

	[Serializable]
	public class NavigationPointer {
		public string category;
		public string name;
		public NavigationPointer(string category, string name) { this.category = category; this.name = name; }
	}

	[Serializable]
	public class NavigationPointerData {
		public NavigationPointerData() { }
		public List<NavigationPointer> show;
		public List<NavigationPointer> hide;
	}

	/// <summary>Shows and hides every active UIElement whose category and name a pointer gives.</summary>
	public static class UINavigation {
		public static void Show(List<NavigationPointer> pointers, bool instantAction = false) {
			foreach (UIElement e in Matching(pointers)) e.Show(instantAction);
		}
		public static void Hide(List<NavigationPointer> pointers, bool instantAction = false, bool addToNavigationHistory = true) {
			foreach (UIElement e in Matching(pointers)) e.Hide(instantAction);
		}
		static List<UIElement> Matching(List<NavigationPointer> pointers) {
			var found = new List<UIElement>();
			foreach (UIElement e in Object.FindObjectsOfType<UIElement>())
				foreach (NavigationPointer p in pointers)
					if (e.elementCategory == p.category && e.elementName == p.name) { found.Add(e); break; }
			return found;
		}
	}
}
