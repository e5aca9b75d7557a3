// The UserInterfaceController prefab and the global interface it instances: HUD, veil, how to play,
// settings, more games, welcome, confirm, social login and profile (each a hidden DoozyUI element of the
// category "UserInterfaces" until something shows it).
using System.Collections.Generic;
using DoozyUI;
using QuadeRex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		/// <summary>
		/// Each sub-interface is built when its argument is evaluated, before Set hands it to the
		/// named field of the UserInterfaceController. The nine interfaces are therefore built in
		/// the order listed, and each is a separate prefab held only through that field.
		/// </summary>
		static GameObject UserInterfaces() {
			GameObject p = Prefab("UserInterfaces");
			UserInterfaceController uic = Add<UserInterfaceController>(p);
			Set(uic, "HUDRef", HUD());
			Set(uic, "VeilManagerRef", Veil());
			Set(uic, "HowToPlayUIRef", HowToPlay());
			Set(uic, "SettingsUIRef", Settings());
			Set(uic, "MoreGamesUIRef", MoreGames());
			Set(uic, "WelcomeUIRef", Welcome());
			Set(uic, "ConfirmUIRef", Confirm());
			Set(uic, "SocialLoginUIRef", SocialLogin());
			Set(uic, "ProfileUIRef", Profile());
			return p;
		}

		/// <summary>A hidden dialog of the global interface with its close button (which hides it and the veil).</summary>
		static GameObject Dialog<T>(string name, out T ui, string closeMethod = "OnButtonClick_Close") where T : Component {
			GameObject p = Prefab(name);
			Elem(p, "UserInterfaces", name, true);
			ui = Add<T>(p);
			// Only a non-null closeMethod gets the X button. Welcome, SocialLogin,
			// FirebaseSyncBlocker and TermsOfService pass null and either add their own way out or
			// have none. The button shows nothing and hides both this dialog, by name, and
			// BlackVeil.
			if (closeMethod != null) Nav(UIBtn("ButtonClose", p, "X", ui, closeMethod), null, name, "BlackVeil");
			return p;
		}

		static GameObject HUD() {
			GameObject p = Prefab("HUD");
			Elem(p, "UserInterfaces", "HUD", true);
			HUD hud = Add<HUD>(p);
			// The utility button list starts empty rather than unset.
			Set(hud, "_hudUtilityButtons", new List<RectTransform>());

			GameObject banner = Prefab("SpriteBanner");
			Add<Image>(banner).sprite = Sprite.Placeholder("banner-video-poker");
			Set(hud, "SpriteBannerRef", banner);

			GameObject dropButton = Prefab("ButtonDropDown");
			Add<Image>(dropButton);
			UIButton drop = Add<UIButton>(dropButton);
			// One click drives two listeners: the menu's OnButtonClick, and then the PlaySFX
			// component playing the "menu-open" clip set just above.
			drop.OnClick.AddPersistentListener(Add<ButtonDropDownMenu>(dropButton), "OnButtonClick");
			PlaySFX sfx = Add<PlaySFX>(dropButton);
			Set(sfx, "Sound", AudioClip.Named("menu-open"));
			drop.OnClick.AddPersistentListener(sfx, "PlaySound");
			Label("Text", dropButton, "MENU");
			Set(hud, "ButtonDropDownRef", dropButton);

			// Two menus are built from the same builder. Only the in-game one passes true and gets
			// the extra How To Play item.
			Set(hud, "MenuDropDownRef", DropDownMenu("MenuDropDown", false));
			Set(hud, "MenuDropInGameRef", DropDownMenu("MenuDropInGame", true));

			GameObject balance = Prefab("BalanceWidget");
			BalanceWidget widget = Add<BalanceWidget>(balance);
			Set(widget, "TextBalance", Label("TextBalance", balance, "0"));
			widget.DefaultSourcePosition = Go("ChipSource", balance).transform;
			widget.DefaultDestinationPosition = Go("ChipDestination", balance).transform;
			// Balance display: the widget sits at the top of the screen; its chips fly to it from the middle.
			balance.transform.localPosition = new Vector3(-260f, 330f, 0f);
			// Placing ChipSource at (260, -330) inside a widget that sits at (-260, 330) cancels
			// the offset: -260 + 260 = 0 and 330 − 330 = 0. The chips therefore start at the
			// origin of the widget's parent.
			widget.DefaultSourcePosition.localPosition = new Vector3(260f, -330f, 0f);
			GameObject effect = Go("ChipEffect", balance);
			widget.ChipEffect = Add<UIEffect>(effect);
			widget.ChipEffect.targetParticleSystem = Add<ParticleSystem>(effect);
			widget.AnimationTime = 1f;
			Set(hud, "BalanceWidgetRef", balance);

			GameObject social = Prefab("SocialWidget");
			SocialProfilePictureWidget pic = Add<SocialProfilePictureWidget>(social);
			// The signed-in picture is a button that opens the profile screen.
			GameObject picture = Go("ButtonProfilePic", social);
			Set(pic, "ImageProfilePic", Add<RawImage>(picture));
			UIButton profile = Add<UIButton>(picture);
			// The RawImage added two lines earlier is already on the object, so GetComponent finds
			// it and it becomes the button's target graphic.
			profile.Button.targetGraphic = picture.GetComponent<RawImage>();
			// The click both navigates to ProfileUI and calls the widget's own ShowProfileUI.
			Nav(profile, "ProfileUI").OnClick.AddPersistentListener(pic, "ShowProfileUI");
			Set(pic, "SpriteDefaultPic", Img("SpriteDefaultPic", social, "profile-default").gameObject);
			// The widget keeps the login button's GameObject, not the UIButton, while the button
			// itself navigates to SocialLoginUI.
			Set(pic, "ButtonLogin", Nav(UIBtn("ButtonLogin", social, "LOGIN"), "SocialLoginUI").gameObject);
			Set(pic, "TextProfileName", Label("TextProfileName", social));
			Set(hud, "SocialWidgetRef", social);
			return p;
		}

		/// <summary>The drop-down menu: each item logs through DropDownUI and opens its screen.</summary>
		static GameObject DropDownMenu(string name, bool inGame) {
			GameObject p = Prefab(name);
			Elem(p, "UserInterfaces", name, true);
			DropDownUI menu = Add<DropDownUI>(p);
			// Each item calls its DropDownUI handler, shows its screen and hides this menu by
			// name. The how-to-play entry exists only in the in-game menu.
			if (inGame) Nav(UIBtn("ButtonHowToPlay", p, "HOW TO PLAY", menu, "OnItemMenuClick_HowToPlay"), "HowToPlayUI", name);
			Nav(UIBtn("ButtonStatistics", p, "STATISTICS", menu, "OnItemMenuClick_Statistics"), "ProfileUI", name);
			Nav(UIBtn("ButtonSettings", p, "SETTINGS", menu, "OnItemMenuClick_Settings"), "SettingsUI", name);
			Nav(UIBtn("ButtonMoreGames", p, "MORE GAMES", menu, "OnItemMenuClick_Moregames"), "MoreGamesUI", name);
			// Each screen opens over the veil (its close, and a more-games click, hide it again).
			foreach (UIButton item in p.GetComponentsInChildren<UIButton>(true)) item.navigationPointerData.show.Add(new NavigationPointer("UserInterfaces", "BlackVeil"));
			return p;
		}

		static GameObject Veil() {
			GameObject p = Prefab("BlackVeil");
			Elem(p, "UserInterfaces", "BlackVeil", true);
			Add<VeilManager>(p);
			// The QueryBlocker is a child with its own UIElement in the same category, so it is
			// shown and hidden separately from the veil.
			Elem(Go("QueryBlocker", p), "UserInterfaces", "QueryBlocker", true);
			return p;
		}

		static GameObject HowToPlay() {
			// Unlike the other dialogs, this one wires its X to OnButtonClose_Click.
			GameObject p = Dialog("HowToPlayUI", out HowToPlayUI ui, "OnButtonClose_Click");
			Label("TextTitle", p, "HOW TO PLAY");
			GameObject scroll = Go("ScrollList", p);
			Add<ScrollRect>(scroll);
			HorizontalScrollSnap snap = Add<HorizontalScrollSnap>(scroll);
			// Page1 and Page2 each get a Text label. The count of 2 here must agree with numPages
			// below, or the page info and the snap will disagree.
			for (int i = 1; i <= 2; i++) Label("Text", Go("Page" + i, scroll));
			// Each page change the snap reports goes to HowToPlayUI.OnHelpPageChanged.
			snap.OnSelectionPageChangedEvent.AddPersistentListener(ui, "OnHelpPageChanged");
			Set(ui, "ScrollListContentRef", scroll);
			Set(ui, "scrollRect", scroll.GetComponent<ScrollRect>());
			Set(ui, "textPageInfo", Label("TextPageInfo", p));
			Set(ui, "numPages", 2);
			// The previous and next arrows call the snap directly, and the page change then
			// reaches the UI through the listener above.
			UIBtn("ButtonPrevious", p, "<", snap, "PreviousScreen");
			UIBtn("ButtonNext", p, ">", snap, "NextScreen");
			return p;
		}

		static GameObject Settings() {
			GameObject p = Dialog("SettingsUI", out SettingsUI ui);
			Label("TextTitle", p, "SETTINGS");
			// Listener names are built from the toggle's name. For example, "ToggleMusic" wires
			// ToggleMusicOn and ToggleMusicOff, so SettingsUI must have a pair of methods for each
			// of the three toggles.
			UIToggle Toggle(string name, string label) {
				GameObject go = Go(name, p);
				UIToggle t = Add<UIToggle>(go);
				t.OnToggleOn.AddPersistentListener(ui, name + "On");
				t.OnToggleOff.AddPersistentListener(ui, name + "Off");
				Label("Text", go, label);
				return t;
			}
			Set(ui, "ToggleMusic", Toggle("ToggleMusic", "MUSIC"));
			Set(ui, "ToggleSound", Toggle("ToggleSound", "SOUND"));
			Set(ui, "ToggleNotifs", Toggle("ToggleNotifs", "NOTIFICATIONS"));
			return p;
		}

		static GameObject MoreGames() {
			GameObject p = Dialog("MoreGamesUI", out MoreGamesUI ui);
			Label("TextTitle", p, "MORE GAMES");
			// The game button is built as its own prefab, not under the dialog, and the UI only
			// receives it through ButtonGameRef.
			GameObject button = Prefab("ButtonGame");
			Add<UIButton>(button).Button.targetGraphic = Add<Image>(button);
			MoreGamesButton game = Add<MoreGamesButton>(button);
			Add<ScaleListGrid>(button);
			game.LoadingBackgroundImage = Img("LoadingBackground", button).gameObject;
			game.LoadingBackgroundLabel = Label("TextGameName", button);
			GameObject scroll = Go("ScrollList", p);
			ScrollRect rect = Add<ScrollRect>(scroll);
			rect.content = Go("Content", scroll).GetComponent<RectTransform>();
			rect.verticalScrollbar = Add<Scrollbar>(Go("Scrollbar", scroll));
			Set(ui, "ButtonGameRef", button);
			Set(ui, "ScrollListContentRef", rect.content.gameObject);
			Set(ui, "scrollRect", rect);
			// The list configuration comes from more-games-gp.json through Config.
			Set(ui, "ConfigGP", Config("more-games-gp.json"));
			ui.fallbackTextures = new List<Texture2D>();
			// Three 1×1 textures are added, told apart only by their names: blackjack, solitaire
			// and slots.
			foreach (string icon in new[] { "blackjack", "solitaire", "slots" }) ui.fallbackTextures.Add(new Texture2D(1, 1) { name = icon });
			return p;
		}

		static GameObject Welcome() {
			// There is no X. Collect is the only button: it awards the free chips and then hides
			// the dialog and the veil.
			GameObject p = Dialog("WelcomeUI", out WelcomeUI ui, null);
			Label("TextTitle", p, "WELCOME!");
			ui.TextChipAmtObj = Label("TextChipAmount", p, "Here are your free chips: ");
			Nav(UIBtn("ButtonCollect", p, "COLLECT", ui, "AwardFreeChips"), null, "WelcomeUI", "BlackVeil");
			return p;
		}

		static GameObject Confirm() {
			GameObject p = Dialog("ConfirmUI", out ConfirmUI ui);
			// the text is switched on as the dialog shows, so that ReturnToLobbyMediator.OnEnable words it
			GameObject text = Label("TextConfirm", p, "Quit to Lobby?").gameObject;
			text.SetActive(false);
			// The mediator is given the label's TextMeshProUGUI, the component it words when it
			// enables.
			Set(Add<MimeBex.ReturnToLobbyMediator>(text), "Text", text.GetComponent<TMPro.TextMeshProUGUI>());
			p.GetComponent<UIElement>().OnInAnimationsStart.AddPersistentListener(text, "SetActive", true);
			// Turning the text off again once the dialog has animated out means the next showing
			// re-activates it, so OnEnable runs on every showing and not just the first.
			p.GetComponent<UIElement>().OnOutAnimationsFinish.AddPersistentListener(text, "SetActive", false);
			Nav(UIBtn("ButtonConfirm", p, "YES", ui, "ConfirmQuit"), null, "ConfirmUI", "BlackVeil");
			return p;
		}

		static GameObject SocialLogin() {
			// The dialog (HUD, profile screen, unlock upsell) hides itself and the veil when login starts.
			GameObject p = Dialog("SocialLoginUI", out SocialLoginUIDialog ui, null);
			// This X has no listener, so it only hides the dialog and the veil.
			Nav(UIBtn("ButtonClose", p, "X"), null, "SocialLoginUI", "BlackVeil");
			Label("TextTitle", p, "Log in to save your progress and play with friends!");
			// The login button is handed to the dialog without any listener or navigation here.
			ui.loginButton = UIBtn("ButtonLoginFacebook", p, "LOG IN WITH FACEBOOK");
			return p;
		}

		static GameObject Profile() {
			GameObject p = Dialog("ProfileUI", out ProfileUI ui, "OnButtonClose_Click");
			// Log In shows SocialLoginUI and hides the profile screen, while Log Out calls
			// ProfileUI.Logout with no navigation.
			Set(ui, "buttonLogin", Nav(UIBtn("ButtonLogin", p, "LOG IN"), "SocialLoginUI", "ProfileUI"));
			Set(ui, "buttonLogout", UIBtn("ButtonLogout", p, "LOG OUT", ui, "Logout"));
			Set(ui, "textUsername", Label("TextUsername", p));
			Set(ui, "imageUser", Add<RawImage>(Go("ImageUser", p)));
			Set(ui, "defaultimageUser", Add<RawImage>(Go("ImageDefaultUser", p)));
			Label("LabelWins", p, "Wins"); Set(ui, "textWins", Label("TextWins", p));
			Label("LabelLosses", p, "Losses"); Set(ui, "textLosses", Label("TextLosses", p));
			// The Bonus Jackpots value goes into the field named textBlackjacks.
			Label("LabelJackpots", p, "Bonus Jackpots"); Set(ui, "textBlackjacks", Label("TextJackpots", p));
			Label("LabelWinnings", p, "Winnings"); Set(ui, "textWinnings", Label("TextWinnings", p));
			return p;
		}
	}
}
