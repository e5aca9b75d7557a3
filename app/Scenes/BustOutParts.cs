// The bust-out objects the lobby and the table hold (BustOutManager, BustOutUI, the bust-out wheel).
using UnityEngine;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void AddBustOut(GameObject canvas) {
		}
	}
}
