/*
 * Drives the deal/draw button from static game-state events. It relabels the button, swaps its
 * click sound, shows or hides it, and locks it for a timed interval while cards animate. Handlers
 * attached in OnEnable are detached in OnDisable, so a disabled button gets no events. Presses
 * reach the game through OnButtonPress, which calls the static DealDrawButtonPressed delegate that
 * GameStateManager subscribes to.
 */
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;

namespace MimeBex
{
    public class DealButtonMediator : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup ButtonCG;

        [SerializeField]
        private TextMeshProUGUI ButtonText;

        [SerializeField]
        public UIElement ButtonDisplay;

        [SerializeField]
        public UIButton ButtonElement;

        /// <summary>
        /// Seconds of lock per animated card; GameKeyboardManager reads this same value to time its
        /// own deal lock.
        /// </summary>
        [SerializeField]
        public float FreezeTimeForOneCardDeal = 0.5f;

        [SerializeField]
        private string SFXDeal;

        [SerializeField]
        private string SFXCashOut;

        private void OnEnable()
        {
            GameStateManager.NewHandDealt += NewHandDealt;
            GameStateManager.NewCardsDrawn += CardsDrawn;
            GameStateManager.StartBonusGame += OnBonusGameStart;
            GameStateManager.EndBonusGame += OnBonusGameEnd;
            GameStateManager.HideDealButton += OnHideDealButton;
            GameStateManager.BonusGameRoundPush += ShowDealButton;
            GameStateManager.BonusGameRoundWon += ShowDealButton;
            GameStateManager.BonusGameJackpot += ShowDealButton;
            GameStateManager.BonusGameLost += OnBonusGameLost;
            GameStateManager.BonusGameRoundChange += OnBonusRoundChange;
            QuadeRex.BustOutManager.OnBustOutComplete += ShowDealButton;
            this.ButtonElement.customOnClickSound = true;
        }

        private void OnDisable()
        {
            GameStateManager.NewHandDealt -= NewHandDealt;
            GameStateManager.NewCardsDrawn -= CardsDrawn;
            GameStateManager.StartBonusGame -= OnBonusGameStart;
            GameStateManager.EndBonusGame -= OnBonusGameEnd;
            GameStateManager.HideDealButton -= OnHideDealButton;
            GameStateManager.BonusGameRoundPush -= ShowDealButton;
            GameStateManager.BonusGameRoundWon -= ShowDealButton;
            GameStateManager.BonusGameJackpot -= ShowDealButton;
            GameStateManager.BonusGameLost -= OnBonusGameLost;
            GameStateManager.BonusGameRoundChange -= OnBonusRoundChange;
            QuadeRex.BustOutManager.OnBustOutComplete -= ShowDealButton;
        }

        private void NewHandDealt(List<CardData> hand)
        {
            // After a fresh deal the label becomes "DRAW", and the lock lasts one interval per
            // dealt card. For example, a five-card hand at 0.5 keeps the button locked for 2.5
            // seconds.
            StartCoroutine(NewHandDealtSequence("DRAW", hand.Count));
        }

        private void CardsDrawn(List<CardData> hand, List<bool> cardsHeld)
        {
            // Counts the unheld cards, which are the ones replaced, and adds one interval. Drawing
            // two cards at 0.5 locks the button for 1.5 seconds, and holding all five still locks
            // it for 0.5.
            var cardstoDeal = cardsHeld.FindAll(b => b == false).Count;
            StartCoroutine(NewHandDealtSequence("DEAL", (cardstoDeal + 1)));
        }
        /// <summary>
        /// Both the CanvasGroup and the UIButton are made non-interactable for the whole wait. Each
        /// call starts its own coroutine and none is stopped, so if two overlap, whichever ends
        /// first re-enables the button.
        /// </summary>
        private IEnumerator NewHandDealtSequence(string btntext, int cardcount)
        {
            ButtonCG.interactable = false;
            ButtonElement.Interactable = false;
            ButtonText.SetText(btntext);
            yield return new WaitForSeconds(FreezeTimeForOneCardDeal * cardcount);
            Debug.Log("NewHandDealtSequence == interactable = true");
            ButtonCG.interactable = true;
            ButtonElement.Interactable = true;
        }

        public void OnButtonPress()
        {
            // With no subscriber the press does nothing. The deal sound is set only while waiting
            // to deal; in other states the sound assigned earlier stays, such as the cash-out
            // sound chosen at bonus start.
            if (GameStateManager.DealDrawButtonPressed != null)
            {
                if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.WAITING_TO_DEAL)
                {
                    ButtonElement.onClickSound = SFXDeal;
                }
                GameStateManager.DealDrawButtonPressed();
            }
        }

        private void OnBonusGameStart()
        {
            ButtonElement.onClickSound = SFXCashOut;
            ButtonText.SetText("CASH OUT");
        }

        private void OnBonusGameEnd()
        {
            ButtonText.SetText("DEAL");
        }

        /// <summary>
        /// A lost bonus game shows the button relabelled "BACK" with the deal sound.
        /// </summary>
        private void OnBonusGameLost()
        {
            ButtonElement.onClickSound = SFXDeal;
            ButtonText.SetText("BACK");
            ButtonDisplay.Show();
        }

        /// <summary>
        /// Rounds below 2 hide the button, and round 2 or higher shows it.
        /// </summary>
        private void OnBonusRoundChange(int round)
        {
            if (round < 2)
            {
                OnHideDealButton();
            }
            else
            {
                ShowDealButton();
            }
        }

        private void OnHideDealButton()
        {
            ButtonDisplay.Hide();
        }

        private void ShowDealButton()
        {
            ButtonDisplay.Show();
        }
    }
}
