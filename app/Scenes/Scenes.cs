// The four scenes of the game in build order (QuadeRex.GameScenes), each built in code with the objects,
// components and references its Unity scene would hold.
using QuadeRex;
using UnityEngine.SceneManagement;

namespace VideoPokerApp {
	public static partial class Scenes {
		public static void Register() {
			SceneManager.RegisterScene(GameScenes.Preload.ToString(), BuildPreload);
			SceneManager.RegisterScene(GameScenes.MainMenu.ToString(), BuildMainMenu);
			SceneManager.RegisterScene(GameScenes.BigSpin.ToString(), BuildBigSpin);
			SceneManager.RegisterScene(GameScenes.Gameplay.ToString(), BuildGameplay);
		}
	}
}
