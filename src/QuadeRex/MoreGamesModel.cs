/*
 * Parses the More Games JSON into a version number and a list of entries, and throws when the
 * result fails validation.
 */
using System;
using UnityEngine;

namespace QuadeRex
{
    [Serializable]
    public class MoreGamesModel
    {
        [SerializeField]
        private int version = -1;
        public MoreGamesData[] MoreGamesList;

        public int Version
        {
            get { return version; }
        }

        public MoreGamesModel(string Json)
        {
            // Resetting first means fields absent from the JSON keep these values, so a missing
            // version stays -1 and fails Validate.
            version = -1;
            MoreGamesList = null;

            JsonUtility.FromJsonOverwrite(Json, this);
            if (MoreGamesList != null && MoreGamesList.Length > 0 && !MoreGamesList[0].IsFromResource)
            {
                Debug.LogError(JsonUtility.ToJson(MoreGamesList[0]));
            }
            if (!this.Validate())
                throw new Exception(string.Format("MoreGamesModel: Bad Json : {0}", Json));
        }

        public MoreGamesModel(TextAsset Json)
            : this(Json.text)
        { }

        /// <summary>
        /// Valid only with a version of zero or more and a non-empty list in which every entry
        /// validates. All entries are checked, so each one's problems get logged.
        /// </summary>
        public bool Validate()
        {
            bool IsValid = true;
            
            if (version < 0)
            {
                Debug.LogErrorFormat("MoreGamesModel.Validate: Json Version is invalid ({0})", version);
                IsValid = false;
            }

            if(MoreGamesList!= null && MoreGamesList.Length > 0)
            {
                for (int i = 0; i < MoreGamesList.Length; i++)
                {
                    if (!MoreGamesList[i].Validate())
                        IsValid = false;
                }
            }
            else
            {
                Debug.LogError("MoreGamesModel.Validate: MoreGamesList is missing or contains no entries");
                IsValid = false;
            }

                return IsValid;
        }
    }
}
