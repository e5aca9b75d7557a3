using System;

namespace VideoPokerApp {
	public static class Program {
		public static int Main(string[] args) {
			Console.WriteLine("Video Poker");
			return 0;
		}
	}
}
