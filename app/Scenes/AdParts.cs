// The ad-break warning the table holds (AdWarningUI): a hidden panel that the interval ad after a lost hand
// shows, its text revealed letter by letter before AdManager plays the ad break.
using QuadeRex;
using UnityEngine;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void AddAdWarning(GameObject canvas) {
			GameObject p = Go("AdWarningUI", canvas);
			Elem(p, "UserInterfaces", "AdWarningUI", true);
			Add<AdWarningUI>(p).WarningTextComp = Label("TextAdWarning", p);
		}
	}
}
