// Scene BigSpin: what its Unity scene file holds.
using UnityEngine;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void BuildBigSpin() {
		}
	}
}
