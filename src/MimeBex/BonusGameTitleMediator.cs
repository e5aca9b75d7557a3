/*
 * Shows the current bonus game's display name and turns on the matching title sprite. The lookup
 * runs on every enable and also on disable, and after it runs on disable every title sprite is
 * turned off. It returns without changes when no GameTypeManager or no current bonus data is
 * found.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MimeBex
{
    public class BonusGameTitleMediator: MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI TitleTextField;
        [SerializeField]
        private GameObject[] TitleSprites;

        private GameTypeManager m_gameTypeManager;
        
        private void Start()
        {
        }

        private IEnumerator Init()
        {
            while (m_gameTypeManager == null || !m_gameTypeManager.ConfigLoaded)
            {
                m_gameTypeManager = FindObjectOfType<GameTypeManager>();
                yield return null;
            }
            OnBonusGameStart();
        }

        private void OnEnable()
        {
            OnBonusGameStart();
        }

        /// <summary>
        /// The refresh runs before the loop, so any sprite it switches on is turned off again
        /// straight away.
        /// </summary>
        private void OnDisable()
        {
            OnBonusGameStart();
            foreach (var sprite in TitleSprites)
            {
                sprite.SetActive(false);
            }
        }

        /// <summary>
        /// Searches the scene for the GameTypeManager on each call instead of keeping the cached
        /// field.
        /// </summary>
        private void OnBonusGameStart()
        {
            m_gameTypeManager = FindObjectOfType<GameTypeManager>();
            if (m_gameTypeManager != null)
            {
                BonusGameData gameData = m_gameTypeManager.GetCurrentBonusGameData();
                if (gameData != null)
                {
                    TitleTextField.SetText(gameData.DisplayName);

                    // The last two calls decide the final state: sprite 1 is on only for the
                    // High/Low game and sprite 0 for every other ID. TitleSprites needs at least
                    // two entries.
                    TitleSprites[0].SetActive(gameData.ID == HighCardBonusGameManager.ID);
                    TitleSprites[1].SetActive(gameData.ID != HighCardBonusGameManager.ID);
                    TitleSprites[1].SetActive(gameData.ID == HiLoBonusGameManager.ID);
                    TitleSprites[0].SetActive(gameData.ID != HiLoBonusGameManager.ID);
                }
            }
        }
    }
}
