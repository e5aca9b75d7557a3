/*
 * Chooses the game variant id at start and passes it to the scene's GameTypeManager. The inspector
 * value is used unless overrideEditor is set; in that case the id comes from stored preferences
 * when they are ready, and otherwise from PlayerManager.
 */
using UnityEngine;
using QuadeRex;

namespace MimeBex
{
    public class GameIdSetter : MonoBehaviour
    {
        [SerializeField]
        long gameID;

        [SerializeField]
        bool overrideEditor = false;

        private void Start()
        {
            GameTypeManager gtm = FindObjectOfType<GameTypeManager>();

            if (!overrideEditor)
            {
                gtm.SetCurrentGameType(gameID);
                return;
            }

            if (PlayerPrefsManager.Ready)
            {
                gameID = PlayerPrefsManager.GetInt("VideoPoker.CurrVariant", 0);
            }
            else
            {
                gameID = PlayerManager.Gameplay_CurrVariant;
            }
            gtm.SetCurrentGameType(gameID);
        }
    }
}
