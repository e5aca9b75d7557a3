/*
 * Handles a player running out of chips by escalating the free-chip offer according to a saved
 * bust-out count. An out-of-chips event reads the count and shows the bust-out UI. Collecting then
 * grants chips directly on the first bust; on later busts it shows a bonus wheel after a short
 * delay, with a bust-out ad before it from the third bust on. The wheel's spin-complete event adds
 * the winnings, logs analytics and raises OnBustOutComplete. Each collection stores the count plus
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuadeRex
{
    public class BustOutManager : MonoBehaviour
    {
        public static Action<Transform, int> CollectFreeChips;
        public static Action PlayerOutOfChips;
        public static Action OnBustOutComplete;
        /// <summary>
        /// Set only from prefs in OnPlayerOutOfChips, so it holds the count from when the UI was
        /// shown, and 0 if that never happened.
        /// </summary>
        protected int bustCount;

        BigSpinController bigSpin;

        void OnEnable()
        {
            CollectFreeChips += OnCollectFreeChips;
            PlayerOutOfChips += OnPlayerOutOfChips;
        }

        void OnDisable()
        {
            CollectFreeChips -= OnCollectFreeChips;
            PlayerOutOfChips -= OnPlayerOutOfChips;
        }

        public void OnCollectFreeChips(Transform source, int NoSpinAward=0)
        {
            // A negative award returns before the count is stored, so it does not advance the
            // bust-out stage.
            if(NoSpinAward < 0)
            {
                return;
            }
            else if(bustCount<1)
            {
                BalanceManager.ModifyBalance(NoSpinAward);
                
                BalanceWidget.GetActiveBalanceWidget().OnPlayerAwardedChips(NoSpinAward, source);
                OnBustOutComplete();

                AnalyticsController.instance.LogEventWithCustomMetrics("Game", "Bust Out", "Free Chips",
                    new Dictionary<string, string>() { { "DIMENSION_GAMEVERSION", Application.version } },
                    new Dictionary<string, float>() { { "METRIC_BUSTOUTFREE", 1 } }
                    );
            }
            else if(bustCount<2)
            {
                StartCoroutine(DisplayBustOutWheelInSeconds(0.666666666666f));
            }
            else{
                if(AdManager.ShowBustOutAd!=null){
                    AdManager.ShowBustOutAd();
                }
                StartCoroutine(DisplayBustOutWheelInSeconds(0.666666666666f));
            }
            // Stores the count seen plus one; a stored 1 becomes 2, so the next bust takes the ad
            // branch.
            PlayerPrefsManager.SetInt("PlayerData.BustOutCount", bustCount+1);
        }

        private void OnPlayerOutOfChips()
        {
            bustCount = PlayerPrefsManager.GetInt("PlayerData.BustOutCount", 0);
            BustOutUI.ShowBustOutUIEvent.Invoke(bustCount);
        }

        private bool Busted()
        {
            return GenericSingleton<PlayerManager>.Instance.PlayerBalance < GameConstants.BustOutMinBalance;
        }

        IEnumerator DisplayBustOutWheelInSeconds(float sec){
            yield return new WaitForSeconds(sec);
            // Subscribing only when the wheel is about to show ties this handler to that spin.
            BonusWheel.OnSpinComplete += BonusWheel_OnSpinComplete;
            bigSpin = FindObjectOfType<BigSpinController>();
            bigSpin.ShowWheel();
        }

        private void BonusWheel_OnSpinComplete(WheelSpinner.SpinResultData obj)
        {
            // Unsubscribing first means one spin result pays out once.
            BonusWheel.OnSpinComplete -= BonusWheel_OnSpinComplete;

            // The float win amount is cast to int, which drops any fraction.
            StartCoroutine(BonusWheel_OnSpinCompleteSeq((int)obj.WinAmount));
        }
        IEnumerator BonusWheel_OnSpinCompleteSeq(int winamount){
            // The waits let the result stay on screen before the wheel hides and the chips are
            // credited.
            yield return new WaitForSeconds(2.5f);
            bigSpin.HideWheel();
            yield return new WaitForSeconds(0.5f);
            // This goes through PlayerManager, which calls BalanceManager.SetBalance, so listeners
            // get the set event rather than a roll.
            GenericSingleton<PlayerManager>.Instance.PlayerBalance += winamount;
            
            AnalyticsController.instance.LogEventWithCustomMetrics("Game", "Bust Out", "Wheel Spin",
                new Dictionary<string, string>() { { "DIMENSION_GAMEVERSION", Application.version },
                                                { "DIMENSION_BUSTOUTWIN", winamount.ToString() }},
                new Dictionary<string, float>() { { "METRIC_BUSTOUTSPIN", 1 } }
                );

            OnBustOutComplete();
        }
    }
}
