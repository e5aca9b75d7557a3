// Stand-in for UnityEngine.SceneManagement: scenes are registered by the host as builders (build order
// index, name, code that creates the scene's objects) and loaded between frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene : IEquatable<Scene> {
		internal int handle;
		public string name { get; }
		public int buildIndex { get; }
		internal Scene(int handle, string name, int buildIndex) { this.handle = handle; this.name = name; this.buildIndex = buildIndex; }
		public bool IsValid() => handle != 0;
		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
		public bool Equals(Scene o) => o.handle == handle;
		public override bool Equals(object o) => o is Scene s && s.handle == handle;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> buildOrder = new List<(string, Action)>();
		internal static readonly List<Scene> loaded = new List<Scene>();
		static Scene active;
		static int nextHandle = 1;
		static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		/// <summary>Host side: adds a scene to the build order; its builder creates the scene's objects.</summary>
		public static void RegisterScene(string name, Action build) => buildOrder.Add((name, build));
		internal static void ResetState() {
			loaded.Clear(); pending.Clear(); active = default;
			sceneLoaded = null; activeSceneChanged = null;
		}
		/// <summary>Host side: forgets the build order.</summary>
		public static void ClearBuildOrder() => buildOrder.Clear();

		public static Scene GetActiveScene() => active;
		public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);
		static int IndexOf(string name) {
			int i = buildOrder.FindIndex(b => b.name == name || name.EndsWith("/" + b.name) || name == b.name + ".unity");
			if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			return i;
		}
		public static void LoadScene(int index) => LoadScene(index, LoadSceneMode.Single);
		public static void LoadScene(string name) => LoadScene(IndexOf(name), LoadSceneMode.Single);
		public static void LoadScene(int index, LoadSceneMode mode) => pending.Add((index, mode, new AsyncOperation()));
		public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(index, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(IndexOf(name), LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) {
			// Progress starts at 0.9 and jumps to 1 when the queued load runs at the next frame
			// start, with none of the gradual progress that Unity reports.
			var op = new AsyncOperation { progress = 0.9f };
			pending.Add((index, mode, op));
			return op;
		}

		/// <summary>Runs at the start of a frame: performs the loads asked for before it.</summary>
		internal static void ProcessPending() {
			foreach (var p in pending.ToList()) {
				pending.Remove(p);
				Load(p.index, p.mode);
				p.op.Complete();
			}
		}
		/// <summary>Host side: loads a scene at once (the start loads scene 0 so).</summary>
		public static void LoadNow(int index) => Load(index, LoadSceneMode.Single);

		static void Load(int index, LoadSceneMode mode) {
			if (index < 0 || index >= buildOrder.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings"); return; }
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject root in Engine.Roots().Where(r => r.scene != Engine.DontDestroyScene).ToList()) Engine.DestroyNow(root);
				loaded.Clear();
			}
			Scene scene = new Scene(nextHandle++, buildOrder[index].name, index);
			loaded.Add(scene);
			Scene before = Engine.CurrentScene;
			Engine.CurrentScene = scene;
			Engine.suspended++;
			try { buildOrder[index].build(); } finally { Engine.suspended--; }
			Scene old = active;
			if (mode == LoadSceneMode.Single) active = scene;
			Engine.CurrentScene = active;
			Engine.ResumeScene(scene);
			if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}
