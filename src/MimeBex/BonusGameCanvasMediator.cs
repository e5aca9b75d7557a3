/*
 * Switches two serialized lists of scene objects between normal play and the bonus game.
 * StartBonusGame activates one list and deactivates the other, and EndBonusGame does the reverse.
 * Enabling the component puts the objects into their normal-play state right away.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeBex
{
    public class BonusGameCanvasMediator: MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> ObjectsToEnableForBonusGame = new List<GameObject>();
        [SerializeField]
        private List<GameObject> ObjectsToDisableForBonusGame = new List<GameObject>();
        
        private void OnEnable()
        {
            GameStateManager.StartBonusGame += OnStartBonusGame;
            GameStateManager.EndBonusGame += OnEndBonusGame;
            // Calling the end handler here means the bonus-only objects start hidden, whatever
            // their state in the scene.
            OnEndBonusGame();
        }

        private void OnDisable()
        {
            GameStateManager.StartBonusGame -= OnStartBonusGame;
            GameStateManager.EndBonusGame -= OnEndBonusGame;
        }

        private void OnStartBonusGame()
        {
            foreach (var obj in ObjectsToEnableForBonusGame)
            {
                obj.SetActive(true);
            }
            foreach (var obj in ObjectsToDisableForBonusGame)
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// The loops run in the reverse order of OnStartBonusGame; an object placed in both lists
        /// ends up inactive after either handler, because the second loop always runs last.
        /// </summary>
        private void OnEndBonusGame()
        {
            foreach (var obj in ObjectsToDisableForBonusGame)
            {
                obj.SetActive(true);
            }
            foreach (var obj in ObjectsToEnableForBonusGame)
            {
                obj.SetActive(false);
            }
        }
    }
}
