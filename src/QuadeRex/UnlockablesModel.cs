/*
 * Holds the unlockables config parsed with JsonUtility: a version and an array of entries, each
 * with a type name, a requirement kind in req, and win counts for unlocking and for the upsell.
 */
using UnityEngine;

namespace QuadeRex
{
    [System.Serializable]
    public class UnlockablesModel
    {
        public int version;
        public UnlockablesDataModel[] unlockables;

        public UnlockablesModel(string json)
        {
            // Defaults come first because FromJsonOverwrite leaves fields that the JSON lacks
            // unchanged; a config with no version stays at -1.
            version = -1;
            unlockables = null;
            JsonUtility.FromJsonOverwrite(json, this);
        }

        public UnlockablesModel(TextAsset Json) : this(Json.text)
        {
        }

        [System.Serializable]
        public class UnlockablesDataModel
        {
            public string action;
            public string type;
            public string req;
            public int reqcount;
            public int upsellcount;
        }
    }
}
