/*
 * Fills the bonus payout ladder with chip amounts and highlights the entry for the current round.
 * Init waits frame by frame until a GameTypeManager exists, then writes the pending chips into the
 * first field and a multiplied amount into each later one. The rule for those amounts depends on
 * which bonus game is current. Round-change and round-won events move the green highlight, and
 * every other field is set back to white.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    public class BonusGamePayoutLineMediator: MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI[] WinAmountFields;

        /// <summary>
        /// Index of the highlighted field; -1 means nothing is highlighted yet.
        /// </summary>
        private int HighlightIndex = -1;
        
        private GameTypeManager m_gameTypeManager;
        
        /// <summary>
        /// Started again on every enable, so the amounts follow the PendingChipsWon value at that
        /// moment. WinAmountMultipliers needs at least one entry fewer than there are fields.
        /// </summary>
        private IEnumerator Init()
        {
            while (m_gameTypeManager == null)
            {
                m_gameTypeManager = FindObjectOfType<GameTypeManager>();
                yield return null;
            }
            BonusGameData gameData = m_gameTypeManager.GetCurrentBonusGameData();

            WinAmountFields[0].SetText(BetManager.GetStringForLong(BetManager.PendingChipsWon));
            if (gameData.ID == HiLoBonusGameManager.ID)
            {
                // High/Low amounts add up: with 100 pending chips and multipliers 1 and 2, the
                // fields read 100, 200 and 400.
                int totalMultiplier = 1; // Increment by one for the original Chips won
                for (int i = 1; i < WinAmountFields.Length; ++i)
                {
                    totalMultiplier += gameData.WinAmountMultipliers[i - 1];
                    WinAmountFields[i].SetText(BetManager.GetStringForLong(BetManager.PendingChipsWon * totalMultiplier));
                }
            }
            else if (gameData.ID == HighCardBonusGameManager.ID)
            {
                // High Card amounts do not add up: field i is the pending chips times multiplier
                // i-1, so multipliers 2 and 3 on 100 chips give 200 and 300.
                for (int i = 1; i < WinAmountFields.Length; ++i)
                {
                    WinAmountFields[i].SetText(BetManager.GetStringForLong(BetManager.PendingChipsWon * gameData.WinAmountMultipliers[i - 1]));
                }
            }
        }

        private void OnEnable()
        {
            StartCoroutine(Init());
            GameStateManager.BonusGameRoundChange += OnBonusGameRoundChange;
            GameStateManager.BonusGameRoundWon += OnBonusGameRoundWon;
        }

        private void OnDisable()
        {
            GameStateManager.BonusGameRoundChange -= OnBonusGameRoundChange;
            GameStateManager.BonusGameRoundWon -= OnBonusGameRoundWon;
        }

        private void OnBonusGameRoundWon()
        {
            // Advances the highlight by one field: roundNum becomes HighlightIndex + 2, so the new
            // index is HighlightIndex + 1. From field 0 a won round moves it to field 1.
            OnBonusGameRoundChange(HighlightIndex + 2); // +2, 1 for loss round number and 2 for win round number (next round number)
        }

        private void OnBonusGameRoundChange(int roundNum)
        {
            // Round numbers count from 1 and fields from 0, so round 1 highlights field 0.
            HighlightIndex = roundNum - 1;
            for (int i = 0; i < WinAmountFields.Length; ++i)
            {
                if (i == HighlightIndex)
                {
                    WinAmountFields[i].color = Color.green;
                }
                else
                {
                    WinAmountFields[i].color = Color.white;
                }
            }
        }
    }
}
