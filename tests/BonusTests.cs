// J8 Hi-Lo bonus, J9 High Card bonus, J10 helping hand: through the table scene; and the rules of both
// CalculateBonusChips, the High Card dealer cards, AICardHelper's streak, luck and boost bands and each
// AICardHandler builder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MimeBex;
using QuadeRex;
using UnityEngine;
using VideoPokerApp;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>
	/// Every test opens a table first, directly or through WinAHand, and only then calls
	/// ForceBoost, so the AICardConfig it finds and rewrites is the one in the opened scene.
	/// </summary>
	public class BonusTests {
		/// <summary>Makes every deal lucky and the boost the given one with that card pattern (the loaded config, changed in place).</summary>
		static void ForceBoost(string boost, params string[] cards) {
			AICardConfig config = Game.Find<AICardConfig>();
			// Setting every luck level's boost chance to 100 means whichever luck level the streak
			// reaches, the deal rolls a boost.
			foreach (var level in config.GetPossibleLuckLevels()) level.boostchancepercent = 100;
			// Only the first boost entry is rewritten: it gets the requested name, a 100 chance
			// and the pattern, and the other entries are left as loaded.
			var first = config.GetPossibleBoostForApplying()[0];
			first.boostname = boost;
			first.boostchance = 100;
			// Replacing the hand list with a single setup at chance 100 leaves only the given card
			// pattern to stack.
			first.hands = new[] { new AICardConfig.AIHandCardsSetup { cards = cards, chance = 100 } };
		}

		/// <summary>Opens the machine, wins a boosted three of a kind (all five held) and returns the pending win.</summary>
		static long WinAHand(int machine) {
			Table.Open(machine, 100000);
			// Three FIRST_MATCH cards and two NO_MATCH cards stack a three of a kind, which pays
			// and so leads to a bonus offer.
			ForceBoost("THREEOFKIND", "FIRST_MATCH", "FIRST_MATCH", "FIRST_MATCH", "NO_MATCH", "NO_MATCH");
			Table.Deal();
			// Clicking all five card buttons holds every card, so the second Deal keeps the
			// stacked hand instead of redrawing it.
			for (int i = 1; i <= 5; i++) Game.Click("ButtonCard", i);
			Table.Deal();
			Assert.Equal(GameStateManager.GAME_STATE.OFFER_BONUS, GameStateManager.CurrentGameState);
			Assert.Contains("[ButtonBonus] BONUS", Game.Screen());
			// The win is still pending and not yet in the balance, so callers read the balance
			// after this and add the bonus payout to it.
			return BetManager.PendingChipsWon;
		}

		/// <summary>
		/// Each row gives the number of right guesses and whether a wrong guess follows: one right
		/// then cash out, four right for the jackpot, or an immediate bust.
		/// </summary>
		[Theory]
		[InlineData(1, false)]
		[InlineData(4, false)]
		[InlineData(0, true)]
		public void HiLoGuessesToABustOrACashOut(int rightGuesses, bool bust) {
			long pending = WinAHand(3);
			long balance = BalanceManager.CurrentBalance;
			// Rows with an even count (0 and 4) play with keys and the odd row with buttons, so
			// both input paths get exercised.
			bool keys = rightGuesses % 2 == 0;
			void Guess(bool higher) { if (keys) Host.Key(higher ? KeyCode.UpArrow : KeyCode.DownArrow); else Game.Click(higher ? "ButtonHigher" : "ButtonLower"); }
			if (keys) Host.Key(KeyCode.B); else Game.Click("ButtonBonus");
			Game.Wait(2);
			var hilo = Game.Find<HiLoBonusGameManager>();
			// The private m_Cards array holds the whole run of cards in advance, so the test can
			// choose each guess to be right or wrong on purpose.
			var cards = (CardData[])typeof(HiLoBonusGameManager).GetField("m_Cards", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hilo);
			string screen = Game.Screen();
			Assert.Contains("TextBonusTitle: High/Low Bonus", screen);
			Assert.Contains("TextBonusDescription: Guess whether the next card is higher or lower.", screen);
			// The fifth win row shows 16 times the pending win, the top of the ladder reached
			// after four right guesses.
			Assert.Contains("TextBonusWin5: " + BetManager.GetStringForLong(pending * 16), screen);
			Assert.Contains("TextBonusPay4: " + BetManager.GetStringForLong(60 * 8), screen);
			Assert.DoesNotContain("[ButtonDeal]", screen);
			Assert.Equal(cards[0].Rank, Table.Card(Table.Face(Table.Cards[0]), 3).Rank);
			// Only the first card is face up when the bonus opens; every later card still shows
			// the back.
			Assert.All(Table.Cards.Skip(1), c => Assert.Equal("card-back-aces-and-eights", Table.Face(c)));

			for (int round = 1; round <= rightGuesses; round++) {
				// The guess is "higher" exactly when the next card outranks the current one, which
				// makes it the right guess.
				Guess(cards[round].Rank > cards[round - 1].Rank);
				Game.Wait(1);
				// Each right guess advances RoundNumber by one and turns the next win row green.
				Assert.Equal(round + 1, hilo.RoundNumber);
				Assert.Equal(Color.green, GameObject.Find("TextBonusWin" + (round + 1)).GetComponent<TMPro.TMP_Text>().color);
			}
			if (rightGuesses == 4) Assert.Contains("TextResult: JACKPOT!", Game.Screen());
			if (bust) {
				// This guess is the reverse of the right one: it says higher when the next card is
				// lower. With no right guesses it compares cards[1] with cards[0].
				Guess(cards[rightGuesses + 1].Rank < cards[rightGuesses].Rank);
				Game.Wait(1);
				Assert.Contains("TextResult: BUST", Game.Screen());
				Assert.Contains("[ButtonDeal] BACK", Game.Screen());
				// A bust clears the pending win, so cashing back adds nothing.
				Assert.Equal(0, BetManager.PendingChipsWon);
			} else Assert.Contains("[ButtonDeal] CASH OUT", Game.Screen());
			int rounds = hilo.RoundNumber;
			if (keys) { Host.Key(KeyCode.UpArrow); Host.Key(KeyCode.DownArrow); } // the key rows end in the jackpot or a bust: no guess is due
			// An unchanged round count shows the arrow keys were ignored once no guess is due.
			Assert.Equal(rounds, hilo.RoundNumber);
			Game.Click("ButtonDeal");
			Game.Wait(2);
			int[] multipliers = { 1, 2, 4, 8 };
			// Worked numbers: one right guess pays pending × (1 + 1) = 2×, and four right guesses
			// pay pending × (1 + 1 + 2 + 4 + 8) = 16×, matching the TextBonusWin5 row.
			long won = bust ? 0 : pending * (1 + multipliers.Take(rightGuesses).Sum());
			Assert.Equal(balance + won, BalanceManager.CurrentBalance);
			Assert.Equal(GameStateManager.GAME_STATE.WAITING_TO_DEAL, GameStateManager.CurrentGameState);
			Assert.Contains("[ButtonDeal] DEAL", Game.Screen());
			Assert.DoesNotContain("[ButtonHigher]", Game.Screen());
			// The jackpot counter rises only when all four guesses were right.
			Assert.Equal(rightGuesses == 4 ? 1 : 0, PlayerManager.Instance.TotalBonusJackpot);
			Game.NoErrors();
		}

		/// <summary>
		/// Rows: cash out after one win, play on to the four-win jackpot, or win once and then
		/// bust.
		/// </summary>
		[Theory]
		[InlineData(1, false)]
		[InlineData(4, false)]
		[InlineData(1, true)]
		public void HighCardPicksBeatTheDealerToABustOrACashOut(int wins, bool bust) {
			long pending = WinAHand(0);
			long balance = BalanceManager.CurrentBalance;
			Game.Click("ButtonBonus");
			Game.Wait(1);
			Host.Key(KeyCode.UpArrow); // High Card has no guess keys
			var high = Game.Find<HighCardBonusGameManager>();
			// The bonus data supplies the deal rules for each round, looked up by the number of
			// the next win.
			BonusGameData data = Game.Find<GameTypeManager>().GetCurrentBonusGameData();
			Assert.Contains("TextBonusTitle: High Card Bonus", Game.Screen());
			int won = 0;
			bool busted = false;
			for (int round = 1; ; round++) {
				// Pushes do not advance the win count, so this bound stops a run of ties from
				// looping forever.
				Assert.True(round < 40);
				CardData[] cards = high.m_Cards;
				// The rules are keyed on won + 1, so a push replays under the same rules.
				HighCardDealRulesData rules = data.GetHighCardDealRules(won + 1);
				// The dealer card is never an ace and never one of the ranks the rules exclude.
				Assert.DoesNotContain(cards[0].Rank, rules.DealerInvalidRanks.Append(CardData.RANKS.ACE));
				// At least MinWinningCards of the four player cards rank at or above the dealer's
				// card.
				Assert.True(cards.Skip(1).Count(c => c.Rank >= cards[0].Rank) >= rules.MinWinningCards);
				Assert.Equal(4, Table.Cards.Count(c => Table.Shows(c, "TextSelect")));
				Assert.DoesNotContain("[ButtonDeal]", Game.Screen());
				// Pick returns the first player index from 1 to 4 whose card passes f, or 0 when
				// none does, because FirstOrDefault returns 0 for an int.
				int Pick(System.Func<CardData, bool> f) => Enumerable.Range(1, 4).FirstOrDefault(i => f(cards[i]));
				// Choice order: pick a losing card when the bust is due, else a winning card while
				// wins are still owed, else a tie, else any higher card.
				int pick = won >= wins && bust ? Pick(c => c.Rank < cards[0].Rank) : 0;
				if (pick == 0) pick = won < wins ? Pick(c => c.Rank > cards[0].Rank) : 0;
				if (pick == 0) pick = Pick(c => c.Rank == cards[0].Rank);
				if (pick == 0) pick = Pick(c => c.Rank > cards[0].Rank);
				// Button numbers run one ahead of the array index, since button 1 shows the
				// dealer's card at index 0.
				Game.Click("ButtonCard", pick + 1);
				Game.Wait(1);
				string screen = Game.Screen();
				if (cards[pick].Rank < cards[0].Rank) {
					Assert.Contains("TextResult: BUST", screen);
					// On a bust, every player card except the one picked shows as faded.
					Assert.Equal(new[] { 1, 2, 3, 4 }.Where(i => i != pick), Enumerable.Range(1, 4).Where(i => Table.Shows(Table.Cards[i], "CardFaded")));
					Assert.Contains("[ButtonDeal] BACK", screen);
					busted = true;
					break;
				}
				// A tie is a push and leaves won unchanged; otherwise won rises, and the fourth
				// win ends the bonus as a jackpot.
				if (cards[pick].Rank == cards[0].Rank) Assert.Contains("TextResult: PUSH", screen);
				else if (++won == 4) { Assert.Contains("TextResult: JACKPOT!", screen); break; }
				else Assert.Contains("TextResult: WINNER!", screen);
				Assert.Contains("[ButtonBonus] CONTINUE", screen);
				Assert.Contains("[ButtonDeal] CASH OUT", screen);
				// A cash-out row stops as soon as the wanted number of wins is reached.
				if (won == wins && !bust) break;
				Game.Click("ButtonBonus");
				Game.Wait(1);
			}
			Game.Click("ButtonDeal");
			Game.Wait(2);
			// After n wins a cash out pays the pending win times 2^n: one win pays 2×, four wins
			// pay 16×. When busted, the array is never read.
			int[] multipliers = { 2, 4, 8, 16 };
			Assert.True(busted == bust || won == 4);
			Assert.Equal(balance + (busted ? 0 : pending * multipliers[won - 1]), BalanceManager.CurrentBalance);
			Assert.Contains("[ButtonDeal] DEAL", Game.Screen());
			Game.Click("ButtonDeal"); // the next hand: each card shows its face only once it has turned up
			Game.Wait(0.5f);
			// Half a second into the next deal, each card has either turned past 90° on y or still
			// shows a back, so no face appears before its card has flipped.
			Assert.All(Table.Cards, c => Assert.True(c.transform.Find("CardTransform").localEulerAngles.y >= 90 || Table.Face(c).StartsWith("card-back"), Table.Face(c)));
			Game.NoErrors();
		}

		[Fact]
		public void HelpingHandShowsStreakAndLuckAndDealsTheBoostedHand() {
			Table.Open(0);
			AICardConfig config = Game.Find<AICardConfig>();
			Assert.True(config.isReady);
			// The config lists exactly five luck levels, in this order from coldest to hottest.
			Assert.Equal(new[] { "VERY COLD", "COLD", "EVEN", "HOT", "VERY HOT" }, config.GetPossibleLuckLevels().Select(l => l.stagename));
			Assert.Contains("TextStreak: 0", Game.Screen());
			Assert.Contains("TextLuck: EVEN", Game.Screen());

			// Four FIRST_MATCH cards and one NO_MATCH card stack a four of a kind.
			ForceBoost("FOUROFKIND", "FIRST_MATCH", "FIRST_MATCH", "FIRST_MATCH", "FIRST_MATCH", "NO_MATCH");
			Table.Deal();
			GameTypeData rules = Game.Find<GameTypeManager>().GetCurrentGameTypeData();
			// The best hand is read from the faces of the dealt cards before any hold or draw.
			Assert.Equal("FOUROFKIND", Table.Best(rules, Table.Cards.Select(c => Table.Card(Table.Face(c), 0))));
			Assert.Equal("boost-FOUROFKIND", Game.Find<AICardDisplay>().transform.Find("LuckDebug/TextBoost").GetComponent<TMPro.TMP_Text>().text);
			for (int i = 1; i <= 5; i++) Game.Click("ButtonCard", i);
			Table.Deal();
			// Holding all five cards keeps the stacked four of a kind, which pays 500.
			Assert.Contains("TextResult: 4 of a Kind +500", Game.Screen());
			// The win raises the streak from 0 to 1.
			Assert.Contains("TextStreak: 1", Game.Screen());
			Game.NoErrors();
		}

		/// <summary>
		/// Rows: three wins give 3 and HOT; a loss after wins resets the streak to 0 instead of
		/// lowering it to 2; three losses give -3 and COLD; a win after six losses resets to 0.
		/// </summary>
		[Theory]
		[InlineData("WWW", "3", "HOT")]
		[InlineData("WWWL", "0", "EVEN")]
		[InlineData("LLL", "-3", "COLD")]
		[InlineData("LLLLLLW", "0", "EVEN")]
		public void StreakAndLuckFollowWinsAndLosses(string hands, string streak, string luck) {
			Table.Open(0);
			// The static win and loss events are raised directly, so no hands are dealt.
			foreach (char h in hands) (h == 'W' ? AICardHelper.OnPlayerWinEvent : AICardHelper.OnPlayerLosevent)();
			// The trailing newline ends the value, so "3" cannot match a longer number that starts
			// with 3.
			Assert.Contains("TextStreak: " + streak + "\n", Game.Screen());
			Assert.Contains("TextLuck: " + luck + "\n", Game.Screen());
		}

		/// <summary>
		/// The rows sit on the edge between two bands: a roll of 34 still gives JACKSORBETTER, and
		/// 35 gives TWOPAIR.
		/// </summary>
		[Theory]
		[InlineData(34, "JACKSORBETTER")]
		[InlineData(35, "TWOPAIR")]
		public void BoostRollFallsInTheConfiguredBands(int roll, string boost) {
			Table.Open(0);
			int seed = 0;
			// This searches for the first seed whose first Range(0, 100) draw equals roll; seeding
			// again restarts that same sequence, so the next draw is roll again.
			for (; ; seed++) { Random.InitState(seed); if (Random.Range(0, 100) == roll) break; }
			Random.InitState(seed);
			Assert.True(AICardHelper.DefineBoost());
			Assert.Equal(boost, AICardHelper.BoostName());
		}

		// Each builder: the five cards stacked for a boost make that hand on the machine (config patterns where the config has the boost).
		[Theory]
		[InlineData(0, "JACKSORBETTER", null)]
		[InlineData(0, "JACKSORBETTER", "NO_MATCH NO_MATCH NO_MATCH FIRST_MATCH FIRST_MATCH")]
		[InlineData(1, "THREEOFKIND", null)]
		[InlineData(1, "FIVEOFKIND", "FIRST_MATCH FIRST_MATCH FIRST_MATCH FIRST_MATCH WILD_DEUCE")]
		[InlineData(0, "TWOPAIR", null)]
		[InlineData(0, "STRAIGHT", null)]
		[InlineData(0, "FLUSH", null)]
		[InlineData(0, "STRAIGHTFLUSH", null)]
		[InlineData(0, "ROYALFLUSH", "TEN JACK QUEEN KING ACE")]
		[InlineData(1, "WILDROYALFLUSH", "TEN JACK QUEEN KING WILD_DEUCE")]
		[InlineData(4, "FIVEWILDS", "WILD_DEUCE WILD_DEUCE WILD_DEUCE WILD_DEUCE WILD_JOKER_DEUCE")]
		[InlineData(2, "FOUR_5_KING", "FIRST_MATCH FIRST_MATCH FIRST_MATCH FIRST_MATCH NO_MATCH")]
		[InlineData(3, "FOUR_ACESOREIGHTS", "FIRST_MATCH FIRST_MATCH FIRST_MATCH FIRST_MATCH NO_MATCH")]
		public void HandlerStacksTheBoostsHand(int machine, string boost, string pattern) {
			Table.Open(machine);
			GameTypeData rules = Game.Find<GameTypeManager>().GetCurrentGameTypeData();
			// A null pattern means every card setup the config lists for that boost is tried in
			// turn.
			List<string[]> patterns = pattern != null ? new List<string[]> { pattern.Split(' ') }
				: Game.Find<AICardConfig>().GetPossibleBoostForApplying().First(b => b.boostname == boost).hands.Select(h => h.cards).ToList();
			foreach (string[] cards in patterns) {
				ForceBoost(boost, cards);
				// Each pattern is checked on 50 freshly shuffled decks, because the stacking has
				// to work whatever the shuffle leaves.
				for (int i = 0; i < 50; i++) {
					var deck = new Deck(rules.DeckRules);
					deck.Shuffle();
					// PrepareCardsForDeal rearranges the shuffled deck so that its top five cards,
					// drawn next, make the boosted hand.
					new AICardHandler().PrepareCardsForDeal(deck);
					Assert.Equal(boost, Table.Best(rules, deck.Draw(5)));
				}
			}
		}
	}
}
