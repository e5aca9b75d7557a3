/*
 * Holds one More Games entry as read from JSON by JsonUtility, which fills the private serialized
 * fields by name. It also checks that the fields needed to show and open the game are present.
 */
using System;
using UnityEngine;

namespace QuadeRex
{
    [Serializable]
    public class MoreGamesData
    {
        [SerializeField] private bool iconFromResourceFolder;
        [SerializeField] private string iconUrl;
        [SerializeField] private string gameName;
        [SerializeField] private string gameDescription;
        [SerializeField] private string gameUrl;

        public bool IsFromResource {
            get { return iconFromResourceFolder; }
            set { iconFromResourceFolder = value; }
        }

        public string ImageURL
        {
            get { return iconUrl; }
        }
        public string GameName
        {
            get { return gameName; }
        }

        public string GameDescription
        {
            get { return gameDescription; }
        }

        public string GameURL
        {
            get { return gameUrl; }
        }

        /// <summary>
        /// Checks every field instead of stopping at the first gap, so all problems are logged. The
        /// icon URL, name and game URL are required, while a missing description only logs a
        /// warning and still passes.
        /// </summary>
        public bool Validate()
        {
            bool IsValid = true;

            if (string.IsNullOrEmpty(iconUrl))
            {
                Debug.LogError("MoreGamesData.Validate: missing icon URL");
                IsValid = false;
            }

            if (string.IsNullOrEmpty(gameName))
            {
                Debug.LogError("MoreGamesData.Validate: missing game name");
                IsValid = false;
            }

            if (string.IsNullOrEmpty(gameDescription))
            {
                Debug.LogWarningFormat("MoreGamesData.Validate: missing game description for game '{0}'", gameName);
            }

            if (string.IsNullOrEmpty(gameUrl))
            {
                Debug.LogError("MoreGamesData.Validate: missing missing game url");
                IsValid = false;
            }

            return IsValid;
        }
    }
}
