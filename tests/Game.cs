// Test helper: a fresh game in process (new data folder, offline unless a web folder is given),
// started through the app's own host and scene builders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using UnityEngine;
using VideoPokerApp;
using Xunit;

namespace VideoPoker.Tests {
	public static class Game {
		public static string DataDir;

		static List<(FieldInfo field, object value)> statics;

		/// <summary>The game's static fields as they were before the first run (a new process has them so).</summary>
		static void ResetStatics() {
			if (statics == null) {
				statics = new List<(FieldInfo, object)>();
				var types = new HashSet<Type>();
				foreach (Type t in typeof(QuadeRex.PlayerManager).Assembly.GetTypes())
					for (Type b = t; b != null && b.Assembly == t.Assembly; b = b.BaseType) if (!b.ContainsGenericParameters) types.Add(b);
				foreach (Type t in types)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
			}
			foreach (var (field, value) in statics) {
				field.SetValue(null, value);
				if (value is System.Collections.IList list) list.Clear();
				else if (value is System.Collections.IDictionary dict) dict.Clear();
			}
		}

		/// <summary>A fresh data folder and engine; optionally a web folder standing for the internet.</summary>
		public static void Fresh(string web = null) {
			Engine.Reset(); // the last run's objects go first: what their OnDestroy saves (BetManager pays a pending win) stays in the last data folder
			ResetStatics();
			DataDir = Path.Combine(Path.GetTempPath(), "vp-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataDir);
			Environment.SetEnvironmentVariable("STANDIN_DATA", DataDir);
			Environment.SetEnvironmentVariable("STANDIN_WEB", web);
			UnityEngine.Random.InitState(7);
			Engine.Reset();
		}

		/// <summary>Starts the game as the start command does (the data folder is kept between boots).</summary>
		public static void Boot() {
			Engine.Reset();
			ResetStatics();
			Host.Boot();
		}

		public static string Screen() => Host.Screen();
		public static void Click(string name, int n = 1) => Assert.StartsWith("clicked", Host.Click(name, n));
		public static void Wait(float s) => Host.Wait(s);

		/// <summary>A fresh game taken through the terms of service and the welcome chips to the lobby.</summary>
		public static void ToLobby(string web = null) {
			Fresh(web);
			Boot();
			Click("ButtonAccept");
			Wait(2);
			Click("ButtonCollect");
			Wait(2);
		}

		/// <summary>A web folder standing for the internet: google.com answers, the given storage files, the Facebook user Ann with that many friends.</summary>
		public static string Web(int friends, params (string name, string text)[] storage) {
			string web = Path.Combine(Path.GetTempPath(), "vp-web-" + Guid.NewGuid().ToString("N"));
			foreach (string dir in new[] { "google.com", "facebook", "firebasestorage.googleapis.com" }) Directory.CreateDirectory(Path.Combine(web, dir));
			File.WriteAllText(Path.Combine(web, "google.com", "index.html"), "<html></html>");
			foreach (var (name, text) in storage) File.WriteAllText(Path.Combine(web, "firebasestorage.googleapis.com", name), text);
			File.WriteAllText(Path.Combine(web, "facebook", "me.json"), "{\"id\":\"1001\",\"name\":\"Ann Lee\",\"picture\":\"me.png\",\"friends\":[" + string.Join(",", Enumerable.Repeat("{}", friends)) + "]}");
			File.WriteAllBytes(Path.Combine(web, "facebook", "me.png"), new byte[] { 1 });
			return web;
		}

		public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
		public static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Select(e => e.ToString())));
	}
}
