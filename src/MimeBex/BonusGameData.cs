/*
 * Holds one bonus game's settings, copied from a parsed BonusGameManager.BonusGameTypeConfig: its
 * id, display texts, a list of win multipliers and one HighCardDealRulesData per deal rule entry.
 * The constructor runs Init, and Init can be called again later to replace every value. Lookups by
 * deal number scan the converted rule list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeBex
{
    public class BonusGameData
    {
        #region Json Data Keys
        private const string ID_KEY = "id";
        private const string DISPLAY_NAME_KEY = "DisplayName";
        private const string DESCRIPTION_KEY = "Description";
        private const string WIN_AMOUNT_MULTIPLIER_KEY = "WinMultipliers";
        private const string DEAL_RULES_KEY = "DealRulesHighCard";
        #endregion

        private string m_ID;
        private string m_DisplayName;
        private string m_Description;
        private List<int> m_WinAmountMultipliers = new List<int>();
        private List<HighCardDealRulesData> m_HighCardRules = new List<HighCardDealRulesData>();

        public string ID
        {
            get
            {
                // Null is mapped to an empty string, so callers that compare or display the ID get
                // "" before Init sets it or when the config has no id.
                return (m_ID != null) ? m_ID : "";
            }
        }
        public string DisplayName
        {
            get
            {
                return (m_DisplayName != null) ? m_DisplayName : "";
            }
        }
        public string Description
        {
            get
            {
                return (m_Description != null) ? m_Description : "";
            }
        }
        public List<int> WinAmountMultipliers
        {
            get
            {
                return m_WinAmountMultipliers;
            }
        }

        public BonusGameData(BonusGameManager.BonusGameTypeConfig config)
        {
            Init(config);
        }

        public void Init(BonusGameManager.BonusGameTypeConfig config)
        {
            m_ID = config.id;
            m_DisplayName = config.DisplayName;
            m_Description = config.Description;
            // The List constructor copies the array, so later edits to either side don't reach the
            // other; a null WinMultipliers array makes it throw, so the config must supply one.
            m_WinAmountMultipliers = new List<int>(config.WinMultipliers);

            m_HighCardRules = new List<HighCardDealRulesData>();
            foreach (BonusGameManager.BonusGameDealRulesHighCard dealRule in config.DealRulesHighCard)
            {
                m_HighCardRules.Add(new HighCardDealRulesData(dealRule));
            }
        }

        /// <summary>
        /// Returns the first rule whose DealIndex equals dealNum, or null when none matches, so
        /// callers must handle a deal with no rule; if two entries share a deal number, the later
        /// one is never returned.
        /// </summary>
        public HighCardDealRulesData GetHighCardDealRules(int dealNum)
        {
            foreach (HighCardDealRulesData data in m_HighCardRules)
            {
                if (data.DealIndex == dealNum)
                {
                    return data;
                }
            }

            return null;
        }
    }
}
