/*
 * Reward panel that shows a chip amount and pays it out on Collect, so SetWinAmount must be called
 * first. CollectReward then either credits the balance itself, logs the win and returns to the
 * main menu, or, when IsDailyReturnReward is set, hands the amount to DailyReturnRewardCallback
 * and leaves the rest to its receiver.
 */
using DoozyUI;
using QuickEngine.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuadeRex {
	public class DailyReturnUI : BaseUI {
		public Action<int> DailyReturnRewardCallback;
		[SerializeField]
		private TextMeshProUGUI TextWinAmount;
		[SerializeField]
		private UIButton ButtonCollect;
		[SerializeField]
		private UIButton ButtonDouble;

		private int WinAmount;
		private bool isDailyReturnReward;
		public bool IsDailyReturnReward {get{return isDailyReturnReward;} set{isDailyReturnReward = value;}}

		protected override void Awake() {
			base.Awake();
			isDailyReturnReward = false;
		}

		public void SetWinAmount(int winAmt) {
			Debug.Log("DailyReturnUI::SetWinAmount");
			WinAmount = winAmt;
			TextWinAmount.SetText("<sprite=0> " + WinAmount.ToScoringFormatNoK());
		}

		public void CollectReward() {
			Debug.Log("DailyReturnUI::CollectReward");
			if(!isDailyReturnReward) {
				StartCoroutine(CollectRewardSeq());
			} else {
				// Requires DailyReturnRewardCallback to be assigned, as it is invoked without a
				// null check.
				DailyReturnRewardCallback(WinAmount);
			}
		}

		public void DoubleReward() {
			Debug.Log("DailyReturnUI::DoubleReward");
		}

		protected IEnumerator CollectRewardSeq() {
			BalanceManager.ModifyBalance(WinAmount, false);
			BalanceWidget.GetActiveBalanceWidget().OnPlayerAwardedChips(WinAmount, transform, null);

			AnalyticsController.instance.LogEventWithCustomMetrics(
				"Game", 
				"Big Spin", 
				"Wheel Spin", 
				new Dictionary<string, string>{
					{"DIMENSION_GAMEVERSION", Application.version},
					{"DIMENSION_BIGSPINWIN", WinAmount.ToString()}
				},
				new Dictionary<string, float>{
					{"METRIC_BIGSPINPLAY", 1}
				});

			// Waits a second before hiding the panel and veil, then another before the loading
			// screen covers the switch to the main menu.
			yield return new WaitForSeconds(1);
			Hide();
			VeilManager.HideVeilForced(false);
			yield return new WaitForSeconds(1);
			LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent();
			Singleton<SceneLoader>.Instance.LoadSceneAsync((int)GameScenes.MainMenu);
		}
	}
}
