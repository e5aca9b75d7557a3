/*
 * Drives the single bonus button through the bonus flow by reacting to static GameStateManager
 * events. A won hand shows the button labelled BONUS, and a request for a new high-card round
 * shows it labelled CONTINUE. A new deal, the end of the bonus game or a jackpot hides it. A click
 * is routed by the current game state and always hides the button afterwards. Handlers are added
 * in OnEnable and removed in OnDisable, so the button only reacts while this component is enabled.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;

namespace MimeBex
{
    public class BonusGameButtonMediator : MonoBehaviour
    {
        /// <summary>
        /// Serialized and also public, so other code can reach the button; most handlers skip their
        /// work when it is unassigned.
        /// </summary>
        [SerializeField]
        public UIElement bonusButton;
        [SerializeField]
        private TextMeshProUGUI bonusButtonText;
        
        private void OnEnable()
        {
            GameStateManager.PlayerWonHand += OnPlayerWon;
            GameStateManager.NewHandDealt += OnNewHand;
            GameStateManager.NewHighCardRound += OfferNewHighCardRound;
            GameStateManager.EndBonusGame += OnBonusGameEnd;
            GameStateManager.BonusGameJackpot += OnBonusGameJackpot;
        }

        private void OnDisable()
        {
            GameStateManager.PlayerWonHand -= OnPlayerWon;
            GameStateManager.NewHandDealt -= OnNewHand;
            GameStateManager.NewHighCardRound -= OfferNewHighCardRound;
            GameStateManager.EndBonusGame -= OnBonusGameEnd;
            GameStateManager.BonusGameJackpot -= OnBonusGameJackpot;
        }

        /// <summary>
        /// The winning combo is not used; any won hand resets the label to BONUS, replacing a
        /// CONTINUE left from an earlier bonus round.
        /// </summary>
        private void OnPlayerWon(PayoutData winningCombo)
        {
            if (bonusButton != null)
            {
                bonusButton.Show(false);
                bonusButtonText.text = "BONUS";
            }
        }

        /// <summary>
        /// Hides only when the button's object is active in the hierarchy, so a deal with the
        /// button already off does nothing.
        /// </summary>
        private void OnNewHand(List<CardData> cards)
        {
            if (bonusButton != null)
            {
                if (bonusButton.gameObject.activeInHierarchy)
                {
                    bonusButton.Hide(false);
                }
            }
        }

        /// <summary>
        /// In OFFER_BONUS a click starts the bonus game, and in BONUS_GAME it asks for the next
        /// high-card round; both events are checked for subscribers first.
        /// </summary>
        public void OnClick()
        {
            if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.OFFER_BONUS)
            {
                if (GameStateManager.StartBonusGame != null)
                {
                    GameStateManager.StartBonusGame();
                }
            }
            else if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.BONUS_GAME)
            {
                if (HighCardBonusGameManager.StartNewHighCardRound != null)
                {
                    HighCardBonusGameManager.StartNewHighCardRound();
                }
            }

            // Runs in every state, even when neither branch fired, and assumes bonusButton is
            // assigned.
            bonusButton.Hide(false);
        }

        /// <summary>
        /// Subscribed to NewHighCardRound, which the high-card manager raises after a won or pushed
        /// pick, so the next click falls into the BONUS_GAME branch of OnClick.
        /// </summary>
        public void OfferNewHighCardRound()
        {
            bonusButton.Show(false);
            bonusButtonText.text = "CONTINUE";
        }

        private void OnBonusGameEnd()
        {
            if (bonusButton != null)
            {
                bonusButton.Hide(false);
            }
        }

        private void OnBonusGameJackpot()
        {
            if (bonusButton != null)
            {
                bonusButton.Hide(false);
            }
        }
    }
}
