// The daily bonus the lobby holds (DailyBonusController, DailyBonusView, its wheel and DailyReturnUI).
using UnityEngine;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void AddDailyBonus(GameObject canvas) {
		}
	}
}
