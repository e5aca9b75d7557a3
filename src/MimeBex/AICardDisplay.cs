/*
 * Shows the player's streak and luck, plus debug chance and boost text, by listening to three
 * static AICardHelper events while enabled. Each handler receives a string array whose first entry
 * is either the literal "init" or the text to display. "init" fills in a default only when the
 * field is still empty. Awake hides the panel root, and nothing in this class activates it again.
 */
using TMPro;
using UnityEngine;

namespace MimeBex
{
    public class AICardDisplay : MonoBehaviour
    {
        [SerializeField] protected AIInfoDisplayContainer infoDisplayContainers;
        [System.Serializable] public class AIInfoDisplayContainer
        {
            public GameObject thisGameobject;
            public TextMeshProUGUI TextStreak;
            public TextMeshProUGUI TextLuck;
            public TextMeshProUGUI TextDebugChance;
            public TextMeshProUGUI TextDebugBoost;
        }

        #region init

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the static events from calling
        /// into a disabled or destroyed display.
        /// </summary>
        private void OnEnable()
        {
            AICardHelper.OnPlayerStreakChange += UpdateStreak;
            AICardHelper.OnPlayerLuckChange += UpdateLuckDisplay;
            AICardHelper.OnPlayerBoostApplied += UpdateLuckDisplayApplied;
        }

        private void OnDisable()
        {
            AICardHelper.OnPlayerStreakChange -= UpdateStreak;
            AICardHelper.OnPlayerLuckChange -= UpdateLuckDisplay;
            AICardHelper.OnPlayerBoostApplied -= UpdateLuckDisplayApplied;
        }

        private void Awake()
        {
            infoDisplayContainers.TextStreak.text = string.Empty;
            infoDisplayContainers.TextLuck.text = string.Empty;
            infoDisplayContainers.thisGameobject.SetActive(false);
        }

        #endregion

        private void UpdateStreak(params string[] val)
        {
            // "init" seeds "0" only while the text is empty, so an init that arrives after a real
            // value does not reset it.
            if (val[0] == "init")
            {
                if (infoDisplayContainers.TextStreak.text == string.Empty)
                {
                    infoDisplayContainers.TextStreak.text = "0";
                }
            }
            else
            {
                infoDisplayContainers.TextStreak.text = val[0];
            }
        }

        private void UpdateLuckDisplay(params string[] p)
        {
            // Same "init" rule as the streak: "EVEN" is shown only if no luck text has been set
            // yet.
            if (p[0] == "init")
            {
                if (infoDisplayContainers.TextLuck.text == string.Empty)
                {
                    infoDisplayContainers.TextLuck.text = "EVEN";
                }
            }
            else
            {
                // Non-init updates must carry at least two entries: p[0] is the luck label and
                // p[1] the debug chance. A one-entry call throws IndexOutOfRangeException.
                infoDisplayContainers.TextLuck.text = p[0];
                infoDisplayContainers.TextDebugChance.text = p[1];
            }
        }

        private void UpdateLuckDisplayApplied(params string[] p)
        {
            // p[0] is already a string, so ToString returns the same text.
            infoDisplayContainers.TextDebugBoost.text = p[0].ToString();
        }

    }

}
