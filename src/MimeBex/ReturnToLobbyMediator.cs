/*
 * Sets the quit confirmation text each time the dialog is enabled: the forfeit warning when the
 * game state is WAITING_TO_DRAW or BONUS_GAME, and the plain prompt otherwise. Both strings are
 * serialized fields, so the inspector can replace them.
 */
using UnityEngine;
using TMPro;

namespace MimeBex
{
    public class ReturnToLobbyMediator : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI Text;

        [SerializeField]
        private string LoseBetText = "Quit to Lobby?\nAll bets will be forfeit.";
        [SerializeField]
        private string NoLossText = "Quit to Lobby?";

        private void OnEnable()
        {
            if (GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.WAITING_TO_DRAW
                || GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.BONUS_GAME)
            {
                Text.SetText(LoseBetText);
            }
            else
            {
                Text.SetText(NoLossText);
            }
        }
    }
}
