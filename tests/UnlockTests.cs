// J14 unlockables: through the start's scenes (wins up to an unlock, fanfare, table switch, lobby, next
// unlock, upsell); and the rules of UnlockablesController and UnlockableData.ReturnString's tokens.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MimeBex;
using QuadeRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = QuadeRex.UnlockablesController.UNLOCKTYPES;

namespace VideoPoker.Tests {
	/// <summary>
	/// Checks unlock progress both through scenes and by calling UnlockablesController directly.
	/// WinAHand forces a win: it gives every luck level a full boost chance, makes the first boost
	/// a three of a kind of matching cards, then holds all five and draws, leaving the game in
	/// OFFER_BONUS. The scene tests set PlayerManager.TotalWins near a requirement and read the
	/// host's screen text for the next-unlock widget, the unlock fanfare, the upsell and the lobby
	/// buttons. The direct tests check wins-left counts, the order unlocks fire in, and the tokens
	/// filled into unlock texts.
	/// </summary>
	public class UnlockTests {
		/// <summary>
		/// Screen text of the sign-in upsell's button.
		/// </summary>
		const string Upsell = "[ButtonLoginFacebook] LOG IN WITH FACEBOOK";
		static UnlockablesController Unlocks => UnlockablesController.Instance;

		/// <summary>Deals a boosted three of a kind, holds it all and draws: a win on any machine.</summary>
		internal static void WinAHand() {
			AICardConfig config = Game.Find<AICardConfig>();
			foreach (var level in config.GetPossibleLuckLevels()) level.boostchancepercent = 100;
			var boost = config.GetPossibleBoostForApplying()[0];
			boost.boostname = "THREEOFKIND";
			boost.boostchance = 100;
			boost.hands = new[] { new AICardConfig.AIHandCardsSetup { cards = new[] { "FIRST_MATCH", "FIRST_MATCH", "FIRST_MATCH", "NO_MATCH", "NO_MATCH" }, chance = 100 } };
			Table.Deal();
			// Clicks each of the five cards to hold it before drawing.
			for (int i = 1; i <= 5; i++) Game.Click("ButtonCard", i);
			Table.Deal();
			Assert.Equal(GameStateManager.GAME_STATE.OFFER_BONUS, GameStateManager.CurrentGameState);
		}

		/// <summary>
		/// A machine counts as locked while its SpriteLock child is active.
		/// </summary>
		static bool Locked(string button) => GameObject.Find(button).transform.Find("SpriteLock").gameObject.activeSelf;

		[Fact]
		public void WinsUpToAnUnlockShowTheFanfareSwitchTableAndUnlockTheLobbyMachine() {
			Game.ToLobby();
			PlayerManager.Instance.TotalWins = 9;
			Game.Find<MainMenu>().RefreshMenu();
			// With 9 wins, one more unlocks Deuces Wild.
			Assert.Contains("[ButtonDeucesWild] Win 1 more hand to unlock  DEUCES WILD <lock> (disabled)", Game.Screen());
			Assert.True(Locked("ButtonDeucesWild"));
			Game.Click("ButtonJacksOrBetter");
			Game.Wait(3);
			Assert.Contains("SpriteNextUnlock: <unlock-deuceswild>\nLabelNextUnlock: Wins to next unlock:\nTextNextUnlock: 1\n", Game.Screen());

			WinAHand();
			Game.Wait(3);
			string screen = Game.Screen();
			// After the win, the next unlock is Double Bonus with 15 wins to go.
			Assert.Contains("SpriteNextUnlock: <unlock-doublebonus>\nLabelNextUnlock: Wins to next unlock:\nTextNextUnlock: 15\n", screen);
			Assert.Contains("TextUnlock: Deuces Wild unlocked! / Min bet: 200 \nSpriteUnlock-deuceswild: <unlock-deuceswild>\n[ButtonSwitchTable] PLAY NOW", screen);
			// Only one fanfare is shown, and no upsell appears alongside it.
			Assert.Single(Regex.Matches(screen, "SpriteUnlock-"));
			Assert.DoesNotContain(Upsell, screen);

			Game.Click("ButtonSwitchTable");
			Game.Wait(2);
			screen = Game.Screen();
			// Switching tables deals five Deuces Wild card backs; the fanfare is gone and the
			// upsell now shows.
			Assert.Equal(5, Regex.Matches(screen, "CardFront: <card-back-deuces-wild>").Count);
			Assert.DoesNotContain("TextUnlock:", screen);
			Assert.Contains(Upsell, screen);
			Game.Click("ButtonClose");
			// Closing the upsell leaves no dialog active.
			Assert.False(VeilManager.IsAnyDialogActive());

			Game.Click("ButtonLobby");
			Game.Click("ButtonConfirm");
			Game.Wait(3);
			Assert.Contains("[ButtonDeucesWild] Min bet: 200  DEUCES WILD\n", Game.Screen());
			// Back in the lobby, Deuces Wild is open and Double Bonus is the next locked machine.
			Assert.False(Locked("ButtonDeucesWild"));
			Assert.Contains("[ButtonDoubleBonus] Win 15 more hands to unlock  DOUBLE BONUS <lock> (disabled)", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void ReqStateCountsWinsLeftAndTheNextUnlockIsTheNearestStillLocked() {
			Table.Open(0);
			PlayerManager.Instance.TotalWins = 3;
			// 3 wins leave 7 for Deuces Wild, so it needs 10; NULL answers -1.
			Assert.Equal(7, Unlocks.CheckReqState(T.deuceswild));
			Assert.Equal(-1, Unlocks.CheckReqState(T.NULL));
			Unlocks.UnlockWidgetInfoReceive(out T type, out int left);
			Assert.Equal((T.deuceswild, 7), (type, left));

			// met but not yet shown: a count of none left, passed over for the next one
			PlayerManager.Instance.TotalWins = 12;
			Assert.Equal(-2, Unlocks.CheckReqState(T.deuceswild));
			Unlocks.UnlockWidgetInfoReceive(out type, out left);
			// Double Bonus has 13 left at 12 wins, so it needs 25.
			Assert.Equal((T.doublebonus, 13), (type, left));
			Unlocks.SetUnlockState(T.doublebonus, true);
			// Marking it unlocked gives -1 and moves the widget on to Big Spin: 28 left at 12
			// wins, so it needs 40.
			Assert.Equal(-1, Unlocks.CheckReqState(T.doublebonus));
			Unlocks.UnlockWidgetInfoReceive(out type, out left);
			Assert.Equal((T.bigspin, 28), (type, left));

			PlayerManager.Instance.TotalWins = 100;
			Unlocks.UnlockWidgetInfoReceive(out type, out left);
			// With every requirement met, NULL with int.MaxValue comes back and the next-unlock
			// widget is hidden.
			Assert.Equal((T.NULL, int.MaxValue), (type, left));
			UnlockableNextView.UnlockableNextViewUpdateEvent();
			Assert.DoesNotContain("NextUnlock", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void RequirementsMetTogetherUnlockOneFanfareAtATimeAndBigSpinsOpensItsWheel() {
			Table.Open(0);
			PlayerManager.Instance.TotalWins = 40;
			// At 40 wins all three requirements are met, and Big Spin is the one that fires first.
			Assert.Equal(T.bigspin, Unlocks.CheckForUnlockEvents());
			Game.Wait(1);
			string screen = Game.Screen();
			Assert.Contains("TextUnlock: Big Spin unlocked! / Spin for 2,000 \nSpriteUnlock-bigspin: <unlock-bigspin>\n", screen);
			Assert.Single(Regex.Matches(screen, "SpriteUnlock-"));
			// Deuces Wild's event does not fire at this point.
			Assert.False(Unlocks.CheckUnlockEvent(T.deuceswild));
			Game.Click("ButtonSwitchTable");
			Game.Wait(2);
			Assert.Equal("BigSpin", SceneManager.GetActiveScene().name);
			Assert.Contains("[ButtonStart] <sprite=0> 2,000 (disabled)", Game.Screen());

			// The remaining unlocks fire one per call, then NULL.
			Assert.Equal(T.deuceswild, Unlocks.CheckForUnlockEvents());
			Assert.Equal(T.doublebonus, Unlocks.CheckForUnlockEvents());
			Assert.Equal(T.NULL, Unlocks.CheckForUnlockEvents());
			Assert.True(new[] { T.bigspin, T.deuceswild, T.doublebonus }.All(Unlocks.GetUnlockState));
			Assert.False(Unlocks.GetUnlockState(T.aceseights));
			Game.NoErrors();
		}

		[Fact]
		public void UpsellIsOfferedOnceWhenItsCountIsReachedAndOnlyWhenNotSignedIn() {
			// online, with Facebook's user, and a config that asks for the upsell two wins after Deuces Wild's unlock
			Game.ToLobby(Game.Web(0, ("unlockables.json",
				File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Configs", "unlockables.json")).Replace("\"upsellcount\": 10", "\"upsellcount\": 12"))));
			Game.Click("ButtonJacksOrBetter");
			Game.Wait(3);

			// Sets the win count, checks which unlock fires, and closes its fanfare if there is
			// one.
			void Wins(int wins, T unlocked) {
				PlayerManager.Instance.TotalWins = wins;
				Assert.Equal(unlocked, Unlocks.CheckForUnlockEvents());
				Game.Wait(1);
				if (unlocked != T.NULL) { Game.Click("ButtonClose"); Game.Wait(1); Assert.DoesNotContain("TextUnlock:", Game.Screen()); }
			}
			Wins(10, T.deuceswild);
			Assert.DoesNotContain(Upsell, Game.Screen());
			Wins(12, T.NULL);
			// At 12 wins, two after Deuces Wild's unlock, the upsell is shown without a new
			// unlock.
			Assert.Contains(Upsell, Game.Screen());
			Game.Click("ButtonClose");
			Wins(13, T.NULL);
			// It is not offered again at 13.
			Assert.DoesNotContain(Upsell, Game.Screen());

			Game.Click("ButtonLogin");
			Game.Wait(1);
			Game.Click("ButtonLoginFacebook");
			Game.Wait(1);
			// After signing in, a later unlock brings no upsell.
			Assert.True(PlayerManager.Instance.IsLoggedIn);
			Wins(25, T.doublebonus);
			Assert.DoesNotContain(Upsell, Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void UnlockTextsFillTheirTokens() {
			Game.ToLobby();
			(GameConstants.minDeucesWild, GameConstants.minDoubleBonus, GameConstants.minAcesEights, GameConstants.minDeucesJokersWild) = (210, 220, 330, 340);
			string S(T t, UnlockableData.string_type s, int wins = -1) => Unlocks.GetString(t, s, wins);
			Assert.Equal("Win 1 more hand to unlock ", S(T.deuceswild, UnlockableData.string_type.winrequirements, 1));
			// The wins token picks "hand" or "hands" by the count.
			Assert.Equal("Win 2 more hands to unlock ", S(T.deuceswild, UnlockableData.string_type.winrequirements, 2));
			Assert.Equal("Big Spin unlocked!\nSpin for 2,000 ", S(T.bigspin, UnlockableData.string_type.fanfare));
			// Big Spin's text shows its cost; each machine's text shows the minimum bet set above.
			Assert.Equal(new[] { "Cost: 2,000 ", "Min bet: 210 ", "Min bet: 220 ", "Min bet: 330 ", "Min bet: 340 " },
				new[] { T.bigspin, T.deuceswild, T.doublebonus, T.aceseights, T.deucesjokerwild }.Select(t => S(t, UnlockableData.string_type.unlocked)));
			Game.NoErrors();
		}
	}
}
