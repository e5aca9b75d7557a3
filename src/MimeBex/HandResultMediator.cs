using DoozyUI;
using TMPro;
using UnityEngine;
using QuadeRex;

namespace MimeBex
{
    /// <summary>
    /// This class displays the hands results as text.
    /// </summary>
    /// 
    public class HandResultMediator : MonoBehaviour
    {
        [Header("UI References")]
        [SerializeField]
        private TextMeshProUGUI ResultTextField;

        [SerializeField]
        private UIElement ResultDisplay;

        //SFX to be played when animation happens.
        [SerializeField]
        private string SFXWin, SFXBust, SFXJackpot;

        [Header("Texts for Hand Result Label")]
        [SerializeField]
        private string LossMessage = "No Combination!";
        [SerializeField]
        private string BonusGameLostMessage = "BUST";
        [SerializeField]
        private string BonusGameJackpotMessage = "JACKPOT!";
        [SerializeField]
        private string BonusGameRoundWonMessage = "WINNER!";
        [SerializeField]
        private string BonusGameRoundPushMessage = "PUSH";

        private void OnEnable()
        {
            //Game states we respond to, orginally split from script so they could respond independently
            GameStateManager.PlayerWonHand += OnPlayerWon;
            GameStateManager.PlayerLostHand += OnPlayerLost;
            GameStateManager.NewHandDealt += OnNewHand;
            GameStateManager.StartBonusGame += OnStartBonusGame;
            GameStateManager.BonusGameLost += OnBonusGameLost;
            GameStateManager.EndBonusGame += OnEndBonusGame;
            GameStateManager.BonusGameJackpot += OnBonusGameJackpot;
            GameStateManager.BonusGameRoundWon += OnBonusGameRoundWon;
            GameStateManager.BonusGameRoundPush += OnBonusGameRoundPush;
            GameStateManager.BonusGameRoundChange += OnBonusGameRoundChange;
        }

        //Unregister
        private void OnDisable()
        {
        GameStateManager.PlayerWonHand -= OnPlayerWon;
        GameStateManager.PlayerLostHand -= OnPlayerLost;
        GameStateManager.NewHandDealt -= OnNewHand;
        GameStateManager.StartBonusGame -= OnStartBonusGame;
        GameStateManager.BonusGameLost -= OnBonusGameLost;
            GameStateManager.EndBonusGame -= OnEndBonusGame;
            GameStateManager.BonusGameJackpot -= OnBonusGameJackpot;
            GameStateManager.BonusGameRoundWon -= OnBonusGameRoundWon;
        GameStateManager.BonusGameRoundPush -= OnBonusGameRoundPush;
        GameStateManager.BonusGameRoundChange -= OnBonusGameRoundChange;
    }

        /// <summary>
        /// If we're getting new cards we need to reset.
        /// </summary>
        /// <param name="hand"></param>
        private void OnNewHand(System.Collections.Generic.List<CardData> hand)
        {
            if(ResultDisplay != null)
                ResultDisplay.Hide(false);
        }

        /// <summary>
        /// Update UI, we have won the game!
        /// </summary>
        /// <param name="winningHand">Payout data of the winning hand, for the win message and the analytics event.</param>
        private void OnPlayerWon(PayoutData winningHand)
        {
            //Display a win message
            UpdateText(string.Format("{0} +{1}", winningHand.DisplayName, BetManager.GetStringTotalBet(winningHand.PayoutValues)));

            //Log the event
            Debug.Log("Hand Won Event");

            AnalyticsController.instance.LogEventWithCustomMetrics("Game", "Hand Results", "Win",
                new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"DIMENSION_GAMEVERSION", Application.version },
                        {"DIMENSION_MACHINE", PlayerManager.Instance.GetMachineName() },
                        {"DIMENSION_WINAMOUNT", BetManager.GetStringTotalBet(winningHand.PayoutValues)
                        }
                    },
                new System.Collections.Generic.Dictionary<string, float>()
                    {
                        {"METRIC_WIN", 1},
                        {"METRIC_WINAMOUNT", BetManager.PendingChipsWon},
                        {winningHand.HandID, 1}
                    }
                );

            //Reposition 
            if (ResultDisplay != null)
            {
                ResultDisplay.inAnimationsSoundAtStart = SFXWin;
                ResultDisplay.Show(false);
            }
        }

        /// <summary>
        /// Update UI, we have lost the game!
        /// </summary>
        private void OnPlayerLost()
        {
            //Nothing! womp womp
            UpdateText(LossMessage);

            //Log the event
            Debug.Log("Hand Lost Event");

            AnalyticsController.instance.LogEventWithCustomMetrics("Game", "Hand Results", "Loss",
                new System.Collections.Generic.Dictionary<string, string>() {
                        {"DIMENSION_GAMEVERSION", Application.version },
                        {"DIMENSION_MACHINE", PlayerManager.Instance.GetMachineName() }
                    },
                new System.Collections.Generic.Dictionary<string, float>() {
                        {"METRIC_LOSS", 1},
                    }
                );

            //Reposition
            if (ResultDisplay != null)
            {
                ResultDisplay.inAnimationsSoundAtStart = SFXBust;
                ResultDisplay.Show(false);
            }
        }

        /// <summary>
        /// Helper function for updating displayed result text.
        /// </summary>
        /// <param name="text"></param>
        private void UpdateText(string text)
        {
            if (ResultTextField != null)
                ResultTextField.text = text;
        }

        /// <summary>
        /// hide when starting bonus game
        /// </summary>
        private void OnStartBonusGame()
        {
            if (ResultDisplay != null)
                ResultDisplay.Hide(false);
        }

        /// <summary>
        /// hide when ending bonus game
        /// </summary>
        private void OnEndBonusGame()
        {
            if (ResultDisplay != null)
                ResultDisplay.Hide(false);
        }

        /// <summary>
        /// Display the bust result message
        /// </summary>
        private void OnBonusGameLost()
        {
            UpdateText(BonusGameLostMessage);
            if (ResultDisplay != null)
            {
                ResultDisplay.inAnimationsSoundAtStart = SFXBust;
                ResultDisplay.Show(false);
            }
        }

        /// <summary>
        /// Display the Jackpot result message
        /// </summary>
        private void OnBonusGameJackpot()
        {
            UpdateText(BonusGameJackpotMessage);
            if (ResultDisplay != null)
            {
                ResultDisplay.inAnimationsSoundAtStart = SFXJackpot;
                ResultDisplay.Show(false);
            }
        }

        /// <summary>
        /// Display Round wined bonus message
        /// </summary>
        private void OnBonusGameRoundWon()
        {
            UpdateText(BonusGameRoundWonMessage);
            if (ResultDisplay != null)
            {
                ResultDisplay.inAnimationsSoundAtStart = SFXWin;
                ResultDisplay.Show(false);
            }
        }

        /// <summary>
        /// Display push bonus message
        /// </summary>
        private void OnBonusGameRoundPush()
        {
            UpdateText(BonusGameRoundPushMessage);
            if (ResultDisplay != null)
            {
                ResultDisplay.inAnimationsSoundAtStart = SFXBust;
                ResultDisplay.Show(false);
            }
        }

        /// <summary>
        /// hide the display when changing rounds
        /// </summary>
        /// <param name="roundNum"></param>
        private void OnBonusGameRoundChange(int roundNum)
        {
            if (ResultDisplay != null)
                ResultDisplay.Hide(false);
        }
    }
}
