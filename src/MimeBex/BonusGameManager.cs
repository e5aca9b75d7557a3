/*
 * Loads bonus game definitions from a JSON text asset at Start and keeps them in a list that a
 * static method searches by id. Awake registers the first instance as the static one. Start parses
 * the asset with JsonUtility into the nested serializable classes and wraps each entry in a
 * BonusGameData. Lookups made before Start has run, or with no instance, return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Storage;

namespace MimeBex
{
    public class BonusGameManager : MonoBehaviour
    {
        [SerializeField]
        private string BonusGameConfigName = "bonus-game-config";
        [SerializeField]
        private TextAsset BonusGameConfigAsset;

        private static BonusGameManager _instance;

        private List<BonusGameData> m_BonusGames = new List<BonusGameData>();

        /// <summary>
        /// Linear search over the registered instance's list, comparing ID strings; returns the
        /// first match, or null when there is no instance or no match.
        /// </summary>
        public static BonusGameData GetBonusGameData(string id)
        {
            if (_instance != null)
            {
                foreach (BonusGameData data in _instance.m_BonusGames)
                {
                    if (data.ID == id)
                    {
                        return data;
                    }
                }
            }

            return null;
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                // A later instance only logs here; it still runs Start and builds its own list,
                // which the static lookup never reads.
                Debug.LogError("ERROR: Second instance of BonusGameManager created!");
            }
        }

        private void Start()
        {
            InitBonusGames(BonusGameConfigAsset.text);
        }

        private void InitBonusGames(string config)
        {
            // JsonUtility fills public fields by name, so the JSON keys must match these classes'
            // field names exactly, e.g. "BonusGames", "WinMultipliers", "dealNum".
            BonusGameConfig configData = JsonUtility.FromJson<BonusGameConfig>(config);
            m_BonusGames = new List<BonusGameData>();
            foreach (BonusGameTypeConfig typeConfig in configData.BonusGames)
            {
                m_BonusGames.Add(new BonusGameData(typeConfig));
            }
        }

        /// <summary>
        /// These three classes mirror the JSON layout: a top-level BonusGames array whose entries
        /// each carry multipliers and an array of high-card deal rules.
        /// </summary>
        [Serializable]
        public class BonusGameConfig
        {
            public BonusGameTypeConfig[] BonusGames;
        }

        [Serializable]
        public class BonusGameTypeConfig
        {
            public string id;
            public string DisplayName;
            public string Description;
            public int[] WinMultipliers;
            public BonusGameDealRulesHighCard[] DealRulesHighCard;
        }

        [Serializable]
        public class BonusGameDealRulesHighCard
        {
            public int dealNum;
            public string[] dealerInvalidCards;
            public int mustHighCards;
        }
    }
}
