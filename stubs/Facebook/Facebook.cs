// Stand-in for the Facebook SDK (Facebook.Unity): sign-in signs in the user described in
// $STANDIN_WEB/facebook/me.json and is cancelled when that file is absent (offline = cancelled).
// me.json: {"id": "1001", "name": "Ann Lee", "picture": "me.png", "friends": [{"id": "1002", "name": "Bo"}]};
// the picture file lies beside it. Graph queries (/me, /me/friends, /me/picture) answer from it.
// Callbacks arrive on a later frame, as the real SDK's do. The signed-in user id is kept in facebook-session.txt
// in the data folder until LogOut, and Init restores that session while me.json is still that user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void FacebookDelegate<T>(T result);
	public enum HttpMethod { GET }

	public interface ILoginResult {
		bool Cancelled { get; }
		string Error { get; }
	}
	public interface IGraphResult {
		bool Cancelled { get; }
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		Texture2D Texture { get; }
	}
	class Result : ILoginResult, IGraphResult {
		public bool Cancelled { get; set; }
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		internal AccessToken(string userId) { UserId = userId; TokenString = "standin-token-" + userId; }
	}

	public static class FB {
		static readonly UnityEngine.Object sdk = new UnityEngine.Object { name = "Facebook" };
		static FB() { Engine.ResetHooks += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; }; }

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(Action onInitComplete) => Engine.Schedule(sdk, 0, () => {
			IsInitialized = true;
			string id = File.Exists(SessionFile) ? File.ReadAllText(SessionFile) : null;
			if (id != null && id == (string)Me()?["id"]) AccessToken.CurrentAccessToken = new AccessToken(id);
			onInitComplete?.Invoke();
		});

		public static void LogInWithReadPermissions(FacebookDelegate<ILoginResult> callback = null) => Engine.Schedule(sdk, 0, () => {
			JObject me = Me();
			if (me != null) { AccessToken.CurrentAccessToken = new AccessToken((string)me["id"]); File.WriteAllText(SessionFile, (string)me["id"]); }
			callback?.Invoke(new Result { Cancelled = me == null });
		});

		public static void LogOut() { AccessToken.CurrentAccessToken = null; File.Delete(SessionFile); }
		static string SessionFile => Path.Combine(Application.DataFolder, "facebook-session.txt");

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData) =>
			Engine.Schedule(sdk, 0, () => callback?.Invoke(Graph(query)));

		/// <summary>me.json, or null when offline or absent.</summary>
		internal static JObject Me() {
			string file = MeFile();
			return file != null && File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
		}
		static string MeFile() {
			string web = Environment.GetEnvironmentVariable("STANDIN_WEB");
			return string.IsNullOrEmpty(web) ? null : Path.Combine(web, "facebook", "me.json");
		}

		static Result Graph(string query) {
			JObject me = IsLoggedIn ? Me() : null;
			if (me == null) return new Result { Error = "An active access token must be used to query information about the current user." };
			string[] parts = query.Split('?');
			string path = parts[0].Trim('/');
			if (path == "me/friends") return new Result { ResultDictionary = new Dictionary<string, object> { ["data"] = Plain(me["friends"] ?? new JArray()) } };
			if (path == "me/picture") {
				string file = Path.Combine(Path.GetDirectoryName(MeFile()), (string)me["picture"] ?? "");
				if (!File.Exists(file)) return new Result { Error = "No picture" };
				Texture2D tx = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(file) };
				tx.LoadImage(File.ReadAllBytes(file));
				return new Result { Texture = tx, ResultDictionary = new Dictionary<string, object>() };
			}
			if (path != "me") return new Result { Error = "Unsupported query: " + query };
			// Graph answers the id and the fields asked for; first_name is the name's first word.
			var all = (Dictionary<string, object>)Plain(me);
			all["first_name"] = ((string)me["name"] ?? "").Split(' ')[0];
			string fields = parts.Length > 1 ? parts[1].Split('&').FirstOrDefault(p => p.StartsWith("fields=")) : null;
			if (fields == null) return new Result { ResultDictionary = all };
			var asked = new HashSet<string>(fields.Substring(7).Split(',')) { "id" };
			return new Result { ResultDictionary = all.Where(kv => asked.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value) };
		}

		static object Plain(JToken t) => t switch {
			JObject o => o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value)),
			JArray a => a.Select(Plain).ToList(),
			JValue v => v.Value,
			_ => null,
		};
	}
}
