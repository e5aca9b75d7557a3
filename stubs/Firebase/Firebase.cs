// Stand-in for the Firebase SDK: Storage (download URLs under $STANDIN_WEB/firebasestorage.googleapis.com/),
// Database (the whole tree kept as JSON in firebase-db.json in the data folder) and Auth (signs in the
// Facebook stand-in's user). Tasks finish on the main thread on a later frame; ContinueWith runs on a
// thread-pool thread, as the SDK's does, and Firebase.Extensions' ContinueWithOnMainThread on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase {
	static class Later {
		static readonly UnityEngine.Object sdk = new UnityEngine.Object { name = "Firebase" };
		internal static void Run(Task task) => Engine.Schedule(sdk, 0, task.RunSynchronously);
		internal static Task OnMainThread(Task task, Action continuation) {
			var done = new TaskCompletionSource<bool>();
			void Poll() { if (!task.IsCompleted) Engine.Schedule(sdk, 0, Poll); else { continuation(); done.SetResult(true); } }
			Engine.Schedule(sdk, 0, Poll);
			return done.Task;
		}
	}
	public class FirebaseTask : Task {
		internal FirebaseTask(Action work) : base(work) { Later.Run(this); }
		public new Task ContinueWith(Action<Task> continuation) => base.ContinueWith(continuation, TaskScheduler.Default);
	}
	public class FirebaseTask<T> : Task<T> {
		internal FirebaseTask(Func<T> work) : base(work) { Later.Run(this); }
		public new Task ContinueWith(Action<Task<T>> continuation) => base.ContinueWith(continuation, TaskScheduler.Default);
	}
}

namespace Firebase.Extensions {
	public static class TaskExtension {
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) => Later.OnMainThread(task, () => continuation(task));
		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) => Later.OnMainThread(task, () => continuation(task));
	}
}

namespace Firebase.Storage {
	public class FirebaseStorage {
		public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();
		public StorageReference GetReference(string path) => new StorageReference(path);
	}

	public class StorageReference {
		readonly string path;
		internal StorageReference(string path) { this.path = path.Trim('/'); }
		/// <summary>Fails when offline or when $STANDIN_WEB/firebasestorage.googleapis.com/PATH is missing.</summary>
		public FirebaseTask<Uri> GetDownloadUrlAsync() => new FirebaseTask<Uri>(() => {
			string web = Environment.GetEnvironmentVariable("STANDIN_WEB");
			if (string.IsNullOrEmpty(web)) throw new Exception("Network error: storage unreachable.");
			if (!File.Exists(Path.Combine(web, "firebasestorage.googleapis.com", path))) throw new Exception("Object does not exist at location: " + path);
			// The URL here is the storage host followed by the raw path, unlike Firebase's
			// download URLs, which name the bucket, percent-encode the path and carry an access
			// token.
			return new Uri("https://firebasestorage.googleapis.com/" + path);
		});
	}
}

namespace Firebase.Database {
	public class FirebaseDatabase {
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
		public DatabaseReference RootReference => new DatabaseReference(new string[0]);
		public DatabaseReference GetReference(string path) => RootReference.Child(path);
	}

	public class DatabaseReference {
		readonly string[] path;
		internal DatabaseReference(string[] path) { this.path = path; }
		public DatabaseReference Child(string pathString) => new DatabaseReference(path.Concat(pathString.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());
		public FirebaseTask<DataSnapshot> GetValueAsync() => new FirebaseTask<DataSnapshot>(() => new DataSnapshot(Find(Load(), path)));
		public FirebaseTask SetValueAsync(object value) => new FirebaseTask(() => Set(value == null ? null : JToken.FromObject(value)));
		public FirebaseTask SetRawJsonValueAsync(string jsonValue) => new FirebaseTask(() => Set(jsonValue == null ? null : JToken.Parse(jsonValue)));
		public override string ToString() => "/" + string.Join("/", path);

		static string FilePath => Path.Combine(Application.DataFolder, "firebase-db.json");
		static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
		internal static JToken Find(JToken node, IEnumerable<string> path) {
			foreach (string key in path) node = (node as JObject)?[key];
			return node;
		}
		void Set(JToken value) {
			JObject root = Load();
			if (path.Length == 0) root = value as JObject ?? new JObject();
			else {
				JObject parent = root;
				foreach (string key in path.Take(path.Length - 1)) {
					if (!(parent[key] is JObject next)) parent[key] = next = new JObject();
					parent = next;
				}
				if (value == null || value.Type == JTokenType.Null) parent.Remove(path[path.Length - 1]);
				else parent[path[path.Length - 1]] = value;
			}
			File.WriteAllText(FilePath, root.ToString());
		}
	}

	public class DataSnapshot {
		readonly JToken node;
		internal DataSnapshot(JToken node) { this.node = node; }
		public DataSnapshot Child(string path) => new DataSnapshot(DatabaseReference.Find(node, path.Split('/', StringSplitOptions.RemoveEmptyEntries)));
		/// <summary>Numbers as long or double, objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;; null when absent.</summary>
		public object GetValue(bool useExportFormat) => Plain(node);
		static object Plain(JToken t) => t switch {
			JObject o => o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value)),
			JArray a => a.Select(Plain).ToList(),
			JValue v => v.Value,
			_ => null,
		};
	}
}

namespace Firebase.Auth {
	public class Credential { }
	public static class FacebookAuthProvider {
		/// <summary>
		/// The access token is ignored here and every credential is alike, unlike Firebase, which
		/// builds the credential from the token and checks it at sign-in; here sign-in takes the
		/// user from me.json instead.
		/// </summary>
		public static Credential GetCredential(string accessToken) => new Credential();
	}

	public class FirebaseUser {
		public string UserId { get; internal set; }
		public string DisplayName { get; internal set; }
	}

	public class FirebaseAuth {
		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
		/// <summary>Signs in the Facebook stand-in's user; fails when offline or when me.json is absent.</summary>
		public FirebaseTask<FirebaseUser> SignInWithCredentialAsync(Credential credential) => new FirebaseTask<FirebaseUser>(() => {
			JObject me = Facebook.Unity.FB.Me();
			if (me == null) throw new Exception("Network error: auth server unreachable.");
			return new FirebaseUser { UserId = "firebase-" + (string)me["id"], DisplayName = (string)me["name"] };
		});
	}
}
