// The bust-out objects the lobby and the table hold: BustOutManager, the BustOutUI panel with its two
// BustOutDialogs (free chips the first time, the wheel after), and the free bust-out wheel (the Big Spin's
// BigSpinController, which runs in bust-out mode outside scene 2).
using DoozyUI;
using EldaTra;
using QuadeRex;
using UnityEngine;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void AddBustOut(GameObject canvas) {
			Add<BustOutManager>(Go("BustOutManager", canvas));
			SpinWheel("BustOutWheel", canvas);

			GameObject p = Go("BustOutUI", canvas);
			Elem(p, "UserInterfaces", "BustOutUI", true);
			BustOutUI ui = Add<BustOutUI>(p);
			GameObject free = BustOutDialog("BustOutDialogFreeChips", p, ui, "OUT OF CHIPS!", "COLLECT");
			Set(ui, "BustOutDialogFreeChips", free);
			Set(ui, "TextChipAmt", Label("TextChipAmount", free.transform.Find("Panel").gameObject, "Here are some free chips: "));
			Set(ui, "BustDialogSpinForChips", BustOutDialog("BustDialogSpinForChips", p, ui, "OUT OF CHIPS! Spin the wheel for free chips", "SPIN"));
		}

		/// <summary>A dialog (inactive until BustOutUI picks it) whose button pays through BustOutUI, closes it and hides the panel and veil.</summary>
		static GameObject BustOutDialog(string name, GameObject parent, BustOutUI ui, string title, string button) {
			GameObject go = Go(name, parent, false);
			BustOutDialog dialog = Add<BustOutDialog>(go);
			FunctionTweenDialogAnimator anim = Add<FunctionTweenDialogAnimator>(go);
			Set(dialog, "Shade", Img("Shade", go));
			GameObject panel = Go("Panel", go);
			Set(anim, "MotionContainer", panel.transform);
			Transform At(string anchor, float y) { Transform t = Go(anchor, go).transform; t.localPosition = new Vector3(0f, y, 0f); return t; }
			Set(anim, "InTweenStartAnchor", At("InAnchor", -800f));
			Set(anim, "OutTweenEndAnchor", At("OutAnchor", 900f));
			Set(anim, "TweenInType", FunctionTweenDialogAnimator.TWEEN_TYPE.BACK_OUT);
			Set(anim, "TweenOutType", FunctionTweenDialogAnimator.TWEEN_TYPE.BACK_IN);
			Label("TextTitle", panel, title);
			UIButton b = Nav(UIBtn("ButtonBustOut", panel, button, ui, "AwardFreeChips"), null, "BustOutUI", "BlackVeil");
			b.OnClick.AddPersistentListener(dialog, "CloseBustOutDialog");
			return go;
		}
	}
}
