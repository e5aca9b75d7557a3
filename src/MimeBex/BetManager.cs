/*
 * Holds the allowed wagers for the current game type and the index of the chosen one, and credits
 * winnings to the balance. UI raises the static IncrementBet, DecrementBet and MaxBet actions,
 * which the enabled instance handles; bet changes are refused while a hand waits to draw. A won
 * hand adds its payout to pendingChipsWon. That amount is paid when the next hand is dealt, when a
 * bonus game is won, or when the object is destroyed, and a lost bonus game clears it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using QuadeRex;

namespace MimeBex
{
    public class BetManager : MonoBehaviour
    {
        public static System.Action IncrementBet;

        public static System.Action DecrementBet;

        public static System.Action MaxBet;

        /// <summary>
        /// Empty until Init loads the game type's BaseWagers, so CurrentBet reads 0 before then.
        /// </summary>
        private List<int> m_betAmounts = new List<int>();

        private int currentBetIndex = 0;

        public int CurrentBetIndex
        {
            get{ return currentBetIndex; }
        }

        public System.Action<int> BetAmountUpdated;

        private GameTypeManager gtm;

        /// <summary>
        /// Winnings not yet added to the balance; AwardChips pays them out and resets this to 0.
        /// </summary>
        private int pendingChipsWon = 0;

        /// <summary>
        /// Set in Start; the static getters return 0 until then.
        /// </summary>
        private static BetManager _instance;

        private const float MILLION = 1000000;
        private const float THOUSAND = 1000;

        public static long PendingChipsWon
        {
            get{return _instance != null ? _instance.pendingChipsWon : 0;}
        }

        public static int StaticCurrentBetIndex
        {
            get{ return _instance != null ? _instance.CurrentBetIndex : 0; }
        }

        public static int StaticCurrentBet
        {
            get{ return _instance != null ? _instance.CurrentBet : 0; }
        }

        public int CurrentBet
        {
            get
            {
                if(m_betAmounts.Count > 0)
                {
                    return m_betAmounts[currentBetIndex];
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Multiplies the payout at index by the wager at the same index, so payout 5 with wager 20
        /// shows "100". With no instance, the raw payout is shown.
        /// </summary>
        public static string GetStringTotalBet(List<int> payoutValues, int index)
        {
            if(_instance != null)
            {
                return GetStringForLong(payoutValues[index] * _instance.BetForIndex(index));
            }
            else
            {
                return GetStringForLong(payoutValues[index]);
            }
        }

        public static string GetStringTotalBet(List<int> payoutValues)
        {
            if(_instance != null)
            {
                return GetStringTotalBet(payoutValues, _instance.CurrentBetIndex);
            }
            else
            {
                return GetStringTotalBet(payoutValues, 0);
            }
        }

        public int BetForIndex(int index)
        {
            if(index >= 0 && index < m_betAmounts.Count)
            {
                return m_betAmounts[index];
            }
            else
            {
                return 0;
            }
        }

        public void OnIncrementBetIndex()
        {
            if(GameStateManager.CurrentGameState != GameStateManager.GAME_STATE.WAITING_TO_DRAW)
            {
                // Moves up one step only if the next wager is within the balance. The update event
                // fires even when the index did not change, so the display still refreshes.
                if(currentBetIndex < m_betAmounts.Count - 1)
                {
                    if(m_betAmounts[currentBetIndex + 1] <= PlayerManager.Instance.PlayerBalance)
                    {
                        currentBetIndex++;
                    }
                }

                if(BetAmountUpdated != null)
                {
                    BetAmountUpdated(CurrentBet);
                }
            }
        }

        public void OnMaxBet()
        {
            if(GameStateManager.CurrentGameState != GameStateManager.GAME_STATE.WAITING_TO_DRAW)
            {
                // Searches from the largest wager down and takes the first one the balance covers;
                // if none is affordable, the index stays as it was.
                for(int i = m_betAmounts.Count-1; i >= 0; i--)
                {
                    if(m_betAmounts[i] <= PlayerManager.Instance.PlayerBalance)
                    {
                        currentBetIndex = i;
                        break;
                    }
                }

                if(BetAmountUpdated != null)
                {
                    BetAmountUpdated(CurrentBet);
                }
            }
        }

        public void OnDecrementBetIndex()
        {
            if(GameStateManager.CurrentGameState != GameStateManager.GAME_STATE.WAITING_TO_DRAW)
            {
                currentBetIndex--;

                if(currentBetIndex < 0)
                {
                    currentBetIndex = 0;
                }

                if(BetAmountUpdated != null)
                {
                    BetAmountUpdated(CurrentBet);
                }
            }
        }

        /// <summary>
        /// Adds the payout multiplier at the current bet index times the current bet, so multiplier
        /// 9 at a bet of 50 adds 450.
        /// </summary>
        private void AddChipsWon(PayoutData hand)
        {
            if(hand != null)
            {
                pendingChipsWon += hand.PayoutValues[CurrentBetIndex] * CurrentBet;
            }
        }

        /// <summary>
        /// Bonus winnings are paid at once, with the balance animation, because the flag passed is
        /// false.
        /// </summary>
        public void AddBonusGameChips(int chipsWon)
        {
            pendingChipsWon += chipsWon;
            AwardChips(false);
        }

        private void Start()
        {
            _instance = this;
            StartCoroutine(Init());    
        }

        private void OnEnable()
        {
            GameStateManager.NewHandDealt += AwardChips;

            GameStateManager.PlayerWonHand += AddChipsWon;

            GameStateManager.BonusGameLost += OnBonusGameLost;

            GameStateManager.BonusGameWin += AddBonusGameChips;

            BetManager.IncrementBet += OnIncrementBetIndex;

            BetManager.DecrementBet += OnDecrementBetIndex;

            BetManager.MaxBet += OnMaxBet;
        }

        private void OnDisable()
        {
            GameStateManager.NewHandDealt -= AwardChips;

            GameStateManager.PlayerWonHand -= AddChipsWon;

            GameStateManager.BonusGameLost -= OnBonusGameLost;

            GameStateManager.BonusGameWin -= AddBonusGameChips;

            BetManager.IncrementBet -= OnIncrementBetIndex;

            BetManager.DecrementBet -= OnDecrementBetIndex;

            BetManager.MaxBet -= OnMaxBet;
        }

        /// <summary>
        /// Pays any pending winnings so they are not lost when the object goes away.
        /// </summary>
        private void OnDestroy()
        {
            AwardChips(true);
        }

        /// <summary>
        /// Adapter for NewHandDealt: winnings from the last hand are paid, without animation, when
        /// the next hand is dealt.
        /// </summary>
        private void AwardChips(List<CardData> hand)
        {
            AwardChips(true);
        }

        /// <summary>
        /// usenofx true skips the balance widget animation. The pending amount is reset only after
        /// the balance, the event and the total winnings have all been updated, so each win is
        /// credited once.
        /// </summary>
        private void AwardChips(bool usenofx = true)
        {
            if(pendingChipsWon > 0)
            {
                BalanceManager.ModifyBalance(pendingChipsWon);

                //call animate balance widget
                if (!usenofx)
                    BalanceWidget.GetActiveBalanceWidget()
                        .OnPlayerAwardedChips(pendingChipsWon, transform);

                //fire chipa added event
                if(GameStateManager.PlayerAwardedChips != null)
                {
                    GameStateManager.PlayerAwardedChips(pendingChipsWon);
                }

                PlayerManager.Instance.TotalWinnings += pendingChipsWon;

                pendingChipsWon = 0;
            }
        }

        private IEnumerator Init()
        {
            // Polls once per frame until a GameTypeManager exists, its config has loaded and a
            // game type is selected.
            while(gtm == null || gtm.ConfigLoaded == false || gtm.CurrentGameType < 0)
            {
                if(gtm == null)
                {
                    gtm = FindObjectOfType<GameTypeManager>();
                }

                yield return null;
            }

            m_betAmounts = gtm.GetCurrentGameTypeData().BaseWagers;

            // Sends listeners the first real bet, since the display may have shown 0 before the
            // wagers loaded.
            if(BetAmountUpdated != null)
            {
                BetAmountUpdated(CurrentBet);
            }
        }

        private void OnBonusGameLost()
        {
            pendingChipsWon = 0;
        }

        /// <summary>
        /// Float division keeps fractions, so 1500 gives "1.5k" and 2500000 gives "2.5m"; values
        /// under 1000 print as they are.
        /// </summary>
        public static string GetStringForLong(long value)
        {
            if (value >= MILLION)
            {
                return string.Format("{0}m", value / MILLION);
            }
            else if(value >= THOUSAND)
            {
                return string.Format("{0}k", value / THOUSAND);
            }
            else
            {
                return string.Format("{0}", value);
            }
        }
    }
}
