// J1 start, J2 lobby, J3 first run: through the start's own host and scene builders; J23 a win kept
// past quitting: through the start's program with typed lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MimeBex;
using QuadeRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using VideoPokerApp;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>
	/// Checks the game's start-up and lobby through the test host: Game.Fresh clears saved state
	/// and Game.Boot starts the game, after which assertions read the active scene, static
	/// constants and the host's text rendering of the screen. The first-run test boots twice to
	/// show that the terms and the starting chips appear only on the first start. The quitting test
	/// instead runs Program.Main with a Typed reader as standard input, so the start's own command
	/// loop makes the clicks and waits, with a test step run between typed lines. The last test
	/// awards chips before Host.Boot to check that they add to the saved balance.
	/// </summary>
	public class StartTests {
		[Fact]
		public void StartLoadsConfigsOfflineAndOpensTheLobby() {
			Game.Fresh();
			Game.Boot();
			// A fresh boot runs offline with a starting balance of 1000.
			Assert.False(GameConstants.OnlineFeaturesOn);
			Assert.Equal(1000, GameConstants.StartingBalance);
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Assert.Contains("[ButtonJacksOrBetter]", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void FirstRunAcceptsTermsThenGrantsStartingChipsOnce() {
			Game.Fresh();
			Game.Boot();
			string first = Game.Screen();
			Assert.Contains("[ButtonAccept]", first);
			Assert.Contains("Here are your free chips: 1,000", first);
			Game.Click("ButtonAccept");
			Game.Wait(2);
			Game.Click("ButtonCollect");
			Game.Wait(2);
			// Collecting grants the 1000 starting chips.
			Assert.Equal(1000, BalanceManager.CurrentBalance);
			Assert.DoesNotContain("[ButtonCollect]", Game.Screen());

			// On the second boot the balance is kept and neither the terms nor the chips are
			// offered again.
			Game.Boot();
			string second = Game.Screen();
			Assert.Contains("balance 1,000", second);
			Assert.DoesNotContain("[ButtonAccept]", second);
			Assert.DoesNotContain("[ButtonCollect]", second);
			Game.NoErrors();
		}

		[Fact]
		public void LobbyEnablesMachinesByBalanceAndUnlocksAndOpensThem() {
			Game.ToLobby();
			string lobby = Game.Screen();
			// Carriage returns are removed so the check holds with either line ending.
			Assert.Contains("[ButtonJacksOrBetter] JACKS OR BETTER\n", lobby.Replace("\r", ""));
			// Deuces Wild is disabled while 10 wins are still needed.
			Assert.Contains("[ButtonDeucesWild] Win 10 more hands to unlock  DEUCES WILD <lock> (disabled)", lobby);
			Assert.Contains("TextBalance: 1,000", lobby);
			Assert.Contains("[ButtonDropDown] MENU", lobby);

			Game.Click("ButtonDropDown");
			Game.Wait(1);
			Assert.Contains("[ButtonSettings] SETTINGS", Game.Screen());

			Game.Click("ButtonJacksOrBetter");
			Game.Wait(2);
			Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
			Assert.Equal(0, PlayerManager.Gameplay_CurrVariant);

			// A scene with no entry in the interface list loads without an error.
			var views = (List<GlobalUserInterfaceController.SceneUserInterfaceView>)typeof(GlobalUserInterfaceController)
				.GetField("SceneUserInterfaces", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GlobalUserInterfaceController.Instance);
			views.RemoveAll(v => v.Scene == GameScenes.MainMenu);
			Game.Click("ButtonLobby");
			// Leaving the table asks for confirmation.
			Game.Click("ButtonConfirm");
			Game.Wait(3);
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Game.NoErrors();
		}

		/// <summary>Standard input for the start: typed lines, with the test's steps run between them.</summary>
		class Typed : TextReader {
			/// <summary>
			/// Holds typed lines as strings and test steps as Actions, in the order given.
			/// </summary>
			readonly Queue<object> lines;
			public Typed(params object[] lines) { this.lines = new Queue<object>(lines); }
			public override string ReadLine() {
				// Any steps at the head of the queue run before the next line is returned.
				while (lines.Count > 0 && lines.Peek() is Action step) { lines.Dequeue(); step(); }
				// Null once the queue is empty marks the end of input, as from a closed stream.
				return lines.Count > 0 ? (string)lines.Dequeue() : null;
			}
		}

		[Fact]
		public void QuittingRightAfterAWinKeepsTheWin() {
			Game.Fresh();
			long won = 0;
			TextReader stdin = Console.In;
			Console.SetIn(new Typed("click ButtonAccept", "wait 2", "click ButtonCollect", "wait 2", "click ButtonJacksOrBetter", "wait 3",
				(Action)(() => { UnlockTests.WinAHand(); won = BalanceManager.CurrentBalance + BetManager.PendingChipsWon; }), "quit"));
			// Console.In is restored in finally so later tests read the real input.
			try { Program.Main(new string[0]); } finally { Console.SetIn(stdin); }
			Assert.True(won > 980);
			// After "quit", the saved balance includes the win.
			Assert.Equal(won, PlayerPrefs.GetInt(BalanceManager.BALANCE_PREFS_KEY));
		}

		[Fact]
		public void ChipsAwardedBeforeTheBalanceManagerStartsAddToTheKeptBalance() {
			Game.Fresh();
			PlayerPrefs.SetInt(BalanceManager.BALANCE_PREFS_KEY, 1000);
			// Awards 500 while 1000 is saved and before the balance manager has started; both the
			// live and the saved balance must come to 1500.
			BalanceManager.ModifyBalance(500);
			Host.Boot();
			Assert.Equal(1500, BalanceManager.CurrentBalance);
			Assert.Equal(1500, PlayerPrefs.GetInt(BalanceManager.BALANCE_PREFS_KEY));
		}
	}
}
