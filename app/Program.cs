// The start: `dotnet run --project app [--log]`, then commands on standard input, one per line.
using System;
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
			Engine.DestroyAll(); // the game closes as the Unity player closes it: OnDestroy runs (BetManager pays a pending win)
			return 0;
		}
	}
}
