// The daily bonus the lobby holds: DailyBonusController with its config, DailyBonusView (hidden by its
// CanvasGroup until the controller fills it) with the day and friend fields, the login popup, the query
// blocker, spin and close buttons, and the DailyReturnUI panel that shows the total and collects it.
// DailyWheel is left empty: the view then spins the lobby's one BigSpinController, the free bust-out
// wheel (BustOutParts.cs), as BustOutManager also finds it; a second one would answer every spin too.
using DoozyUI;
using QuadeRex;
using UnityEngine;
using UnityEngine.UI;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void AddDailyBonus(GameObject canvas) {
			Add<DailyBonusController>(Go("DailyBonusController", canvas)).DailyConfig = Config("daily-bonus.json");

			GameObject go = Go("DailyBonus", canvas);
			DailyBonusView view = Add<DailyBonusView>(go);
			view.ThisCanvas = Add<CanvasGroup>(go);
			view.useRunTimeInstantiating = true;
			view.FRIENDSSTRING = " FRIEND";
			Label("TextTitle", go, "DAILY BONUS");

			GameObject days = Go("Days", go);
			view._DailyBonusRootRef = days.transform;
			view._DailyBonusLayout = Add<VerticalLayoutGroup>(days);
			view._DailyBonusRef = DailyFieldPrefab();
			GameObject friends = Go("Friends", go);
			view._DailySocialBonusRootRef = friends.transform;
			view._DailySocialBonusLayout = Add<VerticalLayoutGroup>(friends);
			view._DailySocialBonusCanvasGroup = Add<CanvasGroup>(friends);
			view._DailySocialBonusRef = view._DailyBonusRef;

			GameObject popup = Go("SocialLoginPopup", go);
			view._socialLoginPopup = Elem(popup, "DailyBonus", "SocialLoginPopup", true);
			Label("Text", popup, "Log in for a friend bonus");
			view._socialLoginButton = Btn("ButtonLoginDaily", popup, "LOGIN");
			view._queryBlocker = Go("QueryBlocker", go, false);
			Label("Text", view._queryBlocker, "PLEASE WAIT...");

			view.SpinButton = Btn("ButtonSpin", go, "SPIN");
			view.SpinButtonRef = Elem(view.SpinButton.gameObject, "DailyBonus", "ButtonSpin", true);
			view.CloseButton = Btn("ButtonClose", go, "X", view, "EndSequenceDailyBonus");
			view.CloseButtonRef = Elem(view.CloseButton.gameObject, "DailyBonus", "ButtonClose", true);

			GameObject p = Go("DailyReturnUI", canvas);
			Elem(p, "UserInterfaces", "DailyReturnUI", true);
			DailyReturnUI ui = Add<DailyReturnUI>(p);
			Label("TextTitle", p, "DAILY BONUS");
			Set(ui, "TextWinAmount", Label("TextWinAmount", p));
			Set(ui, "ButtonCollect", UIBtn("ButtonCollect", p, "COLLECT", ui, "CollectReward"));
			Set(view, "_dailyReturnUI", ui);
		}

		/// <summary>One day (or friend) field: title and reward texts, background, a glow shown on the active one.</summary>
		static DailyBonusFieldView DailyFieldPrefab() {
			GameObject p = Prefab("DailyBonusField");
			DailyBonusFieldView f = Add<DailyBonusFieldView>(p);
			f.DaySpriteBackground = Add<Image>(p);
			f.DaySpriteBackground.sprite = Sprite.Placeholder("daily-field");
			f.ActiveDayColor = new Color(1f, 0.85f, 0.2f, 1f);
			f.UpperLabelText = Label("TextDay", p);
			f.MainInfoLabelText = Label("TextReward", p);
			f.ActiveDayGlowGB = Img("SpriteGlow", p, "daily-field-glow").gameObject;
			f.ActiveDayGlowGB.SetActive(false);
			f.UIElement = Elem(p, "DailyBonus", "DailyBonusField", false);
			return f;
		}
	}
}
