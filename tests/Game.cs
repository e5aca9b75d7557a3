// Test helper: a fresh game in process (new data folder, offline unless a web folder is given),
// started through the app's own host and scene builders.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using VideoPokerApp;
using Xunit;

namespace VideoPoker.Tests {
	public static class Game {
		public static string DataDir;

		/// <summary>A fresh data folder and engine; optionally a web folder standing for the internet.</summary>
		public static void Fresh(string web = null) {
			DataDir = Path.Combine(Path.GetTempPath(), "vp-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataDir);
			Environment.SetEnvironmentVariable("STANDIN_DATA", DataDir);
			Environment.SetEnvironmentVariable("STANDIN_WEB", web);
			UnityEngine.Random.InitState(7);
			Engine.Reset();
		}

		/// <summary>Starts the game as the start command does (the data folder is kept between boots).</summary>
		public static void Boot() => Host.Boot();

		public static string Screen() => Host.Screen();
		public static void Click(string name, int n = 1) => Assert.StartsWith("clicked", Host.Click(name, n));
		public static void Wait(float s) => Host.Wait(s);

		/// <summary>A fresh game taken through the terms of service and the welcome chips to the lobby.</summary>
		public static void ToLobby() {
			Fresh();
			Boot();
			Click("ButtonAccept");
			Wait(2);
			Click("ButtonCollect");
			Wait(2);
		}

		public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
		public static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Select(e => e.ToString())));
	}
}
