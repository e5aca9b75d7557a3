// J24 dialog library: no scene holds these dialogs, so each test builds them as a scene would
// (inactive until opened, parts from prefabs, fields set as in the inspector) and drives the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using EldaTra;
using OrientationSwapDialogs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static VideoPokerApp.Kit;
using TWEEN = EldaTra.FunctionTweenDialogAnimator.TWEEN_TYPE;

namespace VideoPoker.Tests {
	/// <summary>
	/// Each test builds its dialogs in code, then opens, clicks and waits, checking the event log
	/// and the motion container's y.
	/// </summary>
	public class DialogTests {
		/// <summary>
		/// Rest, start and end are y positions; both the slide in (50 - -800) and the slide out
		/// (900 - 50) travel 850.
		/// </summary>
		const float Rest = 50, Start = -800, End = 900;

		/// <summary>A dialog whose motion container rests at y 50 and slides in from -800 and out to 900.</summary>
		static T Build<T>(string name, Type animator, GameObject parent = null) where T : Dialog {
			// The object is created inactive, so the dialog's Awake runs only when a test first
			// opens it.
			GameObject go = Go(name, parent, false);
			T d = Add<T>(go);
			// The animator type is chosen per test and added as a component at run time.
			BaseDialogAnimator anim = (BaseDialogAnimator)go.AddComponent(animator);
			GameObject motion = Go("Motion", go);
			Set(d, "Shade", Img("Shade", go));
			Set(d, "ShowShade", true);
			// Each of the three buttons gets a prefab and an anchor under Motion at y 0.
			foreach (string b in new[] { "Close", "Cancel", "Confirm" }) {
				Set(d, b + "ButtonPrefab", Add<Button>(Prefab("Button" + b)));
				Set(d, b + "ButtonAnchor", At(b + "Anchor", motion, 0));
			}
			Set(d, "HeaderPrefab", Page("Header"));
			Set(d, "HeaderParent", At("HeaderParent", motion, 0));
			Set(d, "BodyPrefab", Page("Body"));
			Set(d, "BodyParent", At("BodyParent", motion, 0));
			// Only tween animators take a motion container and the start and end anchors.
			if (anim is BaseTweenDialogAnimator) {
				Set(anim, "MotionContainer", At("Motion", go, Rest));
				Set(anim, "InTweenStartAnchor", At("InStart", go, Start));
				Set(anim, "OutTweenEndAnchor", At("OutEnd", go, End));
			}
			// Function tweens default to QUAD_OUT in and QUAD_IN out.
			if (anim is FunctionTweenDialogAnimator) Ease(anim, TWEEN.QUAD_OUT, TWEEN.QUAD_IN);
			return d;
		}
		static Transform At(string name, GameObject parent, float y) {
			// Motion already exists from Build, so At finds it and moves it to Rest instead of
			// adding a second one.
			Transform t = parent.transform.Find(name) ?? Go(name, parent).transform;
			t.localPosition = new Vector3(0, y, 0);
			return t;
		}
		/// <summary>
		/// Page builds a prefab that holds a Text child labelled with the page name and returns the
		/// prefab's root.
		/// </summary>
		static GameObject Page(string name) => Label("Text", Prefab(name), name).transform.parent.gameObject;
		static void Ease(BaseDialogAnimator anim, TWEEN tIn, TWEEN tOut) {
			Set(anim, "TweenInType", tIn);
			Set(anim, "TweenOutType", tOut);
		}
		static List<string> Events(Dialog d) {
			var log = new List<string>();
			d.OnOpening += () => log.Add("opening");
			d.OnOpen += () => log.Add("open");
			d.OnCancel += () => log.Add("cancel");
			d.OnConfirm += () => log.Add("confirm");
			d.OnClose += () => log.Add("close");
			return log;
		}
		static float Y(Dialog d) => d.transform.Find("Motion").localPosition.y;
		/// <summary>
		/// 0.6 s covers the intro animation.
		/// </summary>
		static void Open(Dialog d) { d.gameObject.SetActive(true); Game.Wait(0.6f); }

		[Fact]
		public void DialogBuildsItsPartsAndClosesAfterTheOutroOnConfirmCancelAndClose() {
			Game.Fresh();
			Dialog d = Build<Dialog>("Dialog", typeof(FunctionTweenDialogAnimator));
			List<string> log = Events(d);
			// This inspector event is set on m_OnClose and should fire after the OnClose event.
			var onClose = new Dialog.DialogEvent();
			onClose.AddListener(() => log.Add("onClose event"));
			Set(d, "m_OnClose", onClose);

			// Activating the dialog raises "opening" at once; "open" waits for the intro to
			// finish.
			d.gameObject.SetActive(true);
			Assert.Equal(new[] { "opening" }, log);
			Game.Wait(0.6f);
			Assert.Equal(new[] { "opening", "open" }, log);
			Assert.True(d.transform.Find("Shade").GetComponent<Image>().enabled);
			Assert.NotNull(d.transform.Find("Motion/HeaderParent/Header(Clone)/Text"));
			Assert.NotNull(d.transform.Find("Motion/BodyParent/Body(Clone)/Text"));

			foreach (string button in new[] { "ButtonConfirm(Clone)", "ButtonCancel(Clone)", "ButtonClose(Clone)" }) {
				log.Clear();
				if (!d.gameObject.activeSelf) Open(d);
				Game.Click(button);
				Game.Wait(0.2f);
				// 0.2 s after the click the outro is still running, and the dialog is off by 0.6
				// s.
				Assert.True(d.gameObject.activeSelf, "still playing its outro");
				Game.Wait(0.4f);
				Assert.False(d.gameObject.activeSelf);
				// The Close button dismisses as a cancel.
				string dismiss = button == "ButtonConfirm(Clone)" ? "confirm" : "cancel";
				Assert.Equal(new[] { dismiss, "close", "onClose event" }, log.Where(e => !e.StartsWith("open")));
			}
			// Only three buttons exist after reopening, so opening again does not add more copies.
			Assert.Equal(3, d.GetComponentsInChildren<Button>(true).Length);
			Game.NoErrors();
		}

		[Fact]
		public void FunctionTweenSlidesInToRestAndOutToTheEndAnchorWithEveryEasing() {
			Game.Fresh();
			Dialog d = Build<Dialog>("Dialog", typeof(FunctionTweenDialogAnimator));
			List<string> log = Events(d);
			// The travel is 850, and the slack allows 170 beyond either end.
			float travel = Rest - Start, slack = 0.2f * travel;
			// Every tween type is tried, NO_TWEEN included, for both the in and out slides.
			foreach (TWEEN t in Enum.GetValues(typeof(TWEEN))) {
				Ease(d.Anim, t, t);
				log.Clear();
				var path = new List<float>();
				d.gameObject.SetActive(true);
				// Y is recorded once per frame until "open"; the 100-frame cap stops the loop if
				// "open" never comes.
				while (!log.Contains("open") && path.Count < 100) { Engine.Frame(); path.Add(Y(d)); }
				Assert.InRange(path.Count, 15, 17);
				Assert.All(path, y => Assert.InRange(y, Start - slack, Rest + slack));
				Assert.Equal(Rest, path.Last(), 3);
				bool back = t.ToString().StartsWith("BACK");
				// Worked number: a linear slide over 15 frames is at -800 + 850 × 8 / 15 ≈ -346.7
				// on the 8th frame, path[7]. _IN curves lag below that, and _OUT curves run ahead
				// of it.
				float linearAt8 = Start + (Rest - Start) * 8 / 15f;
				if (t.ToString().EndsWith("_IN")) Assert.True(path[7] < linearAt8 - 1, t + " starts slow");
				if (t.ToString().EndsWith("_OUT")) Assert.True(path[7] > linearAt8 + 1, t + " starts fast");
				// Only BACK curves overshoot by more than 1 unit past either end.
				Assert.True(back == path.Any(y => y < Start - 1 || y > Rest + 1), t + " leaves the travel only when it is a back curve");

				d.Cancel();
				var outPath = new List<float>();
				while (d.gameObject.activeSelf && outPath.Count < 100) { Engine.Frame(); outPath.Add(Y(d)); }
				Assert.All(outPath, y => Assert.InRange(y, Rest - slack, End + slack));
				// With NO_TWEEN the dialog stays at Rest until it closes; every other curve gets
				// past 475, halfway out.
				Assert.True(t == TWEEN.NO_TWEEN ? outPath.All(y => y == Rest) : outPath.Max() > Rest + 0.5f * (End - Rest), t + " slides out");
			}
			Game.NoErrors();
		}

		[Fact]
		public void CurveTweenFollowsItsCurves() {
			Game.Fresh();
			Dialog d = Build<Dialog>("Dialog", typeof(CurveTweenDialogAnimator));
			var anim = d.GetComponent<CurveTweenDialogAnimator>();
			// X follows a straight line; the Y curve peaks at 1.25 at 0.6, an overshoot of up to
			// 25% of the travel.
			anim.InXCurve = anim.OutXCurve = AnimationCurve.Linear(0, 0, 1, 1);
			anim.InYCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 1.25f), new Keyframe(1, 1));
			// The out curve first dips to -0.5, pulling the dialog back below Rest before it
			// leaves.
			anim.OutYCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, -0.5f), new Keyframe(1, 1));
			List<string> log = Events(d);
			var path = new List<float>();
			d.gameObject.SetActive(true);
			while (!log.Contains("open")) { Engine.Frame(); path.Add(Y(d)); }
			// The peak must lie between 220 and 262.5; frame sampling can miss the curve's top,
			// hence the 20% lower bound.
			Assert.InRange(path.Max(), Rest + 0.2f * (Rest - Start), Rest + 0.25f * (Rest - Start));

			Game.Click("ButtonConfirm(Clone)");
			path.Clear();
			// Y is recorded before each frame, so the last entry comes from the last frame while
			// the dialog is still active.
			while (d.gameObject.activeSelf) { path.Add(Y(d)); Engine.Frame(); }
			Assert.InRange(path.Min(), Rest - 0.5f * (End - Rest), Rest - 0.4f * (End - Rest));
			// The final recorded y must be at least 645, that is 70% of the way out.
			Assert.InRange(path.Last(), Rest + 0.7f * (End - Rest), End);
			// No "onClose event" appears because this dialog has no inspector close event.
			Assert.Equal(new[] { "opening", "open", "confirm", "close" }, log);
			Game.NoErrors();
		}

		[Fact]
		public void AnimationAnimatorOpensAndClosesWhenItsIntroAndOutroStatesEnd() {
			Game.Fresh();
			Dialog d = Build<Dialog>("Dialog", typeof(AnimationDialogAnimator));
			Set(d.Anim, "OpenTrigger", "Open");
			Set(d.Anim, "ConfirmTrigger", "Confirm");
			Set(d.Anim, "CancelTrigger", "Cancel");
			// Each state lasts 0.4 s and carries an intro or outro behaviour, which raises "open"
			// or closes the dialog when its state ends.
			AnimatorState State(string trigger, StateMachineBehaviour end) => new AnimatorState { name = trigger + "State", trigger = trigger, length = 0.4f, behaviours = { end } };
			d.GetComponent<Animator>().states = new List<AnimatorState> {
				State("Open", ScriptableObject.CreateInstance<DialogIntroSMB>()),
				State("Confirm", ScriptableObject.CreateInstance<DialogOutroSMB>()),
				State("Cancel", ScriptableObject.CreateInstance<DialogOutroSMB>()),
			};
			List<string> log = Events(d);
			foreach (string button in new[] { "ButtonConfirm(Clone)", "ButtonCancel(Clone)" }) {
				log.Clear();
				d.gameObject.SetActive(true);
				Game.Wait(0.3f);
				// At 0.3 s the intro state is still playing.
				Assert.Equal(new[] { "opening" }, log);
				Game.Wait(0.2f);
				Assert.Equal(new[] { "opening", "open" }, log);
				Game.Click(button);
				Game.Wait(0.3f);
				Assert.True(d.gameObject.activeSelf);
				Game.Wait(0.2f);
				// The outro state closes the dialog between 0.3 s and 0.5 s after the click.
				Assert.False(d.gameObject.activeSelf);
				Assert.Equal(button == "ButtonConfirm(Clone)" ? "confirm" : "cancel", log[2]);
				Assert.Equal("close", log.Last());
			}
			Game.NoErrors();
		}

		/// <summary>A paged dialog of the given pages; its paging controls hold a ButtonNext that calls Pagination.Next.</summary>
		static PagedDialog Paged(bool lastPageOnly, bool swipeable, params string[] pages) {
			PagedDialog d = Build<PagedDialog>("Paged", typeof(FunctionTweenDialogAnimator));
			// With no body prefab, the pages make up the body.
			Set(d, "BodyPrefab", null);
			Set(d, "PagePrefabs", pages.Select(Page).ToArray());
			// 1 shows the dismiss buttons only on the last page, and 0 shows them on every page.
			Set(d, "ShowDismissButtons", lastPageOnly ? 1 : 0);
			Set(d, "isSwipeableDialog", swipeable);
			Pagination p = d.GetComponent<Pagination>();
			GameObject controls = Go("Paging", d.gameObject);
			Btn("ButtonNext", controls, "Next", p, "Next");
			Set(p, "Controls", controls);
			return d;
		}
		/// <summary>
		/// Shown lists the active pages under BodyParent by prefab name, joined with commas.
		/// </summary>
		static string Shown(Dialog d) => string.Join(",", d.transform.Find("Motion/BodyParent").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name.Replace("(Clone)", "")));
		static bool Paging(Dialog d) => d.transform.Find("Paging").gameObject.activeSelf;
		/// <summary>
		/// Dismiss is true only when both the confirm and the cancel buttons are active.
		/// </summary>
		static bool Dismiss(Dialog d) => d.transform.Find("Motion/ConfirmAnchor").GetChild(0).gameObject.activeSelf && d.transform.Find("Motion/CancelAnchor").GetChild(0).gameObject.activeSelf;

		[Fact]
		public void PagedDialogPagesThroughPaginationWithDismissButtonsOnTheLastPage() {
			Game.Fresh();
			PagedDialog d = Paged(true, false, "A", "B", "C");
			Open(d);
			Assert.Equal("A", Shown(d));
			Assert.True(Paging(d));
			Assert.False(Dismiss(d));
			Game.Click("ButtonNext");
			Assert.Equal("B", Shown(d));
			Assert.False(Dismiss(d));
			Game.Click("ButtonNext");
			Assert.Equal("C", Shown(d));
			Assert.True(Dismiss(d));
			Game.Click("ButtonNext");
			// Next on the last page wraps around to the first.
			Assert.Equal("A", Shown(d));
			Assert.False(Dismiss(d));

			Game.Click("ButtonNext");
			d.DisableDialog();
			Open(d);
			// The dialog was left on page B, yet reopening it starts again at the first page.
			Assert.Equal("A", Shown(d));

			PagedDialog swipe = Paged(false, true, "D", "E", "F");
			Open(swipe);
			// A swipeable dialog keeps the next page active beside the current one, and with mode
			// 0 it shows the dismiss buttons on every page.
			Assert.Equal("D,E", Shown(swipe));
			Assert.True(Dismiss(swipe));

			PagedDialog single = Paged(true, false, "G");
			Open(single);
			Assert.Equal("G", Shown(single));
			// A single page hides the paging controls and shows the dismiss buttons.
			Assert.False(Paging(single));
			Assert.True(Dismiss(single));
			Game.NoErrors();
		}

		[Fact]
		public void PagedDialogSetsAddsRemovesAndClearsPages() {
			Game.Fresh();
			PagedDialog d = Paged(true, false, "A");
			Open(d);
			Assert.False(Paging(d));
			// Adding pages turns the paging controls on once there is more than one page.
			d.AddPage(Page("B"));
			d.AddPage(Page("C"));
			d.AddPage(Page("D"));
			Assert.True(Paging(d));
			Assert.Equal(PagedDialog.SetPageResult.PAGE_SET, d.SetPage(0, Page("A2")));
			// With four pages, indexes 0 to 3, index 4 is not set.
			Assert.Equal(PagedDialog.SetPageResult.PAGE_NOT_SET, d.SetPage(4, Page("X")));
			// SetPage and RemovePageAt are checked only after a short wait, while AddPage shows
			// its page at once.
			Game.Wait(0.1f);
			Assert.Equal("A2", Shown(d));
			Game.Click("ButtonNext");
			d.RemovePageAt(1);
			Game.Wait(0.1f);
			// Removing B, the current page, shows C, which has moved into B's index.
			Assert.Equal("C", Shown(d));
			Game.Click("ButtonNext");
			Assert.Equal("D", Shown(d));
			d.RemovePageAt(2);
			Game.Wait(0.1f);
			// Removing the current last page wraps the view to the first page, A2.
			Assert.Equal("A2", Shown(d));

			d.Clear();
			Game.Wait(0.1f);
			Assert.Equal("", Shown(d));
			d.AddPage(Page("E"));
			Assert.Equal("E", Shown(d));
			Assert.True(Dismiss(d));
			d.AddPage(Page("F"));
			Game.Click("ButtonNext");
			Game.Click("ButtonNext");
			// Two Nexts wrap from E to F and back to E, so this removes F while E is showing.
			d.RemovePageAt(1);
			Game.Wait(0.1f);
			Assert.Equal("E", Shown(d));
			Assert.False(Paging(d));
			Assert.True(Dismiss(d), "the one page left can be dismissed");

			d.DisableDialog();
			d.AddPage(Page("G"));
			Open(d);
			// A page added while the dialog is disabled joins the list, but reopening still starts
			// at the first page.
			Assert.Equal("E", Shown(d));
			Assert.True(Paging(d));
			Game.Click("ButtonNext");
			Assert.Equal("G", Shown(d));
			Game.NoErrors();
		}

		[Fact]
		public void DialogEventBusOpensAndClosesDialogsByNameAndAllAtOnce() {
			Game.Fresh();
			// The bus object stays inactive while it is built, and it is activated after its
			// Dialogs list is set.
			GameObject bus = Go("Dialogs", (Transform)null, false);
			Dialog a = Build<Dialog>("DialogA", typeof(FunctionTweenDialogAnimator), bus);
			Dialog b = Build<Dialog>("DialogB", typeof(FunctionTweenDialogAnimator), bus);
			Set(Add<DialogEventBus>(bus), "Dialogs", new List<GameObject> { a.gameObject, b.gameObject });
			bus.SetActive(true);

			DialogEventBus.OpenDialog("DialogA");
			// An unknown name is ignored without raising an error.
			DialogEventBus.OpenDialog("NoSuchDialog");
			Game.Wait(0.6f);
			Assert.True(a.gameObject.activeSelf);
			Assert.False(b.gameObject.activeSelf);
			DialogEventBus.CloseDialog("DialogA");
			Game.Wait(0.6f);
			Assert.False(a.gameObject.activeSelf);

			DialogEventBus.OpenDialog("DialogA");
			DialogEventBus.OpenDialog("DialogB");
			Game.Wait(0.6f);
			DialogEventBus.CloseAllDialogs();
			Game.Wait(0.6f);
			Assert.False(a.gameObject.activeSelf);
			Assert.False(b.gameObject.activeSelf);

			DialogEventBus.CloseAllDialogs();
			Game.Wait(0.6f);
			DialogEventBus.OpenDialog("DialogB");
			Game.Wait(1.5f);
			// Closing all dialogs while they are all closed must not stop the next open from
			// sticking.
			Assert.True(b.gameObject.activeSelf, "a dialog closed while closed opens again and stays open");

			bus.SetActive(false);
			// Disabling the bus clears the static OpenDialog delegate.
			Assert.Null(DialogEventBus.OpenDialog);
			Game.NoErrors();
		}

		[Fact]
		public void OrientationSwapShowsTheCopyThatFitsAndSwapsWithoutTheOpenAnimation() {
			Game.Fresh();
			GameObject go = Go("Swap", (Transform)null, false);
			var portrait = Build<OrientationSwapSingleDialog>("Portrait", typeof(FunctionTweenDialogAnimator), go);
			var land = Build<OrientationSwapPagedDialog>("Landscape", typeof(FunctionTweenDialogAnimator), go);
			Set(land, "PagePrefabs", new[] { Page("A") });
			OrientationSwapManager m = Add<OrientationSwapManager>(go);
			Set(m, "PortraitDialog", portrait);
			Set(m, "LandscapeDialog", land);
			go.SetActive(true);
			// The bus lists the Swap object, so opening "Swap" by name goes to the swap manager.
			Set(Add<DialogEventBus>(Go("Bus")), "Dialogs", new List<GameObject> { go });
			List<string> logP = Events(portrait), logL = Events(land);

			Input.deviceOrientation = DeviceOrientation.Portrait;
			DialogEventBus.OpenDialog("Swap");
			Game.Wait(0.6f);
			Assert.True(portrait.gameObject.activeSelf);
			Assert.False(land.gameObject.activeSelf);
			Assert.Equal(new[] { "opening", "open" }, logP);

			Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
			Game.Wait(0.6f);
			Assert.False(portrait.gameObject.activeSelf);
			Assert.True(land.gameObject.activeSelf);
			// The landscape copy raises "opening" but not "open", because the swap skips the open
			// animation.
			Assert.Equal(new[] { "opening" }, logL);

			DialogEventBus.CloseDialog("Swap");
			Game.Wait(0.6f);
			// Closing the landscape copy dismisses it as a cancel.
			Assert.Equal(new[] { "opening", "cancel", "close" }, logL);
			Input.deviceOrientation = DeviceOrientation.Portrait;
			Game.Wait(0.2f);
			// After closing, an orientation change brings neither copy back.
			Assert.False(portrait.gameObject.activeSelf || land.gameObject.activeSelf);
			Game.NoErrors();
		}
	}
}
