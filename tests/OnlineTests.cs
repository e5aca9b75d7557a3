// J22 remote config, J15 social login, J16 profile screen: the start with a temp web folder standing for the internet.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using QuadeRex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>
	/// The web folder Game.Web creates gives the signed-in user two friends. The profile database
	/// is a JSON file in the data folder, and the tests read it and seed it directly.
	/// </summary>
	public class OnlineTests {
		static string Web(params (string name, string text)[] storage) => Game.Web(2, storage);

		static string DbFile => Path.Combine(Game.DataDir, "firebase-db.json");
		/// <summary>
		/// The user record sits under users/1001, the id in the web folder's profile file.
		/// </summary>
		static JObject Profile() => (JObject)JObject.Parse(File.ReadAllText(DbFile))["users"]["1001"];
		/// <summary>
		/// Seed replaces the whole database with one record. It has to run after Game.Fresh,
		/// because every Fresh call picks a new DataDir.
		/// </summary>
		static void Seed(string profile) => File.WriteAllText(DbFile, "{\"users\":{\"1001\":" + profile + "}}");

		/// <summary>
		/// With collect false, the welcome chips are left on screen, so a login can happen before
		/// they are collected.
		/// </summary>
		static void Start(string web, bool collect = true) {
			Game.Fresh(web);
			Game.Boot();
			Game.Click("ButtonAccept");
			Game.Wait(2);
			if (collect) { Game.Click("ButtonCollect"); Game.Wait(2); }
		}

		static void Login() {
			Game.Click("ButtonLogin");
			Game.Wait(1);
			Game.Click("ButtonLoginFacebook");
			Game.Wait(0.5f);
		}

		[Fact]
		public void FetchedConfigsChangeTheGame() {
			// The bundled unlockables config is served with its requirement lowered from 10 to 3,
			// together with a constants file that sets only the starting balance.
			string unlockables = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Configs", "unlockables.json")).Replace("\"reqcount\": 10", "\"reqcount\": 3");
			Start(Web(("game-constants.txt", "{\"StartingBalance\": 5000}"), ("unlockables.json", unlockables)));
			Assert.True(GameConstants.OnlineFeaturesOn);
			Assert.Equal(5000, BalanceManager.CurrentBalance);
			// BigSpinCost is not in the fetched constants file, and it reads 2000 here.
			Assert.Equal(2000, GameConstants.BigSpinCost);
			Assert.Contains("[ButtonDeucesWild] Win 3 more hands to unlock", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void ConfigsMissingFromStorageFallBackToLocalAndAFailedDownloadHandsOnNull() {
			// With an empty storage folder, online features are still on, but the local values are
			// used: a balance of 1000 and 10 hands to unlock.
			Start(Web());
			Assert.True(GameConstants.OnlineFeaturesOn);
			Assert.Equal(1000, BalanceManager.CurrentBalance);
			Assert.Contains("[ButtonDeucesWild] Win 10 more hands to unlock", Game.Screen());
			// The variable starts as "none", so a null from the callback can be told apart from a
			// callback that never ran.
			string fetched = "none";
			ConfigManager.DownloadConfig("https://firebasestorage.googleapis.com/missing.json", c => fetched = c);
			Game.Wait(0.1f);
			Assert.Null(fetched);
			Game.NoErrors();
		}

		[Fact]
		public void LoginCreatesTheProfileWritesChangesBackAndLogoutReturnsToGuest() {
			// Logging in before collecting creates a profile with a balance of 0 and the terms
			// marked accepted. Collecting the chips then writes 1000 back to the profile.
			Start(Web(), collect: false);
			Login();
			Assert.Contains("TextSync: Profile synchronization is completed. You are online!", Game.Screen());
			Assert.Equal(0, (int)Profile()["PlayerBalance"]);
			Assert.Equal(1, (int)Profile()["AcceptedTerms"]);
			Game.Click("ButtonCollect");
			Game.Wait(3);
			Assert.Equal(1000, (int)Profile()["PlayerBalance"]);
			string screen = Game.Screen();
			Assert.Contains("TextProfileName: Ann", screen);
			Assert.DoesNotContain("[ButtonLogin]", screen);
			Assert.Equal("me", GameObject.Find("ButtonProfilePic").GetComponent<RawImage>().texture.name);
			int friends = -1;
			// The friend count arrives through a callback, so the test waits before checking it.
			SocialProfileManager.Instance.GetFriendCountQuery(n => friends = n);
			Game.Wait(0.1f);
			Assert.Equal(2, friends);

			Game.Click("ButtonProfilePic");
			Game.Wait(1);
			Game.Click("ButtonLogout");
			Game.Wait(1);
			screen = Game.Screen();
			Assert.Contains("TextUsername: Guest", screen);
			Assert.Contains("[ButtonLogin] LOGIN", screen);

			// a second sign-in in the session takes the record's balance; a restart keeps the sign-in (past the daily bonus), a sign-out does not
			Seed("{\"PlayerBalance\": 9999}");
			Login();
			Assert.Equal(9999, BalanceManager.CurrentBalance);
			// Game.Boot keeps the data folder, and the click on ButtonClose after the wait
			// dismisses the dialog that comes up on restart.
			Game.Boot();
			Game.Wait(3);
			Game.Click("ButtonClose");
			Game.Wait(3);
			Assert.Contains("TextProfileName: Ann", Game.Screen());
			Game.Click("ButtonProfilePic");
			Game.Wait(1);
			Game.Click("ButtonLogout");
			Game.Boot();
			Game.Wait(3);
			Assert.Contains("[ButtonLogin] LOGIN", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void ASecondDevicesLoginRestoresTheProfileTheGameWrote() {
			string web = Web();
			Start(web);
			// The statistics are set before the first login, so the login writes them into the
			// profile. The database file is then copied for the second device.
			PlayerManager.Instance.TotalWins = 7;
			PlayerManager.Instance.TotalBonusJackpot = 2;
			Login();
			string db = File.ReadAllText(DbFile);

			// A fresh data folder with the copied database stands for another device reaching the
			// same profile store.
			Game.Fresh(web);
			File.WriteAllText(DbFile, db);
			Game.Boot();
			Game.Click("ButtonAccept");
			Game.Wait(2);
			Login();
			Assert.Equal(1000, BalanceManager.CurrentBalance);
			Assert.Equal(7, PlayerManager.Instance.TotalWins);
			Assert.Equal(2, PlayerManager.Instance.TotalBonusJackpot);
			Game.NoErrors();
		}

		[Fact]
		public void AProfileWithoutBalanceKeepsLocalValuesForAbsentFieldsAndIsRewrittenFromThem() {
			Start(Web());
			// The seeded record has TotalWins but no balance. After login, wins come from the
			// record while losses and the balance stay local, and the record is rewritten with all
			// three; the losses are stored under the key TotalLoss.
			PlayerManager.Instance.TotalLosses = 3;
			Seed("{\"TotalWins\": 4}");
			Login();
			Assert.Equal(4, PlayerManager.Instance.TotalWins);
			Assert.Equal(3, PlayerManager.Instance.TotalLosses);
			JObject profile = Profile();
			Assert.Equal(1000, (int)profile["PlayerBalance"]);
			Assert.Equal(4, (int)profile["TotalWins"]);
			Assert.Equal(3, (int)profile["TotalLoss"]);
			Game.NoErrors();
		}

		[Fact]
		public void OfflineLoginDoesNothing() {
			// Without a web folder the game runs offline, so the login changes nothing and no
			// database file is created.
			Start(null);
			Login();
			Game.Wait(2);
			Assert.Contains("[ButtonLogin] LOGIN", Game.Screen());
			Assert.False(PlayerManager.Instance.IsLoggedIn);
			Assert.False(File.Exists(DbFile));
			Game.NoErrors();
		}

		[Fact]
		public void AFailedProfileReadSaysSoAndLeavesTheLoginButton() {
			Start(Web());
			File.WriteAllText(DbFile, "{"); // the database cannot be read
			Login();
			Assert.Contains("TextSync: Sorry...Profile servers are not available. Please try again later.", Game.Screen());
			Game.Wait(2);
			Assert.Contains("[ButtonLogin] LOGIN", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void ProfileScreenShowsStatisticsAndTheButtonForTheLoginState() {
			Start(Web());
			Game.Click("ButtonDropDown");
			Game.Wait(1);
			Game.Click("ButtonStatistics");
			Game.Wait(1);
			string screen = Game.Screen();
			Assert.Contains("TextUsername: Guest", screen);
			Assert.Contains("[ButtonLogin] LOG IN", screen);
			Assert.DoesNotContain("[ButtonLogout]", screen);
			Assert.Contains("TextWinnings: $0", screen);

			// 250000 wins are expected on screen as "250.00K", and winnings with thousands
			// separators.
			Seed("{\"PlayerBalance\": 1000, \"TotalWins\": 250000, \"TotalLoss\": 5, \"TotalBonusJackpots\": 2, \"TotalWinnings\": 123456}");
			Game.Click("ButtonLogin", 2);
			Game.Wait(1);
			Game.Click("ButtonLoginFacebook");
			Game.Wait(3);
			Game.Click("ButtonProfilePic");
			Game.Wait(1);
			screen = Game.Screen();
			Assert.Contains("TextUsername: Ann", screen);
			Assert.Contains("[ButtonLogout] LOG OUT", screen);
			Assert.Contains("TextWins: 250.00K", screen);
			Assert.Contains("TextLosses: 5", screen);
			Assert.Contains("TextJackpots: 2", screen);
			Assert.Contains("TextWinnings: $123,456", screen);
			Assert.Equal("me", GameObject.Find("ImageUser").GetComponent<RawImage>().texture.name);
			Game.NoErrors();
		}
	}
}
