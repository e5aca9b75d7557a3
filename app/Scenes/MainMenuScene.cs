// Scene MainMenu (1): the lobby of five machines and the Big Spin.
using QuadeRex;
using UnityEngine;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		static void BuildMainMenu() {
			GameObject canvas = Go("LobbyCanvas");
			Add<Canvas>(canvas);
			GameObject lobby = Go("MainMenu", canvas);
			MainMenu menu = Add<MainMenu>(lobby);
			// Each machine button calls MainMenu.LoadGameplay with its id. The lock icon starts
			// hidden, and the highlight sprite is the sprite name plus "-highlight", for example
			// "lobby_jacksorbetter-highlight". The filled MainMenuButton is stored in the named
			// MainMenu field and also returned.
			MainMenu.MainMenuButton Machine(string name, string label, string sprite, int id, string field) {
				GameObject go = UIBtn(name, lobby, null, menu, "LoadGameplay", id).gameObject;
				GameObject lockIcon = Img("SpriteLock", go, "lock").gameObject;
				lockIcon.SetActive(false);
				var b = new MainMenu.MainMenuButton {
					_Button = go,
					_ButtonHighlight = Img("highlight", go, sprite + "-highlight").gameObject,
					_SourceImage = Img("image", go, sprite).gameObject,
					_ButtonText = Label("TextMinBet", go).gameObject,
					_UnlockText = Label("TextUnlock", go).gameObject,
					_LockIcon = lockIcon,
					_LockColor = new Color(0.4f, 0.4f, 0.4f, 1f),
					MiscObjects = new GameObject[0],
				};
				Label("TextName", go, label);
				Set(menu, field, b);
				return b;
			}
			Machine("ButtonJacksOrBetter", "JACKS OR BETTER", "lobby_jacksorbetter", 0, "buttonJacksOrBetter");
			Machine("ButtonDeucesWild", "DEUCES WILD", "lobby_deuceswild", 1, "buttonDeucesWild");
			Machine("ButtonDoubleBonus", "DOUBLE BONUS", "lobby_doublebonus", 2, "buttonDoubleBonus");
			Machine("ButtonAcesAndEights", "ACES AND EIGHTS", "lobby_aceseights", 3, "buttonAcesEights");
			Machine("ButtonDeucesJokersWild", "DEUCES AND JOKERS WILD", "lobby_deucesjokerswild", 4, "buttonDeucesJokersWild");
			// Big Spin uses id 100 instead of the next index, 5, and its empty MiscObjects is
			// replaced with the wheel animation image.
			MainMenu.MainMenuButton bigSpin = Machine("ButtonBigSpin", "BIG SPIN", "lobby_bigspin", 100, "buttonBigSpin");
			bigSpin.MiscObjects = new[] { Img("wheelAnimation", bigSpin._Button, "wheel-animation").gameObject };
			// The bust-out and daily bonus pieces go on the lobby canvas after the machines.
			AddBustOut(canvas);
			AddDailyBonus(canvas);
		}
	}
}
