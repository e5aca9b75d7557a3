// Scene Preload (0): the managers on a DontDestroyOnLoad root, and the global UI canvas whose
// GlobalUserInterfaceController creates each scene's interface (loading screen, terms of service and the
// UserInterfaceController with the HUD and the menus, all kept across scenes).
using System.Collections.Generic;
using DoozyUI;
using QuadeRex;
using UnityEngine;
using static VideoPokerApp.Kit;
using GUIC = QuadeRex.GlobalUserInterfaceController;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void BuildPreload() {
			GameObject managers = new GameObject("Managers");
			Add<DontDestroyOnLoad>(managers);
			// The GameConstantsController is looked up, not added, so this line depends on one
			// already being on Managers once Preload has been added.
			Add<Preload>(managers).GetComponent<GameConstantsController>().jsonConstants = Config("game-constants.json");
			PlayerManager player = Add<PlayerManager>(managers);
			// The balance and social profile managers share the Managers object and are handed to
			// PlayerManager.
			Set(player, "_balanceManager", Add<BalanceManager>(managers));
			Set(player, "_socialProfileManager", Add<SocialProfileManager>(managers));
			Add<ConfigManager>(managers).SocialSettings = ScriptableObject.CreateInstance<SocialSettings>();
			UnlockablesController unlockables = Add<UnlockablesController>(managers);
			unlockables._unlockablesConfig = Config("unlockables.json");
			Set(unlockables, "UnlockableDataSetups", UnlockableSetups(managers));
			Add<SceneLoader>(managers);
			Add<GameManager>(managers);
			// GameManager is added one line earlier so that GetComponent finds it here.
			Add<PauseController>(managers).thisGameController = managers.GetComponent<GameManager>();
			Add<MusicPlayerWeb>(managers);
			Set(Add<BaseGameAudioPlayer>(managers), "Music", AudioClip.Named("lobby-music"));
			AdManager ads = Add<AdManager>(managers);
			// Two ad zones and the app id are handed to AdManager as fixed strings.
			Set(ads, "ZoneIDs", new[] { "vz-adbreak", "vz-bustout" });
			Set(ads, "AppID", "app-videopoker");

			GameObject canvas = Go("GlobalUI");
			Add<Canvas>(canvas);
			GUIC guic = Add<GUIC>(canvas);
			// Only the Preload scene carries interface elements, and because each is persistent
			// they stay across scenes. MainMenu and BigSpin add none, and Gameplay adds only the
			// unlock fanfare.
			Set(guic, "SceneUserInterfaces", new List<GUIC.SceneUserInterfaceView> {
				SceneUI(GameScenes.Preload, Element("LoadingScreen", LoadingScreen()), Element("TermsOfService", TermsOfService()),
					Element("UserInterfaces", UserInterfaces()), Element("FirebaseSyncBlockerUI", FirebaseSyncBlocker())),
				SceneUI(GameScenes.MainMenu), SceneUI(GameScenes.BigSpin), SceneUI(GameScenes.Gameplay, Element("UnlockUI", UnlockFanfare())),
			});
		}

		/// <summary>
		/// SceneName is the enum member's name, for example "MainMenu", the same string
		/// Scenes.Register uses for that scene.
		/// </summary>
		static GUIC.SceneUserInterfaceView SceneUI(GameScenes scene, params GUIC.SceneUserInterfaceElementView[] elements) =>
			new GUIC.SceneUserInterfaceView { SceneName = scene.ToString(), Scene = scene, SceneUIElements = elements };
		/// <summary>
		/// Every element is built the same way: a persistent prefab with an empty tag.
		/// </summary>
		static GUIC.SceneUserInterfaceElementView Element(string name, GameObject prefab) =>
			new GUIC.SceneUserInterfaceElementView { name = name, SceneUIElements = prefab, isPersistent = true, elementType = GUIC.ElementType.PREFAB, elementTag = "" };

		/// <summary>The texts of each unlockable (tokens: #amount, #hands, #BigSpinCost, #…MinBet).</summary>
		static List<UnlockablesController.UnlockableDataSetup> UnlockableSetups(GameObject managers) {
			var setups = new List<UnlockablesController.UnlockableDataSetup>();
			void Setup(UnlockablesController.UNLOCKTYPES type, string title, string minBetToken) {
				UnlockableData data = Add<UnlockableData>(Go("Unlockable " + type, managers));
				data.winReqTexts = new[] { "Win", "#amount", "more", "#hands", "to unlock" };
				// Only the Big Spin entry, recognised by its "#BigSpinCost" token, reads "Cost:"
				// and "Spin for"; the others read "Min bet:". For Deuces Wild the fanfare texts
				// are "Deuces Wild", a second text starting "unlocked!" and ending "Min bet:", and
				// "#DeucesWildMinBet".
				data.unlockedTexts = new[] { minBetToken == "#BigSpinCost" ? "Cost:" : "Min bet:", minBetToken };
				data.fanfareTexts = new[] { title, "unlocked!\\n" + (minBetToken == "#BigSpinCost" ? "Spin for" : "Min bet:"), minBetToken };
				setups.Add(new UnlockablesController.UnlockableDataSetup { UnlockableType = type, UnlockableData = data });
			}
			Setup(UnlockablesController.UNLOCKTYPES.bigspin, "Big Spin", "#BigSpinCost");
			Setup(UnlockablesController.UNLOCKTYPES.deuceswild, "Deuces Wild", "#DeucesWildMinBet");
			Setup(UnlockablesController.UNLOCKTYPES.doublebonus, "Double Bonus", "#DoubleBonusMinBet");
			Setup(UnlockablesController.UNLOCKTYPES.aceseights, "Aces and Eights", "#AcesEightsMinBet");
			Setup(UnlockablesController.UNLOCKTYPES.deucesjokerwild, "Deuces and Jokers Wild", "#DeucesJokersWildsMinBet");
			return setups;
		}

		static GameObject LoadingScreen() {
			GameObject p = Prefab("LoadingScreen");
			// Unlike the dialogs, the loading screen passes false as Elem's last argument.
			Elem(p, "UserInterfaces", "LoadingScreen", false);
			Add<LoadingScreenUI>(p);
			Label("TextLoading", p, "Loading...");
			return p;
		}

		/// <summary>The profile sync messages, shown and hidden through FirebaseSyncBlockerUI's static events.</summary>
		static GameObject FirebaseSyncBlocker() {
			// There is no close button here; the dialog holds only the sync text.
			GameObject p = Dialog("FirebaseSyncBlockerUI", out FirebaseSyncBlockerUI blocker, null);
			Set(blocker, "_LoadingText", Label("TextSync", p));
			return p;
		}

		static GameObject TermsOfService() {
			// With no X, Accept is the only one of this dialog's buttons that hides it and the
			// veil.
			GameObject p = Dialog("TermsOfService", out TermsOfServiceUI terms, null);
			Label("TextTitle", p, "Terms of Service");
			Label("TextBody", p, "Please review and accept our Terms of Service and Privacy Policy to play.");
			// Each link label is a child of its button, and the TermsOfServiceUI field gets that
			// label.
			Set(terms, "URL_Terms_Text", Label("TextTerms", UIBtn("ButtonTerms", p, null, terms, "OnClick_View_Terms").gameObject, "Terms of Service"));
			Set(terms, "URL_PrivacyPolicy_Text", Label("TextPrivacy", UIBtn("ButtonPrivacy", p, null, terms, "OnClick_View_PrivacyPolicy").gameObject, "Privacy Policy"));
			Nav(UIBtn("ButtonAccept", p, "ACCEPT", terms, "OnClick_AcceptTerms"), null, "TermsOfService", "BlackVeil");
			return p;
		}
	}
}
