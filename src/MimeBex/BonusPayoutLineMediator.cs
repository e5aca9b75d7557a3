/*
 * Fills payout text fields for the current bonus game each time the object is enabled. A coroutine
 * polls once per frame for a GameTypeManager whose config has loaded, fetches the current bonus
 * game data, and writes the current bet times each multiplier into the fields, with a layout
 * chosen by the bonus game's id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MimeBex
{
    public class BonusPayoutLineMediator : MonoBehaviour
    {
        [SerializeField]
        private List<TextMeshProUGUI> PayoutValueFields = new List<TextMeshProUGUI>();

        private GameTypeManager m_gameTypeManager;

        private void OnEnable()
        {
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            // The scene is searched again on every frame until a manager is found and reports
            // ConfigLoaded.
            while (m_gameTypeManager == null || !m_gameTypeManager.ConfigLoaded)
            {
                m_gameTypeManager = FindObjectOfType<GameTypeManager>();
                yield return null;
            }

            BonusGameData data = m_gameTypeManager.GetCurrentBonusGameData();

            // An id that matches neither case leaves every field unchanged.
            switch (data.ID)
            {
                case HiLoBonusGameManager.ID:
                    // Writes up to the shorter of the multiplier list and the field list.
                    for (int i = 0; i < data.WinAmountMultipliers.Count; i++)
                    {
                        if (i >= PayoutValueFields.Count)
                        {
                            break;
                        }

                        PayoutValueFields[i].SetText(BetManager.GetStringForLong(BetManager.StaticCurrentBet * data.WinAmountMultipliers[i]));
                    }
                    break;

                case HighCardBonusGameManager.ID:
                    // The first field always shows the bet itself and multiplier 0 is skipped;
                    // e.g. a bet of 5 with multipliers [3, 2, 4] shows 5, 10, 20.
                    PayoutValueFields[0].SetText(BetManager.GetStringForLong(BetManager.StaticCurrentBet));
                    for (int i = 1; i < data.WinAmountMultipliers.Count; i++)
                    {
                        if (i >= PayoutValueFields.Count)
                        {
                            break;
                        }

                        PayoutValueFields[i].SetText(BetManager.GetStringForLong(BetManager.StaticCurrentBet * data.WinAmountMultipliers[i]));
                    }
                    break;
            }
        }
    }
}
