// The start: `dotnet run --project app [--log]`, then commands on standard input, one per line.
using System;
using System.Linq;
using UnityEngine;

namespace VideoPokerApp {
	public static class Program {
		public static int Main(string[] args) {
			UnityEngine.Debug.Verbose = Array.IndexOf(args, "--log") >= 0;
			Host.Boot();
			Console.WriteLine("Video Poker is running. Commands: screen, click NAME [N], key KEYCODE, wait SECONDS, pause, resume, log on|off, quit");
			string line;
			while ((line = Console.ReadLine()) != null) {
				if (line.Trim() == "quit") break;
				string output = Host.Execute(line);
				if (output.Length > 0) Console.WriteLine(output.TrimEnd());
			}
			// The game closes as the Unity player closes it: the live objects are destroyed, so their OnDestroy runs
			// (the scene's first, then the ones kept across scenes, which the scene's still use).
			foreach (GameObject root in Engine.Roots().Reverse()) UnityEngine.Object.DestroyImmediate(root);
			return 0;
		}
	}
}
