// J13 daily bonus: a returning player's bonus through the start's host, and DailyBonusPeriod's rules.
// The clock is moved through the launch time recorded in PlayerPrefs (local ticks).
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using QuadeRex;
using UnityEngine;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>
	/// The tests set the recorded launch time and day ID in PlayerPrefs before DailyBonusPeriod
	/// reads them.
	/// </summary>
	public class DailyBonusTests {
		const string LastLaunch = "DailyBonus.LastLaunchTime", DayID = "DailyBonus.DayID";

		static void Record(double hoursAgo, int day) {
			// The launch time is stored as a string of local ticks, moved back by the given number
			// of hours.
			PlayerPrefs.SetString(LastLaunch, DateTime.Now.AddHours(-hoursAgo).Ticks.ToString());
			PlayerPrefs.SetInt(DayID, day);
		}
		/// <summary>
		/// Number takes the last run of digits and commas at the end of the named line, removes the
		/// commas and parses it; the "\r?" allows CRLF line ends.
		/// </summary>
		static int Number(string screen, string name) => int.Parse(Regex.Match(screen, name + @": .*?([\d,]+)\r?$", RegexOptions.Multiline).Groups[1].Value.Replace(",", ""));

		[Fact]
		public void ReturningPlayerSpinsTheDailyWheelAndCollectsTheTotal() {
			// online, with Facebook's user and seven friends: the friend tier paid is the one highlighted (5 FRIENDS)
			Game.ToLobby(Game.Web(7));
			Assert.DoesNotContain("DAILY BONUS", Game.Screen());
			PlayerManager.Instance.TotalWins = 10;
			PlayerManager.Instance.PlayerBalance = 150;
			// A launch 25 hours ago, recorded on day 0, makes the next boot a returning player's
			// bonus.
			Record(25, 0);

			Game.Boot();
			Game.Wait(2);
			string shown = Game.Screen();
			// The returning player is offered DAY 2 with a 750 reward.
			Assert.Contains("TextDay: DAY 2\nTextReward: <sprite=\"goldChipWT\" index=0><b>750</b>\nSpriteGlow", shown.Replace("\r", ""));
			Assert.Contains("TextDay: 1 FRIEND", shown);
			Assert.Contains("[ButtonLoginDaily] LOGIN", shown);
			Game.Click("ButtonLoginDaily");
			Game.Wait(2);
			Assert.Contains("TextDay: 5 FRIENDS\nTextReward: <sprite=\"goldChipWT\" index=0><b>1000</b>\nSpriteGlow", Game.Screen().Replace("\r", ""));
			Game.Click("ButtonSpin");
			Game.Wait(8);
			string won = Game.Screen();
			int total = Number(won, "TextWinAmount");
			// The total is the wheel's prize shown in the fanfare plus the 750 day reward and the
			// 1000 friend reward.
			Assert.Equal(Number(won, "TextFanfare") + 750 + 1000, total);

			Game.Click("ButtonCollect");
			Game.Wait(4);
			Assert.Equal(150 + total, BalanceManager.CurrentBalance);
			Assert.DoesNotContain("DAILY BONUS", Game.Screen());
			Assert.Contains("[ButtonDeucesWild] Min bet: 200  DEUCES WILD\n", Game.Screen().Replace("\r", ""));
			// Collecting saves day ID 1.
			Assert.Equal(1, PlayerPrefs.GetInt(DayID));
			Game.NoErrors();

			// A second boot in the same period offers no bonus.
			Game.Boot();
			Game.Wait(2);
			Assert.DoesNotContain("DAILY BONUS", Game.Screen());
		}

		[Fact]
		public void ClosingTheDailyBonusUnspunLeavesNoHandlerOnTheWheel() {
			Game.ToLobby();
			Record(25, 0);
			Game.Boot();
			Game.Wait(2);
			Game.Click("ButtonClose");
			Game.Wait(3);
			Game.Click("ButtonJacksOrBetter");
			Game.Wait(3);
			// This reads the wheel's private static completion delegate, treating null as an empty
			// list of handlers.
			var spun = (Delegate)typeof(WheelSpinner).GetField("OnSpinComplete", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Assert.DoesNotContain(spun?.GetInvocationList() ?? new Delegate[0], d => d.Target is DailyBonusController);
		}

		[Fact]
		public void NothingRecordedStartsAtDayZero() {
			Game.Fresh();
			var period = new DailyBonusPeriod(DateTime.Now);
			Assert.False(period.HasLastLaunchTime());
			// A launch time set on an empty record starts the day count at 0.
			period.SetLaunchTime(DateTime.Now, true, 6);
			Assert.True(period.HasLastLaunchTime());
			Assert.Equal(0, period.GetBonusDayID());
		}

		[Theory]
		[InlineData(23, 2, false, 3)]  // within the period
		[InlineData(30, 2, true, 3)]   // period passed, within two: the next day
		[InlineData(49, 4, true, 0)]   // a longer gap starts again
		public void PeriodAndDayRules(double hoursAgo, int day, bool available, int nextDay) {
			Game.Fresh();
			Record(hoursAgo, day);
			var period = new DailyBonusPeriod(DateTime.Now);
			// IsDailyBonusAvailable takes the period length in hours.
			Assert.Equal(available, period.IsDailyBonusAvailable(24));
			period.SetLaunchTime(DateTime.Now, true, 6);
			// Worked rows: day 2 moves to 3 both at 23 and at 30 hours, but after 49 hours day 4
			// drops back to 0.
			Assert.Equal(nextDay, period.GetBonusDayID());
		}
	}
}
