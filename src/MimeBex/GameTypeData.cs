/*
 * Holds one rules variant built from a GameTypeManager.RulesVariantConfig: id, name, base wagers,
 * deck rule strings, bonus game name, how-to-play pages, lobby sprite name and payout table. Init
 * copies each array into a new list and wraps each payout table entry in a PayoutData, so the
 * object shares no arrays with the parsed config. Init can be called again to replace all values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Storage;

namespace MimeBex
{
    public class GameTypeData
    {
        /// <summary>
        /// Stays -1 until Init runs.
        /// </summary>
        private int m_id = -1;
        private string m_displayName;
        private List<PayoutData> m_lPayoutData = new List<PayoutData>();
        private List<int> m_lBaseWagers = new List<int>();
        private List<string> m_lDeckRules = new List<string>();
        private string m_bonusGame;
        private List<string> m_lHowToPlayText = new List<string>();
        private string m_lobbyButtonSpriteName;

        public int ID
        {
            get { return m_id; }
        }
        public string DisplayName
        {
            get { return m_displayName; }
        }
        /// <summary>
        /// This getter and the list getters below return the stored lists themselves, so a caller's
        /// changes alter this object's data.
        /// </summary>
        public List<PayoutData> PayoutData
        {
            get { return m_lPayoutData; }
        }
        public string LobbyButtonSprite
		{
			get { return m_lobbyButtonSpriteName; }
		}

        public string BonusGame
        {
            get { return m_bonusGame; }
        }

        public List<string> DeckRules
        {
            get
            {
                return m_lDeckRules;
            }
        }

        public List<int> BaseWagers
        {
            get
            {
                return m_lBaseWagers;
            }
        }

        /// <summary>
        /// Pages are 0-based; an index outside 0 to NumHowToPlayPages - 1 returns null instead of
        /// throwing.
        /// </summary>
        public string GetHowToPlayText(int page)
        {
            if (page >= 0 && page < m_lHowToPlayText.Count)
            {
                return m_lHowToPlayText[page];
            }

            return null;
        }

        public int NumHowToPlayPages
        {
            get
            {
                return m_lHowToPlayText.Count;
            }
        }

        public GameTypeData(GameTypeManager.RulesVariantConfig gamedata)
        {
            Init(gamedata);
        }

        public void Init(GameTypeManager.RulesVariantConfig gamedata)
        {
            m_id = gamedata.id;
            m_displayName = gamedata.Name;
            // Each List constructor copies its array and throws on a null array, so BaseWagers,
            // DeckRules, HowToPlayText and PayoutTable must all be present in the config.
            m_lBaseWagers = new List<int>(gamedata.BaseWagers);
            m_lDeckRules = new List<string>(gamedata.DeckRules);
            m_bonusGame = gamedata.Bonusgame;
            m_lHowToPlayText = new List<string>(gamedata.HowToPlayText);
            m_lobbyButtonSpriteName = gamedata.LobbyButtonSpriteName;

            m_lPayoutData = new List<PayoutData>();
            foreach (GameTypeManager.PayoutTableConfig config in gamedata.PayoutTable)
            {
                m_lPayoutData.Add(new PayoutData(config));
            }
        }
    }
}
