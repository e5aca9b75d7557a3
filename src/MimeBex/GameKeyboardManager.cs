/*
 * Maps keyboard keys to game actions and replays them through the same UI mediators and card
 * objects a pointer click would use, so each action keeps those objects' own visibility and
 * interactability checks. Each action is accepted only in the game states where it applies, and
 * nothing happens while VeilManager reports an active dialog. Dealing is also blocked for a timed
 * interval after every deal or draw, using DealButtonMediator's per-card freeze time so both locks
 * match. The other components are found once in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuadeRex;
using UnityEngine;
using DoozyUI;

namespace MimeBex
{
    public class GameKeyboardManager : MonoBehaviour
    {
        /// <summary>
        /// Inspector pairing of an action with the key that triggers it; several entries may share
        /// one action.
        /// </summary>
        [Serializable]
        public class ButtonToAction
        {
            public ACTION action;
            public KeyCode key;
        }

        public enum ACTION {
            CARD1,
            CARD2,
            CARD3,
            CARD4,
            CARD5,
            DEAL,
            BONUS,
            HIGHER,
            LOWER,
            INCRBET,
            DECRBET,
        }

        [SerializeField]
        protected ButtonToAction[] buttonActions;

        protected CardLayoutManager clManager;
        protected DealButtonMediator dealButton;
        protected BonusGameButtonMediator bonusButton;
        protected BetAmountDisplay betButtons;
        protected GameTypeManager m_GameTypeManager;

        /// <summary>
        /// True while dealt or drawn cards are still animating; DealRequest ignores input until it
        /// clears.
        /// </summary>
        private bool disabledeal = false;
        /// <summary>
        /// Assigned only when a bonus game starts and null before that. CardHoldRequest reads its
        /// ID only in the BONUS_GAME state.
        /// </summary>
        private BonusGameData m_BonusGameData;
        
        private void Start()
        {
            clManager = FindObjectOfType<CardLayoutManager>();
            dealButton = FindObjectOfType<DealButtonMediator>();
            bonusButton = FindObjectOfType<BonusGameButtonMediator>();
            betButtons = FindObjectOfType<BetAmountDisplay>();
            m_GameTypeManager = FindObjectOfType<GameTypeManager>();
        }

        private void OnEnable()
        {
            GameStateManager.NewHandDealt += NewHandDealt;
            GameStateManager.NewCardsDrawn += CardsDrawn;
            GameStateManager.StartBonusGame += OnStartBonusGame;
        }
        private void OnDisable()
        {
            GameStateManager.NewHandDealt -= NewHandDealt;
            GameStateManager.NewCardsDrawn -= CardsDrawn;
            GameStateManager.StartBonusGame -= OnStartBonusGame;
        }

        private void LateUpdate()
        {
            // Keys are checked in array order on release, and only the first match is handled per
            // frame, so two keys released in the same frame trigger one action.
            foreach (ButtonToAction bta in buttonActions)
            {
                if (Input.GetKeyUp(bta.key))
                {
                    OnButtonClick(bta.action);
                    return;
                }
            }
        }

        public void OnButtonClick(ACTION a)
        {
            if (VeilManager.IsAnyDialogActive())
                return;

            switch (a)
            {                
                case ACTION.CARD1:
                    CardHoldRequest(0);
                    break;
                case ACTION.CARD2:
                    CardHoldRequest(1);
                    break;
                case ACTION.CARD3:
                    CardHoldRequest(2);
                    break;
                case ACTION.CARD4:
                    CardHoldRequest(3);
                    break;
                case ACTION.CARD5:
                    CardHoldRequest(4);
                    break;
                case ACTION.DEAL:
                    DealRequest();
                    break;
                case ACTION.BONUS:
                    BonusRequest();
                    break;
                case ACTION.DECRBET:
                    ModifyBet(false);
                    break;
                case ACTION.INCRBET:
                    ModifyBet(true);
                    break;
                case ACTION.HIGHER:
                    CardHighLowRequest(true);
                    break;
                case ACTION.LOWER:
                    CardHighLowRequest(false);
                    break;
            }
        }

        protected void DealRequest()
        {
            if(disabledeal)
            {
                return;
            }
            Debug.Log("Deal request ::" + dealButton.ButtonDisplay.isVisible.ToString());
            // Clicks only when the button is both interactable and visible, so keyboard dealing
            // obeys the button's own timed lock and hidden state.
            if (dealButton.ButtonElement.Interactable && dealButton.ButtonDisplay.isVisible)
            {
                dealButton.ButtonElement.ExecuteClick();
            }
        }

        protected void BonusRequest()
        {
            if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.OFFER_BONUS || GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.BONUS_GAME)
            {
                // The bonus button is clicked only while it is visible, even when the state allows
                // a bonus.
                if(bonusButton.bonusButton.isVisible)
                bonusButton.OnClick();
                else
                {
                    Debug.Log("Button is not visible");
                }
            }
            else
            {
                Debug.LogWarning("No bonus available");
            }
        }

        protected void CardHoldRequest(int i)
        {
            if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.WAITING_TO_DRAW)
            {
                Debug.Log("CardHoldRequest"+i.ToString());
                // Indices at or beyond the number of card mediators are ignored; the CARD actions
                // pass 0 to 4.
                if (i < clManager.LCardMediators.Count)
                {
                    clManager.LCardMediators[i].OnClick();
                }
            }

            // In the high-card bonus game, the same keys pick a card instead of holding it. The
            // two state checks cannot both match, so at most one click happens.
            if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.BONUS_GAME && m_BonusGameData.ID == HighCardBonusGameManager.ID)
            {
                Debug.Log("HighCardRequest" + i.ToString());
                if (i < clManager.LCardMediators.Count)
                {
                    clManager.LCardMediators[i].OnClick();
                }
            }
        }

        protected void ModifyBet(bool increase)
        {
            if( GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.WAITING_TO_DEAL ||
                GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.INITIALIZING ||
                GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.OFFER_BONUS )
            {
                if (increase)
                {
                    betButtons.IncrementBet();
                }
                else
                {
                    betButtons.DecrementBet();
                }
            }
            else
            {
                Debug.LogWarning("Modify bet is not available right now");
            }
        }

        protected void CardHighLowRequest(bool high)
        {
            // Higher and lower always go to the card at index 1, and only once some card is
            // showing its hi-lo buttons.
            if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.BONUS_GAME && clManager.LCardMediators.Exists(c => c.HiLoShown))
            {
                if (high)
                {
                    clManager.LCardMediators[1].OnHighClicked();
                }
                else
                {
                    clManager.LCardMediators[1].OnLowClicked();
                }
            }
            else
            {
                Debug.LogWarning("No bonus game is running!");
            }
        }

        private void NewHandDealt(List<CardData> hand)
        {
            StartCoroutine(NewHandDealtSequence(hand.Count));
        }

        private void CardsDrawn(List<CardData> hand, List<bool> cardsHeld)
        {
            // Uses the same interval count as the deal button: the unheld cards plus one.
            var cardstoDeal = cardsHeld.FindAll(b => b == false).Count;
            StartCoroutine(NewHandDealtSequence((cardstoDeal + 1)));
        }

        private IEnumerator NewHandDealtSequence(int cardcount)
        {
            disabledeal = true;
            // Multiplies the deal button's per-card freeze time by the same count, so both locks
            // end together.
            yield return new WaitForSeconds(dealButton.FreezeTimeForOneCardDeal * cardcount);
            disabledeal = false;
        }

        private void OnStartBonusGame()
        {
            m_BonusGameData = m_GameTypeManager.GetCurrentBonusGameData();
        }

    }
}
