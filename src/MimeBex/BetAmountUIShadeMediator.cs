/*
 * Locks the bet controls while a hand is in play. The CanvasGroup stops being interactable when a
 * hand is dealt and becomes interactable again when the hand is won or lost. It starts unlocked
 * each time the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MimeBex
{
    public class BetAmountUIShadeMediator : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup Shade;

        private void OnEnable()
        {
            SetShadeActive (false);

            GameStateManager.NewHandDealt += OnHandDealt;

            GameStateManager.PlayerLostHand += OnHandOver;

            GameStateManager.PlayerWonHand += OnHandOver;
        }

        private void OnDisable()
        {
            GameStateManager.NewHandDealt -= OnHandDealt;

            GameStateManager.PlayerLostHand -= OnHandOver;

            GameStateManager.PlayerWonHand -= OnHandOver;
        }

        private void OnHandDealt(List<CardData> notUsed)
        {
            SetShadeActive (true);
        }

        private void OnHandOver(PayoutData notUsed)
        {
            OnHandOver();
        }

        private void OnHandOver()
        {
            SetShadeActive (false);
        }

        /// <summary>
        /// active means locked, so the flag is inverted; with no Shade assigned this does nothing.
        /// </summary>
        private void SetShadeActive(bool active)
        {
            if (Shade != null)
            {
                Shade.interactable = !active;
            }
        }
    }
}
