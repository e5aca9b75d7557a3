/*
 * Fills a text label with the current bonus game's description, first after a coroutine finds the
 * game type manager with its configuration loaded, then again on every bonus game start event.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MimeBex
{
    // Displays the description of the current bonus game once the game configuration has loaded
    public class BonusGameDescriptionMediator : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI TitleTextField = default;

        private GameTypeManager m_gameTypeManager;

        // To set everything needed for this behaviour
        void Start()
        {
            StartCoroutine(Init());
        }

        IEnumerator Init()
        {
            // Retries the lookup once per frame, so the loop ends only when a manager exists and
            // reports its configuration loaded.
            while (m_gameTypeManager == null || !m_gameTypeManager.ConfigLoaded)
            {
                m_gameTypeManager = FindObjectOfType<GameTypeManager>();
                yield return null;
            }
            OnBonusGameStart();
        }

        // To set events
        void OnEnable()
        {
            GameStateManager.StartBonusGame += OnBonusGameStart;
        }
        // To cancel them
        void OnDisable()
        {
            GameStateManager.StartBonusGame -= OnBonusGameStart;
        }

        void OnBonusGameStart()
        {
            BonusGameData currentData = m_gameTypeManager.GetCurrentBonusGameData();
            // With no current bonus data, the label keeps its previous text.
            if (currentData != null)
                TitleTextField.SetText(currentData.Description);
        }
    }
}
