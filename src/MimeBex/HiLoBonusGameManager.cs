/*
 * Runs the High/Low bonus game. When StartBonusGame fires and the current bonus data has this ID,
 * a fresh 52-card deck is shuffled and five cards are dealt up front. Each Hi/Lo button click then
 * shows the next card and compares it with the one before. A right guess raises the round number,
 * which broadcasts BonusGameRoundChange, and reaching round 5 triggers the jackpot; a wrong guess
 * reports a loss. On EndBonusGame the win is worked out from the rounds survived and passed to
 * BonusGameWin, with analytics events logged at start, loss and win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuadeRex;

namespace MimeBex
{
    public class HiLoBonusGameManager : MonoBehaviour
    {
        public const string ID = "HIGHLOW";
        public const string BonusName = "High/Low Bonus";

        private GameTypeManager m_GameTypeManager;
        private Deck m_Deck;
        /// <summary>
        /// Slot 0 is the open starting card; slot n is revealed on the guess made in round n.
        /// </summary>
        private CardData[] m_Cards = new CardData[5];
        private int m_RoundNumber = 1;
        private BonusGameData m_BonusGameData;
        
        private List<string> m_BonusGameDeckRules = new List<string>() { "52" };

        /// <summary>
        /// Every assignment, including ++, raises BonusGameRoundChange, which the payout ladder
        /// uses to move its highlight.
        /// </summary>
        public int RoundNumber
        {
            get { return m_RoundNumber; }
            set
            {
                m_RoundNumber = value;
                if (GameStateManager.BonusGameRoundChange != null)
                {
                    GameStateManager.BonusGameRoundChange(m_RoundNumber);
                }
            }
        }

        /// <summary>
        /// OnStartBonusGame uses m_GameTypeManager, so a bonus start arrives only after this loop
        /// has found the manager.
        /// </summary>
        private IEnumerator Start()
        {
            while (m_GameTypeManager == null)
            {
                m_GameTypeManager = FindObjectOfType<GameTypeManager>();
                yield return null;
            }
        }

        private void OnEnable()
        {
            GameStateManager.StartBonusGame += OnStartBonusGame;
            GameStateManager.EndBonusGame += OnEndBonusGame;
            GameStateManager.HiLoButtonClicked += OnHiLoButtonClicked;
        }

        private void OnDisable()
        {
            GameStateManager.StartBonusGame -= OnStartBonusGame;
            GameStateManager.EndBonusGame -= OnEndBonusGame;
            GameStateManager.HiLoButtonClicked -= OnHiLoButtonClicked;
        }
        
        private void OnStartBonusGame()
        {
            m_BonusGameData = m_GameTypeManager.GetCurrentBonusGameData();
            if (m_BonusGameData.ID == ID)
            {
                StartCoroutine(StartBonusGame());
            }
        }
        
        private IEnumerator StartBonusGame()
        {
            // A new deck per bonus game; the yield delays the first deal by one frame.
            m_Deck = new Deck(m_BonusGameDeckRules);
            m_Deck.Shuffle();
            yield return null;

            // Bonus Start Event
            AnalyticsController.instance.LogEventWithCustomMetrics("Bonus Game", "High/Low", "Start", new Dictionary<string, string>
            {
                { "DIMENSION_GAMEVERSION", Application.version },
                { "DIMENSION_MACHINE", PlayerManager.Instance.GetMachineName() },
                { "DIMENSION_BONUSNAME", BonusName },
                { "DIMENSION_BONUSBETAMOUNT", BetManager.PendingChipsWon.ToString() }
            }, new Dictionary<string, float>() { {"METRIC_HILOBONUS_START", 1} });
            
            // Deals all five cards before showing slot 0, so the outcome of every round is settled
            // at the start.
            InitCards();
            if (GameStateManager.UpdateSingleCard != null)
            {
                GameStateManager.UpdateSingleCard(0, m_Cards[0]);
            }
            RoundNumber = 1;
            StartNewHiLoRound();
        }

        /// <summary>
        /// The first card is never an ace, and each later card is neither an ace nor the same rank
        /// as the card before it.
        /// </summary>
        private void InitCards()
        {
            // Start with a non ace card
            m_Cards[0] = m_Deck.Draw();
            while (m_Cards[0].Rank == CardData.RANKS.ACE)
            {
                m_Cards[0] = m_Deck.Draw();
            }

            // Keep drawing cards for round 2-5 until card does not match the round before or is an ace
            for (int i = 1; i < m_Cards.Length; ++i)
            {
                m_Cards[i] = m_Deck.Draw();
                while (m_Cards[i].Rank == m_Cards[i - 1].Rank ||
                       m_Cards[i].Rank == CardData.RANKS.ACE)
                {
                    m_Cards[i] = m_Deck.Draw();
                    // The deck is reshuffled only inside the redraw loop, once it has no cards
                    // left.
                    if (m_Deck.CardsRemaining() < 1)
                    {
                        m_Deck.Shuffle();
                    }
                }
            }
        }

        /// <summary>
        /// Rounds 1 to 4 ask for a guess; RoundNumber 5 means all four guesses were right. Unlike
        /// the button event, BonusGameJackpot is raised here without a subscriber check.
        /// </summary>
        private void StartNewHiLoRound()
        {
            if (RoundNumber < 5)
            {
                if (GameStateManager.DisplayHiLoButtons != null)
                {
                    GameStateManager.DisplayHiLoButtons(RoundNumber);
                }
            }
            else
            {
                GameStateManager.BonusGameJackpot();
            }
        }

        /// <summary>
        /// The guess is checked against slot RoundNumber and the card before it. Equal ranks would
        /// count as right either way, though InitCards never deals two equal ranks in a row.
        /// </summary>
        private void OnHiLoButtonClicked(bool high)
        {
            GameStateManager.UpdateSingleCard(RoundNumber, m_Cards[RoundNumber]);
            
            if ((high && m_Cards[RoundNumber].IntRank >= m_Cards[RoundNumber - 1].IntRank) ||
                (!high && m_Cards[RoundNumber].IntRank <= m_Cards[RoundNumber - 1].IntRank))
            {
                RoundNumber++;
                StartNewHiLoRound();
            }
            else
            {
                if (GameStateManager.BonusGameLost != null)
                {
                    // Bonus Loss Event
                    string roundStr = "LOSS ERROR: Round=" + RoundNumber;
                    // Maps the losing round to an analytics label: rounds 1 to 3 keep their number
                    // and round 4 is reported as Jackpot.
                    switch (RoundNumber)
                    {
                        case 1:
                            roundStr = "Round 1";
                            break;
                        case 2:
                            roundStr = "Round 2";
                            break;
                        case 3:
                            roundStr = "Round 3";
                            break;
                        case 4:
                            roundStr = "Jackpot";
                            break;
                    }
                    AnalyticsController.instance.LogEventWithCustomMetrics("Bonus Game", "High/Low", roundStr, new Dictionary<string, string>
                    {
                        { "DIMENSION_GAMEVERSION", Application.version },
                        { "DIMENSION_MACHINE", PlayerManager.Instance.GetMachineName() },
                        { "DIMENSION_BONUSNAME", BonusName }
                    }, new Dictionary<string, float>() { {"Loss_" + roundStr, 1} });
                    
                    GameStateManager.BonusGameLost();
                }
            }
        }

        /// <summary>
        /// Reacts only when the stored bonus data has this game's ID; m_BonusGameData is set in
        /// OnStartBonusGame.
        /// </summary>
        private void OnEndBonusGame()
        {
            if (m_BonusGameData.ID == ID)
            {
                int win = CalculateBonusChips();
                
                // Bonus Win Event
                string roundStr = "WIN ERROR: Round=" + RoundNumber;
                // RoundNumber - 1 is the number of rounds won, so the label names the last round
                // cleared.
                switch (RoundNumber - 1)
                {
                    case 1:
                        roundStr = "Round 1";
                        break;
                    case 2:
                        roundStr = "Round 2";
                        break;
                    case 3:
                        roundStr = "Round 3";
                        break;
                    case 4:
                        roundStr = "Jackpot";
                        break;
                }
                AnalyticsController.instance.LogEventWithCustomMetrics("Bonus Game", "High/Low", roundStr, new Dictionary<string, string>
                {
                    { "DIMENSION_GAMEVERSION", Application.version },
                    { "DIMENSION_MACHINE", PlayerManager.Instance.GetMachineName() },
                    { "DIMENSION_BONUSNAME", BonusName },
                    { "DIMENSION_BONUSWINAMOUNT", win.ToString() }
                }, new Dictionary<string, float>() { {"Win_" + roundStr, 1} });
                
                GameStateManager.BonusGameWin(win);
            }
        }

        /// <summary>
        /// Adds the first RoundNumber - 1 multipliers, capped at the list length. With multipliers
        /// 1, 2, 3 and 4, RoundNumber 3 and 100 pending chips, the result is (1 + 2) * 100 = 300. A
        /// negative sum gives 0.
        /// </summary>
        private int CalculateBonusChips()
        {
            int winMultiplier = 0;
            for (int i = 0; (i < m_BonusGameData.WinAmountMultipliers.Count && i < (RoundNumber - 1)); ++i)
            {
                winMultiplier += m_BonusGameData.WinAmountMultipliers[i];
            }

            if (winMultiplier < 0)
            {
                return 0;
            }
            return winMultiplier * (int)BetManager.PendingChipsWon;
        }
    }
}
