// Stand-in for DOTween: value tweens advanced once a frame by the engine's frame loop with Time.deltaTime,
// with easing, yoyo loops and start/complete callbacks; a tween stops when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening {
	public enum Ease { Linear, InOutBack }
	public enum LoopType { Yoyo }

	public class Tweener {
		internal Object target;
		internal Func<Vector3> getter;
		internal Action<Vector3> setter;
		internal Vector3 start, end;
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		/// <summary>
		/// Tweens here default to linear easing, unlike DOTween, whose default ease type is OutQuad
		/// unless it is set otherwise.
		/// </summary>
		internal Ease ease = Ease.Linear;
		internal bool started;
		Action onStart, onComplete;

		public Tweener OnStart(Action action) { onStart = action; return this; }
		public Tweener OnComplete(Action action) { onComplete = action; return this; }
		public Tweener SetEase(Ease value) { ease = value; return this; }
		/// <summary>
		/// A count of -1 becomes a single play here, and so does any count below 1, unlike DOTween,
		/// where -1 loops forever.
		/// </summary>
		public Tweener SetLoops(int count, LoopType type) { loops = Math.Max(1, count); loopType = type; return this; }

		/// <summary>Advances by dt; true when finished.</summary>
		internal bool Step(float dt) {
			if (!started) { started = true; start = getter(); onStart?.Invoke(); }
			elapsed += dt;
			float total = duration * loops;
			bool done = elapsed >= total;
			float t = done ? total : elapsed;
			int loop = duration > 0 ? Math.Min((int)(t / duration), loops - 1) : loops - 1;
			float p = duration > 0 ? (t - loop * duration) / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
			setter(start + (end - start) * Evaluate(ease, p));
			if (done) onComplete?.Invoke();
			return done;
		}

		static float Evaluate(Ease ease, float t) {
			switch (ease) {
				case Ease.InOutBack:
					const float s = 1.70158f * 1.525f;
					t *= 2;
					if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
					t -= 2;
					return 0.5f * (t * t * ((s + 1) * t + s) + 2);
				default: return t;
			}
		}
	}

	public static class DOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();

		static DOTween() {
			Engine.FrameUpdate += Update;
			Engine.ResetHooks += tweens.Clear;
		}

		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
			Add(null, getter, setter, endValue, duration);

		internal static Tweener Add(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) {
			Tweener t = new Tweener { target = target, getter = getter, setter = setter, end = endValue, duration = duration };
			tweens.Add(t);
			return t;
		}

		static void Update() {
			foreach (Tweener t in tweens.ToArray()) {
				if (!tweens.Contains(t)) continue;
				if (!ReferenceEquals(t.target, null) && !t.target) { tweens.Remove(t); continue; }
				bool done;
				try { done = t.Step(Time.deltaTime); } catch (Exception ex) { Debug.LogException(ex); done = true; }
				if (done) tweens.Remove(t);
			}
		}
	}

	public static class ShortcutExtensions {
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
			DOTween.Add(target, () => new Vector3(target.anchoredPosition.y, 0, 0),
				v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? (float)Math.Round(v.x) : v.x),
				new Vector3(endValue, 0, 0), duration);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
			DOTween.Add(target, () => new Vector3(target.localPosition.y, 0, 0),
				v => target.localPosition = new Vector3(target.localPosition.x, v.x, target.localPosition.z),
				new Vector3(endValue, 0, 0), duration);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration);
	}
}
