/*
 * Runs the video-poker hand cycle as a state machine built on static Action delegates that other
 * components raise and subscribe to. Init waits for the game-type config, builds the deck and
 * evaluator, and moves to WAITING_TO_DEAL. A deal/draw press then deals five cards into
 * WAITING_TO_DRAW, and a second press replaces the unheld cards and enters EVALUATE_WIN. The hand
 * is evaluated on a worker thread, ending in OFFER_BONUS on a win or WAITING_TO_DEAL on a loss.
 * Win and loss events wait until card animations report completion through CardAnimationComplete,
 * counted in a static counter that is reset before each deal or draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using QuadeRex;
using UnityEngine;


namespace MimeBex
{
	public class GameStateManager : MonoBehaviour
	{
        #region EVENTS
        /// <summary>
        /// Raised by the CurrentGameState setter, and only when the value actually changes.
        /// </summary>
        public static Action<GAME_STATE> GameStateChanged;

        public static Action PlayerBusted;

        public static Action<List<CardData>> NewHandDealt;
        public static Action<List<CardData>, List<bool>> NewCardsDrawn;
        public static Action<int, CardData> UpdateSingleCard;

        public static Action<int, CardData> ShowFadedCard;

        public static Action<int> DisplayHiLoButtons;
        public static Action<bool> HiLoButtonClicked;

        public static Action HideDealButton;

        public static Action DealDrawButtonPressed;

        public static Action<int> CardHeld;
        public static Action<int> CardReleased;
        public static Action<int> CardClicked;

        public static Action<int> BonusGameWin;

        public static Action<PayoutData> PlayerWonHand;
        public static Action PlayerLostHand;
        public static Action<int> PlayerAwardedChips;
        
        //Generic
        public static Action StartBonusGame;
        public static Action EndBonusGame;
        public static Action<int> BonusGameRoundChange;
        public static Action BonusGameLost;
        
        //High Card Bonus Events
        public static Action BonusGameJackpot;
        public static Action HighCardWaitForInput;
        public static Action HighCardSelected;
        public static Action BonusGameRoundWon;
        public static Action BonusGameRoundPush;
        public static Action NewHighCardRound;
        #endregion

        public enum GAME_STATE
        {
            INITIALIZING,
            WAITING_TO_DEAL,
            WAITING_TO_DRAW,
            EVALUATE_WIN,
            OFFER_BONUS,
            BONUS_GAME,
        }

        private int HandSize = 5;

        private List<CardData> m_currentCards = new List<CardData>();
        private List<bool> m_heldCards = new List<bool>();
        private Deck m_deck;
        private GameTypeManager m_gameTypeManager;
        private HandEvaluator m_handEvaluator;

        /// <summary>
        /// Static so any component can read the state through CurrentGameState without holding a
        /// reference.
        /// </summary>
        private static GAME_STATE _gameState;

        public static GAME_STATE CurrentGameState
        {
            get
            {
                return _gameState;
            }
            set
            {
                if(_gameState != value)
                {
                    _gameState = value;
                    if(GameStateChanged != null)
                    {
                        GameStateChanged(value);
                    }
                }
            }
        }

        private  void Start()
        {
            // Writes the field directly, so no GameStateChanged fires for INITIALIZING.
            _gameState = GAME_STATE.INITIALIZING;
            CardHeld += CardHoldReceived;
            CardReleased += CardReleaseReceived;
            DealDrawButtonPressed += DealRequestReceived;
            CardAnimationComplete += HandleCardAnimationComplete;
            StartBonusGame += OnBonusGameStart;
            EndBonusGame += OnBonusGameEnd;
            BonusGameJackpot += BonusGameJackpotEvent;

            // Plain assignment, so any PlayerBusted handler attached earlier is replaced.
            PlayerBusted = BustOutManager.PlayerOutOfChips;
            StartCoroutine(Init());
        }

        private void OnDestroy()
        {
            CardHeld -= CardHoldReceived;
            CardReleased -= CardReleaseReceived;
            DealDrawButtonPressed -= DealRequestReceived;
            CardAnimationComplete -= HandleCardAnimationComplete;
            StartBonusGame -= OnBonusGameStart;
            EndBonusGame -= OnBonusGameEnd;
            BonusGameJackpot -= BonusGameJackpotEvent;
        }

        private IEnumerator Init()
        {
            // Polls once per frame until a GameTypeManager exists and has parsed at least one
            // variant, because its Start may run after this one.
            while (m_gameTypeManager == null || !m_gameTypeManager.ConfigLoaded)
            {
                m_gameTypeManager = FindObjectOfType<GameTypeManager>();
                yield return null;
            }

            m_deck = new Deck(m_gameTypeManager.GetCurrentGameTypeData().DeckRules);
            m_handEvaluator = new HandEvaluator(m_gameTypeManager.GetCurrentGameTypeData());

            CurrentGameState = GAME_STATE.WAITING_TO_DEAL;
            AnalyticsController.instance.LogScreen(GenericSingleton<PlayerManager>.Instance.GetMachineName());
            SmartDeck = new AICardHandler();
            AICardHelper.OnPlayerBoostApplied(new string[] { "init" });
            AICardHelper.OnPlayerLuckChange(new string[] { "init" });
        }

        private void DealRequestReceived()
        {
            switch (CurrentGameState)
            {
                case GAME_STATE.WAITING_TO_DEAL:
                case GAME_STATE.OFFER_BONUS:
                    
                    // A deal is also accepted in OFFER_BONUS, so pressing the button while a bonus
                    // is offered deals a new hand. The bet is deducted after dealing. BetValid
                    // counts pending winnings, so a bet of 10 passes with a balance of 4 and 6
                    // pending.
                    if (BetValid())
                    {
                        Deal();
                        GenericSingleton<PlayerManager>.Instance.PlayerBalance -= BetManager.StaticCurrentBet;
                    }
                    else if (PlayerBusted != null)
                    {
                        PlayerBusted();
                    }
                    break;
                case GAME_STATE.WAITING_TO_DRAW:
                    Draw();
                    break;
                case GAME_STATE.BONUS_GAME:
                    // During the bonus game the same press ends it, and OnBonusGameEnd then
                    // returns the state to WAITING_TO_DEAL.
                    EndBonusGame();
                    break;
            }
        }
        private void Deal()
        {
            m_deck.Shuffle();
            AICardHelper.OnPlayerBoostApplied(new string[] { "init" });
            SmartDeck.PrepareCardsForDeal(m_deck);
            m_currentCards.Clear();
            m_heldCards.Clear();
            // Every dealt card starts unheld, keeping m_currentCards and m_heldCards the same
            // length as HandSize.
            foreach (var card in m_deck.Draw(HandSize))
            {
                m_currentCards.Add(card);
                m_heldCards.Add(false);
            }
            if (NewHandDealt != null)
            {
                // The animation counter is reset only when NewHandDealt has subscribers.
                numAnimComplete = 0;
                NewHandDealt(m_currentCards);
            }
            Debug.Log("Hand Dealt Event");
            AnalyticsController.instance.LogEventWithCustomMetrics("Game", "Hand Dealt", GenericSingleton<PlayerManager>.Instance.GetMachineName(), new Dictionary<string, string>()
            {
                { "DIMENSION_GAMEVERSION", Application.version },
                { "DIMENSION_MACHINE",GenericSingleton<PlayerManager>.Instance.GetMachineName()},
                { "DIMENSION_BETAMOUNT",BetManager.StaticCurrentBet.ToString()}
            }, new Dictionary<string, float>()
            {
                { "METRIC_DEAL", 1},
                { "METRIC_BETAMOUNT",BetManager.StaticCurrentBet},
            });
            // The state changes after NewHandDealt fires, so its listeners still see the previous
            // state.
            CurrentGameState = GAME_STATE.WAITING_TO_DRAW;
        }
        private void Draw()
        {
            // Set before cards are replaced, so animations that finish before evaluation ends are
            // routed to WaitForHandEvaluation.
            CurrentGameState = GAME_STATE.EVALUATE_WIN;
            for (int i = 0; i < m_heldCards.Count; ++i)
            {
                if (!m_heldCards[i])
                {
                    m_currentCards[i] = m_deck.Draw();
                }
            }

            if (NewCardsDrawn != null)
            {
                numAnimComplete = 0;
                NewCardsDrawn(m_currentCards, m_heldCards);
            }
            StartCoroutine(EvaluateWin());

        }
        private IEnumerator EvaluateWin()
        {
            m_handEvaluator.SetHand(m_currentCards);
            Thread evalThread = new Thread(m_handEvaluator.EvaluateHand);
            evalThread.Start();

            // Yields each frame until the worker thread ends; BestHand is read afterwards on the
            // main thread.
            while (evalThread.IsAlive) { yield return null; }
            // A null BestHand means no paying hand: the loss path returns to WAITING_TO_DEAL, and
            // a win goes to OFFER_BONUS.
            if (m_handEvaluator.BestHand == null)
            {
                CurrentGameState = GAME_STATE.WAITING_TO_DEAL;
                GenericSingleton<PlayerManager>.Instance.TotalLosses++;
                AICardHelper.OnPlayerLosevent();
            }
            else
            {
                CurrentGameState = GAME_STATE.OFFER_BONUS;
                GenericSingleton<PlayerManager>.Instance.TotalWins++;
                if (GenericSingleton<PlayerManager>.Instance.TotalWins == 1)
                {
                    AnalyticsController.instance.LogAchievementEvent("Win First Hand");
                }
                AICardHelper.OnPlayerWinEvent();

                CheckForUnlockables();
            }
            yield return null;
        }

        private AICardHandler SmartDeck;
        private static int numAnimComplete;
        public static Action CardAnimationComplete;
        private void HandleCardAnimationComplete()
        {
            numAnimComplete++;
            // Returns until the count reaches HandSize, which is 5. Every completion after that
            // also passes, since the counter is only reset by a new deal or draw.
            if (numAnimComplete < HandSize)
                return;

            switch (CurrentGameState)
            {
                case GAME_STATE.WAITING_TO_DRAW:
                    break;
                case GAME_STATE.OFFER_BONUS:
                    Debug.LogFormat("GameStateManager.HandAnimationComplete()\nBest Hand: {0}", m_handEvaluator.BestHand.HandID);

                    if (PlayerWonHand != null)
                    {
                        PlayerWonHand(m_handEvaluator.BestHand);
                    }
                    break;
                case GAME_STATE.EVALUATE_WIN:
                    // Evaluation is still running, so the win or loss event waits for the state to
                    // leave EVALUATE_WIN.
                    StartCoroutine(WaitForHandEvaluation());
                    break;
                case GAME_STATE.WAITING_TO_DEAL:
                    if (PlayerLostHand != null)
                    {
                        PlayerLostHand();
                        // After a loss, a balance too low for the current bet triggers bust-out;
                        // otherwise an interval ad is shown. This runs only if PlayerLostHand has
                        // subscribers.
                        if (!BetValid() && PlayerBusted != null)
                        {
                            PlayerBusted();
                        }
                        else
                        {
                            IntervalAdController.ShowIntervalAd();
                        }
                    }
                    break;
            }
        }

        private IEnumerator WaitForHandEvaluation()
        {
            while(CurrentGameState == GAME_STATE.EVALUATE_WIN)
            {
                yield return null;
            }

            if (CurrentGameState == GAME_STATE.OFFER_BONUS)
            {
                if (PlayerWonHand != null)
                {
                    PlayerWonHand(m_handEvaluator.BestHand);
                }
            }
            else
            {
                if(PlayerLostHand != null)
                {
                    PlayerLostHand();
                }
            }
        }

        private void OnBonusGameStart()
        {
            CurrentGameState = GAME_STATE.BONUS_GAME;
        }

        private void OnBonusGameEnd()
        {
            CurrentGameState = GAME_STATE.WAITING_TO_DEAL;
        }

        private bool BetValid()
        {
            // The bet may be covered by the balance plus chips won but not yet credited. For
            // example, a bet of 10 with balance 7 passes when 3 are pending and fails when 2 are
            // pending.
            return (BetManager.StaticCurrentBet <= (GenericSingleton<PlayerManager>.Instance.PlayerBalance + BetManager.PendingChipsWon) );
        }

        private void CardHoldReceived(int index)
        {
            // The index must lie within the dealt hand.
            m_heldCards[index] = true;
        }

        private void CardReleaseReceived(int index)
        {
            // Indices outside the dealt hand are ignored.
            if (m_heldCards.Count > index && index > -1)
            {
                m_heldCards[index] = false;
            }

        }

        private void BonusGameJackpotEvent()
        {
            GenericSingleton<PlayerManager>.Instance.TotalBonusJackpot++;
        }

        private void CheckForUnlockables()
        {
            // Runs the unlock check 2.5 seconds later through Invoke by method name, so the string
            // must match CheckForUnlockablesItSelf.
            Invoke("CheckForUnlockablesItSelf", 2.5f);
        }

        private void CheckForUnlockablesItSelf()
        {
            GenericSingleton<UnlockablesController>.Instance.CheckForUnlockEvents();
            UnlockableNextView.UnlockableNextViewUpdateEvent();
        }
    }
}
