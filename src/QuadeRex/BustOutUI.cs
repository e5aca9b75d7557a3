/*
 * Bust-out dialog, opened through the static ShowBustOutUIEvent. With a bust count below 1 it
 * shows the free-chips dialog, and otherwise the spin-for-chips dialog. It then raises the black
 * veil and shows the panel after half a second. AwardFreeChips pays GameConstants.BustOutFreeChips
 * only for a count below 1 and passes 0 otherwise. When BustOutManager reports completion, the
 * main menu is refreshed if it is the active scene.
 */
using System;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuadeRex {
	public class BustOutUI : BaseUI {
		/// <summary>
		/// Shows the bust out UI
		/// </summary>
		public static Action<int> ShowBustOutUIEvent;

		[Header("Dialog References"), SerializeField]
		private GameObject BustOutDialogFreeChips;
		[SerializeField]
		private GameObject BustDialogSpinForChips;
		[Header("UI References"), SerializeField]
		private TextMeshProUGUI TextChipAmt;

		private int bustcount;

		protected override void Awake() {
			base.Awake();
			ShowBustOutUIEvent += ShowBustOut;
			// Appends to whatever text the label already holds, so the prefab's text acts as a
			// prefix to the chip amount.
			TextChipAmt.text += GameConstants.BustOutFreeChips.ToScoringFormatNoK();
		}

		protected void OnEnable() {
			BustOutManager.OnBustOutComplete += MainMenuRefresh;
		}

		protected void OnDisable() {
			BustOutManager.OnBustOutComplete -= MainMenuRefresh;
		}

		protected void OnDestroy() {
			ShowBustOutUIEvent -= ShowBustOut;
		}

		/// <summary>
		/// Shows the bust out.
		/// </summary>
		/// <param name="bustcount">Bustcount.</param>
		public void ShowBustOut(int bustcount)
		{
			this.bustcount = bustcount;
			BustOutDialogFreeChips.SetActive(bustcount < 1);
			BustDialogSpinForChips.SetActive(bustcount >= 1);
			VeilManager.ShowVeilForced();
			Show(0.5f);
		}

		/// <summary>
		/// Event sent to free the chips
		/// </summary>
		public void AwardFreeChips()
		{
			if(bustcount < 1) {
				BustOutManager.CollectFreeChips(transform, GameConstants.BustOutFreeChips);
			} else {
				BustOutManager.CollectFreeChips(transform, 0);
			}
		}

		protected void MainMenuRefresh() {
			if(SceneManager.GetActiveScene().buildIndex == (int)GameScenes.MainMenu) {
				FindObjectOfType<MainMenu>().RefreshMenu();
			}
		}
	}
}
