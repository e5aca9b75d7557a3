/*
 * Back-to-lobby confirmation: ConfirmQuit logs analytics, shows the loading screen and loads the
 * main menu asynchronously by name, while closing only logs an event.
 */
using DoozyUI;
using QuickEngine.Common;
using UnityEngine;

namespace QuadeRex {
	public class ConfirmUI : BaseUI {
		public void ConfirmQuit(){
			AnalyticsController.instance.LogMenuEvent("Back to Lobby UI", "BackToLobby");

			LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent();
			Singleton<SceneLoader>.Instance.LoadSceneAsync(GameScenes.MainMenu.ToString());
		}

		public void OnButtonClick_Close() {
			AnalyticsController.instance.LogMenuEvent("Close Menu", "BackToLobby");
		}
	}
}
