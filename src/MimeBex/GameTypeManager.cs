/*
 * Parses game variants from a JSON TextAsset in Start, turns each variant entry into a
 * GameTypeData, and keeps the VIP points list. It also tracks which variant id is current. Other
 * components poll ConfigLoaded before use and look up the current variant and its bonus game here.
 * The current id is -1 until SetCurrentGameType is called.
 */
using System.Collections.Generic;
using QuadeRex;
using UnityEngine;

namespace MimeBex
{
	public class GameTypeManager : MonoBehaviour
	{
        /// <summary>
        /// Shapes that JsonUtility fills; field names must match the JSON keys exactly.
        /// </summary>
        [System.Serializable]
        public class RulesConfig
        {
            public string Version;
            public RulesVariantConfig[] RulesVariants;
            public int[] VipPoints;
        }

        [System.Serializable]
        public class RulesVariantConfig
        {
            public int id;
            public string Name;
            public string LobbyButtonSpriteName;
            public PayoutTableConfig[] PayoutTable;
            public int[] BaseWagers;
            public string[] DeckRules;
            public string Bonusgame;
            public string[] HowToPlayText;
        }

        [System.Serializable]
        public class PayoutTableConfig
        {
            public string Name;
            public string Tag;
            public int[] Values;
        }

        private List<GameTypeData> m_lGameTypeData = new List<GameTypeData>();
        private List<int> m_lVipPoints = new List<int>();

        private long m_startingBalance;

        protected RulesConfig _rules;

        [SerializeField]
        protected string GameTypeConfigName = "rules-variants-payout";

        [SerializeField]
        protected TextAsset GameTypeConfig;

        public long StartingBalance { get { return m_startingBalance; } }
        public long CurrentGameType { get { return currentGameType; } }
        public List<int> VipPoints { get { return m_lVipPoints; } }
        /// <summary>
        /// Dereferences GetCurrentGameTypeData directly, so it throws when the current id matches
        /// no variant.
        /// </summary>
        public string VariantName { get { return GetCurrentGameTypeData().DisplayName; } }

        private long currentGameType = -1;
        public static class GAMETYPES
        {
            public const long AceEightInBonusThreeCardHiLo = 3;
        }

        public BonusGameData GetCurrentBonusGameData()
        {
            // Looks up bonus game data using the current variant's BonusGame value.
            return BonusGameManager.GetBonusGameData(GetCurrentGameTypeData().BonusGame);
        }

        public void SetCurrentGameType(long id)
        {
            currentGameType = id;
        }

        public bool ConfigLoaded
        {
            get
            {
                // True once at least one variant has been parsed; a config with an empty variant
                // list never counts as loaded.
                if( m_lGameTypeData != null && m_lGameTypeData.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public List<GameTypeData> AvailableGameTypes
        {
            get
            {
                if(m_lGameTypeData == null)
                {
                    m_lGameTypeData = new List<GameTypeData>();
                }
                return m_lGameTypeData;
            }
        }
        
        private void Start()
        {
            _rules = JsonUtility.FromJson<RulesConfig>(GameTypeConfig.text);
            InitGameTypes();
        }

        private void InitGameTypes()
        {
            // Copies the parsed VIP points into a new list and rebuilds the variant list from
            // scratch.
            m_lVipPoints = new List<int>(_rules.VipPoints);
            m_lGameTypeData = new List<GameTypeData>();

            foreach (RulesVariantConfig rulesConfig in _rules.RulesVariants)
            {
                m_lGameTypeData.Add(new GameTypeData(rulesConfig));
            }
        }

        public GameTypeData GetCurrentGameTypeData()
        {
            return GetGameTypeData(CurrentGameType);
        }

        public GameTypeData GetGameTypeData(long gameID)
        {
            // Linear search in which the first matching ID wins if ids repeat; it returns null
            // when nothing matches, including for the initial -1.
            foreach(GameTypeData gtd in m_lGameTypeData)
            {
                if(gtd.ID == gameID)
                {
                    return gtd;
                }
            }
            return null;
        }
	}
}
