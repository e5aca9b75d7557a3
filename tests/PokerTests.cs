// J4 bets, J5 a hand, J6 the five machines, J7 keys, J21 back to the lobby: through the start's scenes;
// and the rules of HandEvaluator, Hand, Deck and BetManager.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MimeBex;
using QuadeRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VideoPokerApp;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>The table as a player sees it: opened from the lobby, its cards read from their sprites.</summary>
	public static class Table {
		/// <summary>
		/// The index into this array is the machine number that Open, Card and Rules take. Machines
		/// 1 and 4 have wild deuces.
		/// </summary>
		public static readonly string[] Machines = { "jacks-or-better", "deuces-wild", "double-bonus", "aces-and-eights", "deuces-and-jokers-wild" };

		/// <summary>A new user's table of that machine, opened as the lobby's machine button does.</summary>
		public static void Open(int machine, int balance = 1000) {
			// The balance is set after the lobby has loaded and before the table opens, so the
			// table starts with it.
			Game.ToLobby();
			PlayerManager.Instance.PlayerBalance = balance;
			Game.Find<MainMenu>().LoadGameplay(machine);
			Game.Wait(2);
			Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
		}

		/// <summary>Deal or draw, then wait for the cards to turn.</summary>
		public static void Deal() {
			// The same button deals and then draws, and three seconds lets the cards finish
			// turning.
			Game.Click("ButtonDeal");
			Game.Wait(3);
		}

		/// <summary>
		/// The cards are sorted by Index so that array positions match the card numbers used by
		/// clicks and keys.
		/// </summary>
		public static CardMediator[] Cards => Object.FindObjectsOfType<CardMediator>().OrderBy(c => c.Index).ToArray();
		/// <summary>
		/// The part is looked for under CardTransform first and then directly under the card.
		/// </summary>
		static GameObject Part(CardMediator c, string name) => c.transform.Find("CardTransform/" + name)?.gameObject ?? c.transform.Find(name).gameObject;
		public static bool Shows(CardMediator c, string part) => Part(c, part).activeSelf;
		public static string Face(CardMediator c) => Part(c, "CardFront").GetComponent<Image>().sprite.name
			+ (Shows(c, "CardNum") ? " " + Part(c, "CardNum").GetComponent<Image>().sprite.name : "");

		/// <summary>The card a face shows ("hearts 7-red", "queen-of-clubs", "joker"), wild as the machine's deck makes it.</summary>
		public static CardData Card(string face, int machine) {
			// "-of-" becomes a space and the colour suffixes are dropped. "hearts 7-red" becomes
			// ["hearts", "7"] and "queen-of-clubs" becomes ["queen", "clubs"].
			string[] p = face.Replace("-of-", " ").Replace("-red", "").Replace("-black", "").Split(' ');
			if (p[0] == "joker") return new CardData(CardData.SUITS.OTHER, CardData.RANKS.JOKER) { Wild = true };
			// The second part is the rank when it starts with a digit or is "ace"; otherwise the
			// first part is. That gives rank 7 with suit hearts, and rank queen with suit clubs.
			string rank = p.Length > 1 && char.IsDigit(p[1][0]) || p[1] == "ace" ? p[1] : p[0];
			string suit = rank == p[0] ? p[1] : p[0];
			// Digits are cast straight to RANKS, "ace" maps to ACE, and other names are parsed in
			// upper case, so "queen" becomes QUEEN.
			var r = rank == "ace" ? CardData.RANKS.ACE : char.IsDigit(rank[0]) ? (CardData.RANKS)int.Parse(rank) : (CardData.RANKS)System.Enum.Parse(typeof(CardData.RANKS), rank.ToUpper());
			return new CardData((CardData.SUITS)System.Enum.Parse(typeof(CardData.SUITS), suit.ToUpper()), r) { Wild = r == CardData.RANKS.TWO && (machine == 1 || machine == 4) };
		}

		public static GameTypeData Rules(int machine) {
			// A standalone GameTypeManager gets the payout config, and one engine frame runs
			// before the machine's data is read.
			var gtm = new GameObject("rules").AddComponent<GameTypeManager>();
			VideoPokerApp.Kit.Set(gtm, "GameTypeConfig", VideoPokerApp.Kit.Config("rules-variants-payout.json"));
			Engine.Frame();
			return gtm.GetGameTypeData(machine);
		}

		/// <summary>The pay-table hand that five cards make on the machine ("" for none).</summary>
		public static string Best(GameTypeData rules, IEnumerable<CardData> cards) {
			var e = new HandEvaluator(rules);
			e.SetHand(cards.ToList());
			e.EvaluateHand();
			return e.BestHand?.HandID ?? "";
		}
	}

	public class PokerTests {
		[Fact]
		public void HandTakesTheBetHoldsDrawsAndPaysThePayTable() {
			Table.Open(0);
			GameTypeData rules = Game.Find<GameTypeManager>().GetCurrentGameTypeData();
			int wins = 0, losses = 0;
			// At most 40 hands are played. The loop continues until there has been at least one
			// win and one loss and no win is left pending.
			for (int hand = 0; hand < 40 && (wins == 0 || losses == 0 || BetManager.PendingChipsWon > 0); hand++) {
				if (BetManager.PendingChipsWon > 0) PlayerManager.Instance.PlayerBalance = 0; // the pending win pays the bet
				// A pending win is paid on the next deal, which also takes the 20 bet. With a
				// balance of 0 and 100 pending, the expected balance is 80.
				long expected = BalanceManager.CurrentBalance + BetManager.PendingChipsWon - 20;
				Table.Deal();
				Assert.Equal(expected, BalanceManager.CurrentBalance);
				string[] dealt = Table.Cards.Select(Table.Face).ToArray();
				// The first two cards are held. After the draw they keep their faces and the other
				// three change.
				Game.Click("ButtonCard", 1);
				Game.Click("ButtonCard", 2);
				Assert.Equal(2, Table.Cards.Count(c => Table.Shows(c, "TextHeld")));
				Table.Deal();
				string[] drawn = Table.Cards.Select(Table.Face).ToArray();
				Assert.Equal(dealt.Take(2), drawn.Take(2));
				Assert.All(Enumerable.Range(2, 3), i => Assert.NotEqual(dealt[i], drawn[i]));
				string screen = Game.Screen();
				// The expected payout row is the one the evaluator picks for the drawn faces, read
				// back into cards.
				PayoutData best = rules.PayoutData.FirstOrDefault(p => p.HandID == Table.Best(rules, drawn.Select(f => Table.Card(f, 0))));
				if (best == null) {
					losses++;
					Assert.Contains("TextResult: No Combination!", screen);
					Assert.Equal(0, BetManager.PendingChipsWon);
				} else {
					wins++;
					// The win is the first payout column times the bet of 20, shown in the
					// shortened form.
					Assert.Contains("TextResult: " + best.DisplayName + " +" + BetManager.GetStringForLong(best.PayoutValues[0] * 20), screen);
					Assert.Equal(best.PayoutValues[0] * 20, BetManager.PendingChipsWon);
				}
				Assert.Equal((wins, losses), (PlayerManager.Instance.TotalWins, PlayerManager.Instance.TotalLosses));
			}
			Assert.True(wins > 0 && losses > 0);
			Game.NoErrors();
		}

		[Fact]
		public void ACardDisabledMidFlipOrMoveFlipsAndMovesOnceEnabled() {
			Table.Open(0);
			Game.Click("ButtonDeal");
			CardMediator[] cards = Table.Cards;
			void Toggle(CardMediator c) { c.gameObject.SetActive(false); c.gameObject.SetActive(true); }
			Toggle(cards[4]); // its flip still waits for its turn
			Game.Wait(3);
			Game.Click("ButtonCard", 1);
			Toggle(cards[0]); // mid hold move; enabling releases it
			Game.Click("ButtonCard", 1);
			Table.Deal();
			Assert.Equal(30f, cards[0].transform.localPosition.y);
			Assert.DoesNotContain("card-back", Table.Face(cards[4]));
			Game.NoErrors();
		}

		[Fact]
		public void BetsStayWithinTheBalanceMarkTheColumnAndLockDuringAHand() {
			Table.Open(0);
			// A bet of 40 lights pay-table column 2. Max goes to 100, and six downs stop at 20
			// with column 1 lit.
			Game.Click("ButtonBetUp");
			Assert.Contains("TextBet: 40\n", Game.Screen());
			Assert.Contains("HighlightColumn2: *", Game.Screen());
			Game.Click("ButtonBetMax");
			Assert.Equal(100, BetManager.StaticCurrentBet);
			for (int i = 0; i < 6; i++) Game.Click("ButtonBetDown");
			Assert.Equal(20, BetManager.StaticCurrentBet);
			Assert.Contains("HighlightColumn1: *", Game.Screen());

			// A balance of 50 caps the bet at 40 for both up and max. A balance of 30 under a bet
			// of 40 turns the bet text red, and lowering the bet to 20 turns it white again.
			PlayerManager.Instance.PlayerBalance = 50;
			Game.Click("ButtonBetUp");
			Game.Click("ButtonBetUp");
			Assert.Equal(40, BetManager.StaticCurrentBet);
			Game.Click("ButtonBetMax");
			Assert.Equal(40, BetManager.StaticCurrentBet);
			PlayerManager.Instance.PlayerBalance = 30;
			Game.Click("ButtonBetUp");
			Assert.Equal(Color.red, GameObject.Find("TextBet").GetComponent<TMPro.TMP_Text>().color);
			Game.Click("ButtonBetDown");
			Assert.Equal(Color.white, GameObject.Find("TextBet").GetComponent<TMPro.TMP_Text>().color);

			// During a hand the up button is disabled and IncrementBet leaves the bet at 20; after
			// the draw the button works again.
			Table.Deal();
			Assert.Contains("[ButtonBetUp] + (disabled)", Game.Screen());
			BetManager.IncrementBet();
			Assert.Equal(20, BetManager.StaticCurrentBet);
			Table.Deal();
			Assert.Contains("[ButtonBetUp] +\n", Game.Screen());
			Game.NoErrors();
		}

		[Theory]
		[InlineData(0, 9)]
		[InlineData(1, 10)]
		[InlineData(3, 11)]
		[InlineData(4, 11)]
		public void EachMachineHasItsPayTableCardBacksAndOverlays(int machine, int hands) {
			// A large balance is set, and the count of "TextHand:" lines equals the number of
			// hands in the machine's pay table.
			Table.Open(machine, 100000);
			string m = Table.Machines[machine];
			Assert.All(Table.Cards, c => Assert.Equal("card-back-" + m, Table.Face(c)));
			Assert.Equal("payline-" + m, Game.Find<ImageChangeByVariant>().GetComponent<Image>().sprite.name);
			Assert.Equal(hands, Regex.Matches(Game.Screen(), "TextHand: ").Count);
			// On wild machines the wild cards count, and on machine 3 the marked aces and eights
			// count. On the other machines every card counts, so five are counted on the first
			// deal and the loop ends there.
			bool wild = machine == 1 || machine == 4, aceEight = machine == 3;
			int special = 0;
			for (int hand = 0; hand < 30 && special < 3; hand++) {
				Table.Deal();
				foreach (CardMediator c in Table.Cards) {
					CardData card = Table.Card(Table.Face(c), machine);
					Assert.Equal(card.Wild, Table.Shows(c, "TextWild"));
					Assert.Equal(aceEight && (card.Rank == CardData.RANKS.ACE || card.Rank == CardData.RANKS.EIGHT), Table.Shows(c, "TextAceEight"));
					if (wild ? card.Wild : !aceEight || Table.Shows(c, "TextAceEight")) special++;
				}
				// The second Deal draws to finish the hand before the next deal.
				Table.Deal();
			}
			Assert.True(special >= 3);
			Game.NoErrors();
		}

		[Fact]
		public void KeysBetDealHoldAndDrawButNotUnderADialog() {
			Table.Open(0);
			// Plus raises the bet to 40 and minus lowers it back. Space deals, taking 20 from 1000
			// to leave 980, and the digit keys hold cards 1 and 3.
			Host.Key(KeyCode.Plus);
			Assert.Equal(40, BetManager.StaticCurrentBet);
			Host.Key(KeyCode.Minus);
			Host.Key(KeyCode.Space);
			Game.Wait(3);
			Assert.Equal(980, BalanceManager.CurrentBalance);
			Host.Key(KeyCode.Alpha1);
			Host.Key(KeyCode.Alpha3);
			Assert.Equal(new[] { true, false, true, false, false }, Table.Cards.Select(c => Table.Shows(c, "TextHeld")));
			Host.Key(KeyCode.Space);
			Game.Wait(3);
			Assert.Contains("TextResult: ", Game.Screen());

			// With the lobby confirmation open, the keys change neither the bet nor the balance.
			Game.Click("ButtonLobby");
			long balance = BalanceManager.CurrentBalance;
			Host.Key(KeyCode.Plus);
			Host.Key(KeyCode.Space);
			Game.Wait(3);
			Assert.Equal(20, BetManager.StaticCurrentBet);
			Assert.Equal(balance, BalanceManager.CurrentBalance);
			Game.NoErrors();
		}

		[Fact]
		public void ReturnToLobbyWarnsDuringAHandAndConfirmLoadsTheLobby() {
			Table.Open(0);
			Game.Click("ButtonLobby");
			Assert.Contains("TextConfirm: Quit to Lobby?\n", Game.Screen());
			Game.Click("ButtonClose");
			Table.Deal();
			Game.Click("ButtonLobby");
			Assert.Contains("TextConfirm: Quit to Lobby? / All bets will be forfeit.", Game.Screen());
			Game.Click("ButtonConfirm");
			Game.Wait(3);
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Game.NoErrors();
		}

		// Rules: the first pay-table hand (best first) that the five cards make on the machine.
		[Theory]
		[InlineData(0, "AS KS QS JS TS", "ROYALFLUSH")]
		[InlineData(0, "9H KH QH JH TH", "STRAIGHTFLUSH")]
		[InlineData(0, "AD 2D 3D 4D 5D", "STRAIGHTFLUSH")]
		[InlineData(0, "7C 7D 7H 7S 2C", "FOUROFKIND")]
		[InlineData(0, "7C 7D 7H 2S 2C", "FULLHOUSE")]
		[InlineData(0, "2C 7C 9C JC KC", "FLUSH")]
		[InlineData(0, "TC JD QH KS AC", "STRAIGHT")]
		[InlineData(0, "AC 2D 3H 4S 5C", "STRAIGHT")]
		[InlineData(0, "QC KD AH 2S 3C", "")]
		[InlineData(0, "5C 5D 5H KS 2C", "THREEOFKIND")]
		[InlineData(0, "5C 5D 9H 9S 2C", "TWOPAIR")]
		[InlineData(0, "JC JD 9H 3S 2C", "JACKSORBETTER")]
		[InlineData(0, "AC AD 9H 3S 2C", "JACKSORBETTER")]
		[InlineData(0, "TC TD 9H 3S 2C", "")]
		[InlineData(1, "AS KS QS JS TS", "ROYALFLUSH")]
		[InlineData(1, "2C 2D 2H 2S 9C", "FOUR_DEUCES")]
		[InlineData(1, "2S KS QS JS TS", "WILDROYALFLUSH")]
		[InlineData(1, "2C 2D 9H 9S 9C", "FIVEOFKIND")]
		[InlineData(1, "2C 5C 6C 8C 9C", "STRAIGHTFLUSH")]
		[InlineData(1, "2C 9D 9H 4S 5C", "THREEOFKIND")]
		[InlineData(1, "2C 2D 9H 9S 5C", "FOUROFKIND")]
		[InlineData(1, "2C 9D 9H 5S 5C", "FULLHOUSE")]
		[InlineData(1, "2C 4C 9C JC KC", "FLUSH")]
		[InlineData(1, "2C 3D 4H 6S 7C", "STRAIGHT")]
		[InlineData(1, "2C 9D JH 4S 6C", "")]
		[InlineData(2, "AC AD AH AS 9C", "FOUR_ACES")]
		[InlineData(2, "3C 3D 3H 3S 9C", "FOUR_2_4")]
		[InlineData(2, "KC KD KH KS 9C", "FOUR_5_KING")]
		[InlineData(3, "AC AD AH AS 9C", "FOUR_ACESOREIGHTS")]
		[InlineData(3, "8C 8D 8H 8S 9C", "FOUR_ACESOREIGHTS")]
		[InlineData(3, "7C 7D 7H 7S 9C", "FOUR_SEVENS")]
		[InlineData(3, "6C 6D 6H 6S 9C", "FOUROFKIND")]
		[InlineData(4, "2C 2D 2H 2S XX", "FIVEWILDS")]
		[InlineData(4, "XX KH QH JH TH", "WILDROYALFLUSH")]
		public void HandEvaluatorFindsTheBestPayTableHand(int machine, string cards, string hand) {
			Game.Fresh();
			GameTypeData rules = Table.Rules(machine);
			var deck = new Deck(rules.DeckRules);
			var all = new List<CardData>();
			// The deck is drawn empty without shuffling, so each test hand can pick its cards by
			// code, with wild flags set as the machine's deck rules set them.
			for (CardData c = deck.Draw(); c != null; c = deck.Draw()) all.Add(c);
			Assert.Equal(hand, Table.Best(rules, cards.Split(' ').Select(s => all.First(c => Code(c) == s))));
		}
		/// <summary>
		/// The rank value minus 1 indexes "A23456789TJQK", so ACE gives A and 10 gives T. The suit
		/// value indexes "DHSC", and a joker is "XX".
		/// </summary>
		static string Code(CardData c) => c.Rank == CardData.RANKS.JOKER ? "XX" : "A23456789TJQK"[(int)c.Rank - 1] + "DHSC".Substring((int)c.Suit, 1);

		[Theory]
		[InlineData(0, 52, 0)]
		[InlineData(1, 52, 4)]
		[InlineData(4, 53, 5)]
		public void DeckFollowsTheMachinesDeckRulesAndStacks(int machine, int size, int wilds) {
			Game.Fresh();
			var deck = new Deck(Table.Rules(machine).DeckRules);
			deck.Shuffle();
			var all = new List<CardData>();
			for (CardData c = deck.Draw(); c != null; c = deck.Draw()) all.Add(c);
			// The count of distinct codes equals the deck size. Machine 4's 53 codes include the
			// joker, and its 5 wilds are the four twos and the joker.
			Assert.Equal(size, all.Select(Code).Distinct().Count());
			Assert.Equal(wilds, all.Count(c => c.Wild));
			Assert.All(all.Where(c => c.Wild), c => Assert.True(c.Rank == CardData.RANKS.TWO || c.Rank == CardData.RANKS.JOKER));
			// Stack puts the given cards on top, where Draw(2) takes them. The remaining count of
			// size - 2 shows they were moved within the deck, not added to it.
			deck.Stack(new List<CardData.RANKS> { CardData.RANKS.ACE, CardData.RANKS.ACE }, new List<CardData.SUITS> { CardData.SUITS.SPADES, CardData.SUITS.HEARTS });
			Assert.Equal(new[] { "AS", "AH" }, deck.Draw(2).Select(Code));
			Assert.Equal(size - 2, deck.CardsRemaining());
		}

		[Theory]
		[InlineData(999, "999")]
		[InlineData(1500, "1.5k")]
		[InlineData(2500000, "2.5m")]
		public void BetManagerShortensAmounts(long value, string text) => Assert.Equal(text, BetManager.GetStringForLong(value));
	}
}
