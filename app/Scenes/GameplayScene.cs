// Scene Gameplay (3): the video poker table of the machine chosen in the lobby (GameIdSetter reads it),
// with its pay table, cards, bet and deal controls, both bonus games and the helping hand; and the unlock
// fanfare that the global interface adds for this scene.
using System.Collections.Generic;
using DoozyUI;
using MimeBex;
using QuadeRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static VideoPokerApp.Kit;
using KeyAction = MimeBex.GameKeyboardManager.ButtonToAction;

namespace VideoPokerApp {
	public static partial class Scenes {
		/// <summary>
		/// Order matters: entry i lines up with card back i and pay-line variant i, so a new
		/// machine must be added at the same place in both.
		/// </summary>
		static readonly string[] Machines = { "jacks-or-better", "deuces-wild", "double-bonus", "aces-and-eights", "deuces-and-jokers-wild" };
		/// <summary>
		/// Five entries, the first is bigspin and not a machine; the order sets the next-unlock
		/// entries and the fanfare roots.
		/// </summary>
		static readonly UnlockablesController.UNLOCKTYPES[] Unlocks = { UnlockablesController.UNLOCKTYPES.bigspin, UnlockablesController.UNLOCKTYPES.deuceswild,
			UnlockablesController.UNLOCKTYPES.doublebonus, UnlockablesController.UNLOCKTYPES.aceseights, UnlockablesController.UNLOCKTYPES.deucesjokerwild };

		static void BuildGameplay() {
			// The managers share one root object outside any canvas.
			GameObject managers = new GameObject("GameplayManagers");
			Set(Add<GameTypeManager>(managers), "GameTypeConfig", Config("rules-variants-payout.json"));
			Set(Add<BonusGameManager>(managers), "BonusGameConfigAsset", Config("bonus-game-config.json"));
			Set(Add<GameIdSetter>(managers), "overrideEditor", true);
			Add<BetManager>(managers);
			Add<GameStateManager>(managers);
			Add<HiLoBonusGameManager>(managers);
			Add<HighCardBonusGameManager>(managers);
			Set(Add<AICardConfig>(managers), "AICardConfigModelJson", Config("ai-card-config.txt"));
			var keys = new List<KeyAction>();
			void Bind(GameKeyboardManager.ACTION a, KeyCode k) => keys.Add(new KeyAction { action = a, key = k });
			// Relies on consecutive enum values on both sides: i = 2 binds CARD3 to Alpha3, and
			// the loop covers CARD1 to CARD5 on keys 1 to 5.
			for (int i = 0; i < 5; i++) Bind(GameKeyboardManager.ACTION.CARD1 + i, KeyCode.Alpha1 + i);
			Bind(GameKeyboardManager.ACTION.DEAL, KeyCode.Space);
			Bind(GameKeyboardManager.ACTION.BONUS, KeyCode.B);
			Bind(GameKeyboardManager.ACTION.HIGHER, KeyCode.UpArrow);
			Bind(GameKeyboardManager.ACTION.LOWER, KeyCode.DownArrow);
			Bind(GameKeyboardManager.ACTION.INCRBET, KeyCode.Plus);
			Bind(GameKeyboardManager.ACTION.DECRBET, KeyCode.Minus);
			Set(Add<GameKeyboardManager>(managers), "buttonActions", keys.ToArray());

			GameObject canvas = Go("TableCanvas");
			Add<Canvas>(canvas);
			// The lobby button gets no listener; its navigation only shows ConfirmUI and BlackVeil
			// and hides nothing.
			UIBtn("ButtonLobby", canvas, "LOBBY").navigationPointerData.show = new List<NavigationPointer> {
				new NavigationPointer("UserInterfaces", "ConfirmUI"), new NavigationPointer("UserInterfaces", "BlackVeil") };
			PayoutTable(canvas);
			// CardLayoutManager gets the card template, not cards.
			Set(Add<CardLayoutManager>(Go("Cards", canvas)), "CardPrefab", CardPrefab());

			GameObject result = Go("HandResult", canvas);
			HandResultMediator hand = Add<HandResultMediator>(result);
			Set(hand, "ResultTextField", Label("TextResult", result));
			Set(hand, "ResultDisplay", Elem(result, "Gameplay", "HandResult", true));
			Set(hand, "SFXWin", "hand-win"); Set(hand, "SFXBust", "hand-bust"); Set(hand, "SFXJackpot", "bonus-jackpot");

			GameObject bet = Go("BetControls", canvas);
			// The bet controls' CanvasGroup serves as their shade.
			Set(Add<BetAmountUIShadeMediator>(bet), "Shade", Add<CanvasGroup>(bet));
			Label("LabelBet", bet, "BET");
			TextMeshProUGUI betText = Label("TextBet", bet);
			// The display sits on the bet text object; the three bet buttons call it through
			// scene-set listeners.
			BetAmountDisplay betDisplay = Add<BetAmountDisplay>(betText.gameObject);
			Btn("ButtonBetDown", bet, "-", betDisplay, "DecrementBet");
			Btn("ButtonBetUp", bet, "+", betDisplay, "IncrementBet");
			Btn("ButtonBetMax", bet, "MAX BET", betDisplay, "MaxBet");

			// Made without a label or target, since the listener needs the mediator added next,
			// and the DEAL label is added afterwards as the mediator's text field.
			UIButton deal = UIBtn("ButtonDeal", canvas);
			DealButtonMediator dealer = Add<DealButtonMediator>(deal.gameObject);
			deal.OnClick.AddPersistentListener(dealer, "OnButtonPress");
			Set(dealer, "ButtonCG", Add<CanvasGroup>(deal.gameObject));
			Set(dealer, "ButtonText", Label("Text", deal.gameObject, "DEAL"));
			// Unlike the bonus button, the deal button is not hidden at start.
			dealer.ButtonDisplay = Elem(deal.gameObject, "Gameplay", "ButtonDeal", false);
			dealer.ButtonElement = deal;
			// The same "deal" sound name is set both as the button's click sound and as the
			// mediator's deal effect.
			deal.onClickSound = "deal";
			Set(dealer, "SFXDeal", "deal"); Set(dealer, "SFXCashOut", "cash-out");

			UIButton bonus = UIBtn("ButtonBonus", canvas);
			BonusGameButtonMediator offer = Add<BonusGameButtonMediator>(bonus.gameObject);
			bonus.OnClick.AddPersistentListener(offer, "OnClick");
			// Hidden at start, until the mediator shows the offer.
			offer.bonusButton = Elem(bonus.gameObject, "Gameplay", "ButtonBonus", true);
			Set(offer, "bonusButtonText", Label("Text", bonus.gameObject, "BONUS"));

			GameObject bonusPanel = BonusPanel(canvas);
			// The mediator sits on the table canvas itself, enabling the bonus panel and disabling
			// the bet controls for a bonus game.
			BonusGameCanvasMediator bonusCanvas = Add<BonusGameCanvasMediator>(canvas);
			Set(bonusCanvas, "ObjectsToEnableForBonusGame", new List<GameObject> { bonusPanel });
			Set(bonusCanvas, "ObjectsToDisableForBonusGame", new List<GameObject> { bet });

			GameObject luck = Go("LuckDisplay", canvas);
			GameObject debug = Go("LuckDebug", luck);
			// The boost labels sit under LuckDebug, which is the container's object, while streak
			// and luck labels sit beside it under LuckDisplay.
			Set(Add<AICardDisplay>(luck), "infoDisplayContainers", new AICardDisplay.AIInfoDisplayContainer {
				thisGameobject = debug, TextStreak = Label("TextStreak", luck), TextLuck = Label("TextLuck", luck),
				TextDebugChance = Label("TextBoostChance", debug), TextDebugBoost = Label("TextBoost", debug) });

			GameObject next = Go("NextUnlock", canvas);
			UnlockableNextView nextView = Add<UnlockableNextView>(next);
			Image nextImage = Img("SpriteNextUnlock", next);
			// The label sits under the image, so hiding the image hides it as well.
			Label("LabelNextUnlock", nextImage.gameObject, "Wins to next unlock:");
			Set(nextView, "NextUnlockables_Image", nextImage);
			Set(nextView, "NextUnlockables_Text", Label("TextNextUnlock", nextImage.gameObject));
			var nextObjs = new List<UnlockableNextView.NextUnlockableViewObj>();
			foreach (UnlockablesController.UNLOCKTYPES t in Unlocks)
				nextObjs.Add(new UnlockableNextView.NextUnlockableViewObj { UnlockableType = t, UnlockableSprite = Sprite.Placeholder("unlock-" + t) });
			Set(nextView, "NextUnlockablesViewObj", nextObjs);

			// The table canvas also gets its own bust-out objects and ad warning.
			AddBustOut(canvas);
			AddAdWarning(canvas);

			// After the display it reports to (its Awake raises the streak event).
			Add<AICardHelper>(new GameObject("AICardHelper"));
		}

		/// <summary>Pay table: a line per hand (name and the pay of each of the five wagers) and the current wager's column mark.</summary>
		static void PayoutTable(GameObject canvas) {
			GameObject table = Go("PayoutTable", canvas);
			PayoutTableMediator pay = Add<PayoutTableMediator>(table);
			// Pay lines go under the RectTransform of an empty child.
			Set(pay, "PayoutLineFrame", Go("PayoutLines", table).GetComponent<RectTransform>());
			var marks = new List<GameObject>();
			// Five column marks, one for each wager from 1 to 5.
			for (int i = 1; i <= 5; i++) marks.Add(Label("HighlightColumn" + i, table, "*").gameObject);
			Set(pay, "BetAmountHighlights", marks);

			GameObject line = Prefab("PayoutLine");
			Add<Image>(line);
			PayoutLineMediator lineMediator = Add<PayoutLineMediator>(line);
			Set(lineMediator, "ComboName", Label("TextHand", line));
			var values = new List<TextMeshProUGUI>();
			for (int i = 1; i <= 5; i++) values.Add(Label("TextPay" + i, line));
			Set(lineMediator, "PayoutValueFields", values);
			var variants = new GameObject[Machines.Length];
			// Each variant template holds only an Image with that machine's pay-line sprite.
			for (int i = 0; i < Machines.Length; i++) {
				variants[i] = Prefab("PayoutLine-" + Machines[i]);
				Add<Image>(variants[i]).sprite = Sprite.Placeholder("payline-" + Machines[i]);
			}
			// The variants are passed in Machines order.
			Set(Add<ImageChangeByVariant>(line), "variantSprites", variants);
			Set(pay, "PayoutLinePrefab", line);
		}

		/// <summary>A card: back or face (suit face plus rank), overlays, HELD, the hold click, HIGHER/LOWER and SELECT for the bonus games.</summary>
		static GameObject CardPrefab() {
			GameObject card = Prefab("Card");
			CardMediator cm = Add<CardMediator>(card);
			CardFrontList fronts = Add<CardFrontList>(card);
			// The face parts sit under CardTransform, which is handed to the mediator separately
			// from the card root.
			GameObject turn = Go("CardTransform", card);
			Set(cm, "CardTransform", turn.GetComponent<RectTransform>());
			Set(cm, "CardImageFront", Img("CardFront", turn));
			Set(cm, "CardImageNum", Img("CardNum", turn));
			Set(cm, "WildOverlay", Label("TextWild", turn, "WILD").gameObject);
			Set(cm, "AceEightOverlay", Label("TextAceEight", turn, "ACE/EIGHT BONUS").gameObject);
			Set(cm, "FadeCardShade", Img("CardFaded", turn, "card-faded-shade").gameObject);
			// The faded shade is found by the name just given and starts inactive.
			turn.transform.Find("CardFaded").gameObject.SetActive(false);
			// This unlabeled button calls the mediator's OnClick.
			Btn("ButtonCard", card, null, cm, "OnClick");
			Set(cm, "HeldText", Label("TextHeld", card, "HELD"));
			Set(cm, "HighButton", Btn("ButtonHigher", card, "HIGHER", cm, "OnHighClicked"));
			Set(cm, "LowButton", Btn("ButtonLower", card, "LOWER", cm, "OnLowClicked"));
			// HIGHER and LOWER, like SELECT below, start inactive.
			card.transform.Find("ButtonHigher").gameObject.SetActive(false);
			card.transform.Find("ButtonLower").gameObject.SetActive(false);
			TextMeshProUGUI select = Label("TextSelect", card, "SELECT");
			select.gameObject.SetActive(false);
			Set(cm, "SelectText", select);
			var backs = new List<Sprite>();
			// Card backs follow Machines order, one per machine.
			foreach (string m in Machines) backs.Add(Sprite.Placeholder("card-back-" + m));
			Set(cm, "CardBacks", backs);
			Set(cm, "CardFlipAudio", "card-flip");
			Set(cm, "CardHeldAudio", "card-hold");

			// Per suit: the face of the number cards, then jack, queen, king. Other: the joker, then the
			// ranks ace to ten in black, then in red.
			foreach (string suit in new[] { "Clubs", "Diamonds", "Hearts", "Spades" }) {
				string s = suit.ToLower();
				// The field names must match the suit strings exactly; Hearts gets "hearts",
				// "jack-of-hearts", "queen-of-hearts", "king-of-hearts".
				Set(fronts, suit, new List<Sprite> { Sprite.Placeholder(s), Sprite.Placeholder("jack-of-" + s), Sprite.Placeholder("queen-of-" + s), Sprite.Placeholder("king-of-" + s) });
			}
			var other = new List<Sprite> { Sprite.Placeholder("joker") };
			foreach (string colour in new[] { "black", "red" })
				for (int r = 1; r <= 10; r++) other.Add(Sprite.Placeholder((r == 1 ? "ace" : r.ToString()) + "-" + colour));
			Set(fronts, "Other", other);
			return card;
		}

		/// <summary>Shown during a bonus game: its title, description, the win ladder and the bonus pays.</summary>
		static GameObject BonusPanel(GameObject canvas) {
			// Starts inactive, until the bonus canvas mediator enables it.
			GameObject panel = Go("BonusPanel", canvas, false);
			GameObject title = Go("BonusTitle", panel);
			BonusGameTitleMediator titles = Add<BonusGameTitleMediator>(title);
			Set(titles, "TitleTextField", Label("TextBonusTitle", title));
			// Title images in the order high card, then hi-lo.
			Set(titles, "TitleSprites", new[] { Img("ImageHighCardTitle", title, "title-high-card").gameObject, Img("ImageHiLoTitle", title, "title-hi-lo").gameObject });
			TextMeshProUGUI description = Label("TextBonusDescription", panel);
			// The description mediator's field is named TitleTextField, and it is set to the
			// description text.
			Set(Add<BonusGameDescriptionMediator>(description.gameObject), "TitleTextField", description);

			GameObject ladder = Go("BonusLadder", panel);
			var wins = new TextMeshProUGUI[5];
			// Five win fields on the ladder, against four bonus pay fields below.
			for (int i = 0; i < 5; i++) wins[i] = Label("TextBonusWin" + (i + 1), ladder);
			Set(Add<BonusGamePayoutLineMediator>(ladder), "WinAmountFields", wins);

			GameObject pays = Go("BonusPayoutLine", panel);
			Label("LabelBonusPays", pays, "Bonus pays per bet:");
			var fields = new List<TextMeshProUGUI>();
			for (int i = 0; i < 4; i++) fields.Add(Label("TextBonusPay" + (i + 1), pays));
			Set(Add<BonusPayoutLineMediator>(pays), "PayoutValueFields", fields);
			return panel;
		}

		/// <summary>The unlock fanfare (UnlockablesController shows it after a win reaches an unlock). A kept element of
		/// the global interface, so that its hiding ends (and the social upsell follows) after PLAY NOW has loaded the new table.</summary>
		static GameObject UnlockFanfare() {
			// Built as a prefab template rather than a scene object.
			GameObject p = Prefab("UnlockUI");
			Elem(p, "UserInterfaces", "UnlockUI", true);
			UnlockUI ui = Add<UnlockUI>(p);
			Set(ui, "UnlockHeaderShadow", Label("TextUnlockShadow", p));
			Set(ui, "UnlockHeaderText", Label("TextUnlock", p));
			var roots = new List<UnlockUI.UnlockFanfareBaseElements>();
			foreach (UnlockablesController.UNLOCKTYPES t in Unlocks)
				roots.Add(new UnlockUI.UnlockFanfareBaseElements { UnlockType = t, UnlockElementRoot = Img("SpriteUnlock-" + t, p, "unlock-" + t).gameObject });
			Set(ui, "fanfareUIElements", roots.ToArray());
			// Both buttons hide UnlockUI and BlackVeil; PLAY NOW also calls SwitchTable, and X
			// calls Close.
			Nav(UIBtn("ButtonSwitchTable", p, "PLAY NOW", ui, "SwitchTable"), null, "UnlockUI", "BlackVeil");
			Nav(UIBtn("ButtonClose", p, "X", ui, "Close"), null, "UnlockUI", "BlackVeil");
			return p;
		}
	}
}
