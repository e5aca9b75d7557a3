/*
 * Holds one deal's rules for the high-card bonus game, built from a
 * BonusGameManager.BonusGameDealRulesHighCard: the deal number, the minimum number of winning
 * cards, and the ranks the dealer may not have. Rank names are turned from strings into
 * CardData.RANKS during Init. BonusGameData.GetHighCardDealRules finds an instance by its
 * DealIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MimeBex
{
    public class HighCardDealRulesData
    {
        #region Json Data Keys
        private const string DEAL_INDEX_KEY = "dealNum";
        private const string INVALID_CARDS_KEY = "dealerInvalidCards";
        private const string MINIMUM_WINNING_CARDS_KEY = "mustHighCards";
        #endregion

        /// <summary>
        /// Both numbers stay -1 until Init runs; they are stored as long and cast to int by the
        /// getters.
        /// </summary>
        private long m_DealIndex = -1;
        private List<CardData.RANKS> m_DealerInvalidRanks = new List<CardData.RANKS>();
        private long m_MinWinningCards = -1;

        public int DealIndex
        {
            get
            {
                return (int)m_DealIndex;
            }
        }
        public List<CardData.RANKS> DealerInvalidRanks
        {
            get
            {
                return m_DealerInvalidRanks;
            }
        }
        public int MinWinningCards
        {
            get
            {
                return (int)m_MinWinningCards;
            }
        }

        public HighCardDealRulesData(BonusGameManager.BonusGameDealRulesHighCard config)
        {
            Init(config);
        }

        public void Init(BonusGameManager.BonusGameDealRulesHighCard config)
        {
            m_DealIndex = config.dealNum;
            m_MinWinningCards = config.mustHighCards;
            m_DealerInvalidRanks = new List<CardData.RANKS>();
            // A null dealerInvalidCards array throws here, so every deal rule must supply one.
            foreach (string invalidCard in config.dealerInvalidCards)
            {
                // Enum.Parse is case-sensitive; it accepts names such as "KING" or numeric strings
                // such as "13", and any other string throws, which aborts Init.
                CardData.RANKS rank = (CardData.RANKS)Enum.Parse(typeof(CardData.RANKS), invalidCard);
                m_DealerInvalidRanks.Add(rank);
            }
        }
    }
}
