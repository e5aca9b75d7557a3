/*
 * Loads a JSON rule set for AI card behaviour into serializable model classes and exposes the luck
 * levels and the boost types of the first variant. Start asks the config manager for a config
 * named after the bundled TextAsset. Whichever callback fires, LoadConfig parses either the
 * delivered string or the bundled text. Callers should wait for isReady before using the getters,
 * because the fields they return hold null until LoadConfig has run.
 */
using System;
using UnityEngine;

namespace MimeBex
{
    public class AICardConfig : MonoBehaviour
    {
        /// <summary>
        /// Bundled JSON, used both as the lookup name for the fetched config and as the fallback
        /// text.
        /// </summary>
        [SerializeField] protected TextAsset AICardConfigModelJson;

        [Serializable] public class AICardConfigModel
        {
            public AICardsTutorialHands[] TutorialCards;
            public AICardsLuckySetup[] AICardsLuckySetups;
            public AIBoost[] VariantBoosts;

            /// <summary>
            /// JsonUtility maps JSON keys to the public field names exactly, so the JSON must use
            /// these same casings, such as "stagemin" and "boostchancepercent".
            /// </summary>
            public static AICardConfigModel CreateFromJSON(string jsonString)
            {
                return JsonUtility.FromJson<AICardConfigModel>(jsonString);
            }
        }

        [Serializable] public class AICardsTutorialHands
        {
            public int handNum;
            public string[] TutorialCards;
        }

        [Serializable] public class AIBoost
        {
            public string VariantName;
            public AICardsLuckyBoostType[] AICardsLuckyBoostTypes;
        }

        [Serializable] public class AICardsLuckySetup
        {
            public int stagemin;
            public int stagemax;
            public string stagename;
            public int boostchancepercent;
        }

        [Serializable] public class AICardsLuckyBoostType
        {
            public string boostname;
            public int boostchance;
            public AIHandCardsSetup[] hands;
        }

        [Serializable] public class AIHandCardsSetup
        {
            public string[] cards;
            public int chance;
        }


        protected AICardConfigModel _aiConfig;
        protected AIBoost[] _aiVariantBoosts;
        protected AICardsLuckySetup[] _aiLuckySetup;
        /// <summary>
        /// A separate array copied from the first variant's boost list, so replacing entries here
        /// leaves the parsed model's array unchanged; the boost objects themselves are shared
        /// between the two.
        /// </summary>
        protected AICardsLuckyBoostType[] _aiBoosts;
        public bool isReady;
        private GameTypeManager gtm;

        public AICardsLuckySetup[] GetPossibleLuckLevels()
        {
            return _aiLuckySetup;
        }

        public AICardsLuckyBoostType[] GetPossibleBoostForApplying()
        {
            return _aiBoosts;
        }

        #region init

        public void Start()
        {
            QuadeRex.GenericSingleton<QuadeRex.ConfigManager>.Instance.GetConfig(AICardConfigModelJson.name, QuadeRex.ConfigManager.EXTENSION.TXT, (string config) =>
            {
                // A null string from the config manager is treated like a failed fetch, so the
                // bundled text is used instead.
                if(config == null)
                {
                    config = AICardConfigModelJson.text;
                }
                LoadConfig(config);
            }, () =>
            {
                LoadConfig(AICardConfigModelJson.text);
            });
        }

        private void LoadConfig(string text)
        {
            _aiConfig = AICardConfigModel.CreateFromJSON(text);
            _aiLuckySetup = _aiConfig.AICardsLuckySetups;
            _aiVariantBoosts = _aiConfig.VariantBoosts;

            // Indexes the first variant directly: with an empty or missing VariantBoosts array
            // this throws, and isReady stays false.
            Debug.Log("Rules set up for " + _aiConfig.VariantBoosts[0].VariantName);

            // Only the first variant's boost types are copied; the other entries stay reachable
            // through _aiVariantBoosts but are not read here.
            _aiBoosts = new AICardsLuckyBoostType[_aiConfig.VariantBoosts[0].AICardsLuckyBoostTypes.Length];
            Array.Copy(_aiConfig.VariantBoosts[0].AICardsLuckyBoostTypes, _aiBoosts, _aiConfig.VariantBoosts[0].AICardsLuckyBoostTypes.Length);
            // Set last, so isReady becomes true only after every field above has been assigned.
            isReady = true;
        }

        #endregion

    }

}
