/*
 * Click handlers for the drop-down menu items; each one only logs an "Open Menu" analytics event
 * naming the screen that was picked.
 */
using UnityEngine;

namespace QuadeRex {
	public class DropDownUI : MonoBehaviour {
		public void OnItemMenuClick_Moregames() {
			QuadeRex.AnalyticsController.instance.LogMenuEvent("Open Menu", "More Games UI");
		}

		public void OnItemMenuClick_Statistics() {
			QuadeRex.AnalyticsController.instance.LogMenuEvent("Open Menu", "Statistics UI");
		}

		public void OnItemMenuClick_Settings() {
			QuadeRex.AnalyticsController.instance.LogMenuEvent("Open Menu", "Settings UI");
		}

		public void OnItemMenuClick_HowToPlay() {
			QuadeRex.AnalyticsController.instance.LogMenuEvent("Open Menu", "How to Play UI");
		}
	}
}
