/*
 * Runs the High Card bonus game. Each round reshuffles the deck, deals a dealer card to slot 0 and
 * four player cards to slots 1 to 4, then waits for one player card to be picked. A higher pick
 * wins the round and a tie is a push; both raise NewHighCardRound so the player can continue, and
 * winning past the last multiplier raises the jackpot. A lower pick shows the other cards faded
 * and reports a loss. The next round starts through the static StartNewHighCardRound action, and
 * on EndBonusGame the win is paid from the multiplier of the last round won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuadeRex;

namespace MimeBex
{
    public class HighCardBonusGameManager : MonoBehaviour
    {
        // High Card Bonus Constants
        public const string ID = "HIGHCARD";
        public const string BonusName = "High Card Bonus";

        public enum BONUS_GAME_STATE
        {
            INITIALIZING,
            SELECT_CARD,
            END_ROUND
        }
        
        /// <summary>
        /// Slot 0 holds the dealer card and slots 1 to 4 the player's face-down choices.
        /// </summary>
        public CardData[] m_Cards = new CardData[5];
        private int m_RoundNumber = 1;

        /// <summary>
        /// Static hook that the bonus button invokes on a CONTINUE click; it reaches
        /// StartHighCardRound on every enabled instance.
        /// </summary>
        public static System.Action StartNewHighCardRound;
        
        private int RoundNumber
        {
            get { return m_RoundNumber; }
            set { m_RoundNumber = value; }
        }
        
        private BONUS_GAME_STATE m_bonusGameState;
        private GameTypeManager m_GameTypeManager;
        private Deck m_Deck;
        private BonusGameData m_BonusGameData;
        
        private List<string> m_BonusGameDeckRules = new List<string>() { "52" };
        
        // Start is called before the first frame update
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
            // Re-enabling the component drops clicks until a round has been dealt.
            m_bonusGameState = BONUS_GAME_STATE.INITIALIZING;
            GameStateManager.StartBonusGame += OnStartBonusGame;
            GameStateManager.EndBonusGame += OnEndBonusGame;
            GameStateManager.CardClicked += OnCardClicked;
            StartNewHighCardRound += StartHighCardRound;
        }

        private void OnDisable()
        {
            GameStateManager.StartBonusGame -= OnStartBonusGame;
            GameStateManager.EndBonusGame -= OnEndBonusGame;
            GameStateManager.CardClicked -= OnCardClicked;
            StartNewHighCardRound -= StartHighCardRound;
        }

        private void OnStartBonusGame()
        {
            m_BonusGameData = m_GameTypeManager.GetCurrentBonusGameData();
            if (m_BonusGameData.ID == ID)
            {
                StartCoroutine(StartBonusGame());
            }
        }
        /// <summary>
        /// Unlike HideDealButton here, the later events in a round are invoked without subscriber
        /// checks.
        /// </summary>
        private IEnumerator StartBonusGame()
        {
            if (GameStateManager.HideDealButton != null)
            {
                GameStateManager.HideDealButton();
            }
            
            m_Deck = new Deck(m_BonusGameDeckRules);
            m_Deck.Shuffle();
            yield return null;
            
            // Bonus Start Event
            AnalyticsController.instance.LogEventWithCustomMetrics("Bonus Game", "High Card", "Start", new Dictionary<string, string>
            {
                { "DIMENSION_GAMEVERSION", Application.version },
                { "DIMENSION_MACHINE", PlayerManager.Instance.GetMachineName() },
                { "DIMENSION_BONUSNAME", BonusName },
                { "DIMENSION_BONUSBETAMOUNT", BetManager.PendingChipsWon.ToString() }
            }, new Dictionary<string, float>() { {"METRIC_HIGHBONUS_START", 1} });


            RoundNumber = 1;
            StartHighCardRound();
        }

        /// <summary>
        /// The order leaves the state as SELECT_CARD before listeners hear that input is expected,
        /// so a click can be handled at once.
        /// </summary>
        private void StartHighCardRound()
        {
            SetupCards();
            GameStateManager.UpdateSingleCard(0, m_Cards[0]);
            m_bonusGameState = BONUS_GAME_STATE.SELECT_CARD;

            GameStateManager.HighCardWaitForInput();
            
            GameStateManager.BonusGameRoundChange(RoundNumber);
            GameStateManager.HideDealButton();
        }

        /// <summary>
        /// Every round reshuffles the deck, so cards from earlier rounds can come up again.
        /// </summary>
        private void SetupCards()
        {
            m_Deck.Shuffle();
            m_Cards[0] = m_Deck.Draw();
            // A RoundNumber beyond the multiplier count is reset to 0 before the deal rules are
            // read. The dealer card is then redrawn while it is an ace or its rank is in that
            // round's DealerInvalidRanks.
            if (RoundNumber > m_BonusGameData.WinAmountMultipliers.Count)
            {
                RoundNumber = 0;
            }
            // setup dealer card based on the deal rules of the round
            while (m_BonusGameData.GetHighCardDealRules(RoundNumber).DealerInvalidRanks.Contains(m_Cards[0].Rank) || m_Cards[0].Rank == CardData.RANKS.ACE)
            {
                // if we need more cards reshuffle the deck
                if (m_Deck.CardsRemaining() < 1)
                {
                    m_Deck.Shuffle();
                }
                m_Cards[0] = m_Deck.Draw();
            }

            // If we need a increase the chance of a higher card
            int HigherThanDealerCardCount = 0;
            // Player cards are never aces when first dealt; the loop counts those ranked strictly
            // above the dealer.
            for (int i = 1; i < m_Cards.Length; i++)
            {
                // if we need more cards reshuffle the deck
                if (m_Deck.CardsRemaining() < 1)
                {
                    m_Deck.Shuffle();
                }
                m_Cards[i] = m_Deck.Draw();

                while (m_Cards[i].Rank == CardData.RANKS.ACE)
                {
                    if (m_Deck.CardsRemaining() < 1)
                    {
                        m_Deck.Shuffle();
                    }
                    m_Cards[i] = m_Deck.Draw();
                }

                if (m_Cards[i].Rank > m_Cards[0].Rank)
                {
                    HigherThanDealerCardCount++;
                }
            }

            var minWinningCards = m_BonusGameData.GetHighCardDealRules(RoundNumber).MinWinningCards;
            // for more higher cards replace random lower card
            while (minWinningCards>HigherThanDealerCardCount && HigherThanDealerCardCount<(m_Cards.Length-1))
            {
                // Random.Range with int bounds leaves out the upper bound, so this picks slot 1 to
                // 4. Choosing a card that already beats the dealer changes nothing and the loop
                // picks again. The count stops at 4, so MinWinningCards above 4 still ends the
                // loop.
                var randomIndex = Random.Range(1, m_Cards.Length);
                if (m_Cards[randomIndex].Rank<=m_Cards[0].Rank)
                {
                    while (m_Cards[randomIndex].Rank<=m_Cards[0].Rank)
                    {
                        // if we need more cards reshuffle the deck
                        if (m_Deck.CardsRemaining() < 1)
                        {
                            m_Deck.Shuffle();
                        }
                        m_Cards[randomIndex] = m_Deck.Draw();
                    }
                    HigherThanDealerCardCount++;
                }
            }
        }

        /// <summary>
        /// Slot 0 is the dealer card and cannot be picked; outside SELECT_CARD every click is
        /// ignored.
        /// </summary>
        private void OnCardClicked(int index)
        {
            if (index == 0)
            {
                return;
            }

            if (m_bonusGameState == BONUS_GAME_STATE.SELECT_CARD)
            {
                GameStateManager.HighCardSelected();
                
                if (m_Cards[index].Rank > m_Cards[0].Rank)
                {
                    GameStateManager.UpdateSingleCard(index, m_Cards[index]);

                    // With four multipliers, winning round 4 makes RoundNumber 5, which is past
                    // the count and triggers the jackpot instead of another round.
                    RoundNumber++;
                    m_bonusGameState = BONUS_GAME_STATE.END_ROUND;
                    if (RoundNumber > m_BonusGameData.WinAmountMultipliers.Count)
                    {
                        if (GameStateManager.BonusGameJackpot != null)
                        {
                            GameStateManager.BonusGameJackpot();
                        }
                    }
                    else
                    {
                        if (GameStateManager.BonusGameRoundWon != null)
                        {
                            GameStateManager.BonusGameRoundWon();
                        }
                    
                        GameStateManager.NewHighCardRound();
                    }
                }
                else if (m_Cards[index].Rank == m_Cards[0].Rank)
                {
                    // A push reveals the card but keeps RoundNumber, so the next round is replayed
                    // with the same deal rules.
                    GameStateManager.UpdateSingleCard(index, m_Cards[index]);
                    
                    m_bonusGameState = BONUS_GAME_STATE.END_ROUND;
                    if (GameStateManager.BonusGameRoundPush != null)
                    {
                        GameStateManager.BonusGameRoundPush();
                    }
                    GameStateManager.NewHighCardRound();
                }
                else
                {
                    // A loss reveals the picked card and shows the other player cards faded.
                    m_bonusGameState = BONUS_GAME_STATE.END_ROUND;
                    for (int i = 1; i < m_Cards.Length; ++i)
                    {
                        if (i == index)
                        {
                            GameStateManager.UpdateSingleCard(i, m_Cards[i]);
                        }
                        else
                        {
                            GameStateManager.ShowFadedCard(i, m_Cards[i]);
                        }
                    }
                    
                    // Bonus Loss Event
                    string roundStr = "LOSS ERROR: Round=" + RoundNumber;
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
                    AnalyticsController.instance.LogEventWithCustomMetrics("Bonus Game", "High Card", roundStr, new Dictionary<string, string>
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
        /// Reacts only when the stored bonus data is this game's; RoundNumber - 1 in the label is
        /// the number of rounds won.
        /// </summary>
        private void OnEndBonusGame()
        {
            if (m_BonusGameData.ID == ID)
            {
                int win = CalculateBonusChips();
                
                // Bonus Win Event
                string roundStr = "WIN ERROR, Round=" + RoundNumber;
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
                AnalyticsController.instance.LogEventWithCustomMetrics("Bonus Game", "High Card", roundStr, new Dictionary<string, string>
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
        /// Pays from the multiplier of the last round won, less one. With multipliers 2, 3, 5 and
        /// 10, RoundNumber 3 and 100 pending chips: index 1, (3 - 1) * 100 = 200. No rounds won, or
        /// a multiplier of 0 or less, pays 0.
        /// </summary>
        private int CalculateBonusChips()
        {
            int multiplierIndex = RoundNumber - 2;
            if (multiplierIndex > -1)
            {
                if (m_BonusGameData.WinAmountMultipliers[multiplierIndex] > 0)
                {
                    return (m_BonusGameData.WinAmountMultipliers[multiplierIndex] - 1) * (int)BetManager.PendingChipsWon;
                }
            }

            return 0;
        }
    }
}
