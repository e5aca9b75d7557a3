/*
 * Shows the current bet in the TextMeshPro text on the same object and turns it red when the bet
 * exceeds the player's balance. It reads from the BetManager found on enable and refreshes on
 * every bet change and after each won hand. Its button methods forward to BetManager's static
 * actions.
 */
using UnityEngine;
using TMPro;
using QuadeRex;

namespace MimeBex
{
    public class BetAmountDisplay : MonoBehaviour
    {
        private BetManager betManager;

        private TextMeshProUGUI textField;

        private void OnEnable()
        {
            textField = gameObject.GetComponent<TextMeshProUGUI>();
            betManager = FindObjectOfType<BetManager>();

            // With no BetManager in the scene nothing is subscribed, and the text is left as it
            // is.
            if (betManager != null)
            {
                OnBetUpdate(betManager.CurrentBet);
                UpdateTextColor(0);

                betManager.BetAmountUpdated += OnBetUpdate;
                GameStateManager.PlayerWonHand += UpdateTextColor;
            }
        }

        private void OnDisable()
        {
            if (betManager != null)
            {
                betManager.BetAmountUpdated -= OnBetUpdate;
                GameStateManager.PlayerWonHand -= UpdateTextColor;
            }
        }

        private void OnBetUpdate(int bet)
        {
            if (textField != null)
            {
                // N0 adds group separators and no decimals, so 25000 shows as 25,000 in an English
                // culture.
                textField.SetText(string.Format("{0:N0}", bet));
                UpdateTextColor(0);
            }
        }

        private void UpdateTextColor(PayoutData hand)
        {
            UpdateTextColor(0);
        }

        /// <summary>
        /// The amount argument is ignored. The colour depends only on the current bet against the
        /// balance: white when the player can afford it, red otherwise.
        /// </summary>
        private void UpdateTextColor(int amount)
        {
            if (textField != null)
            {
                if (betManager.CurrentBet <= PlayerManager.Instance.PlayerBalance)
                {
                    textField.color = Color.white;
                }
                else
                {
                    textField.color = Color.red;
                }
            }
        }

        /// <summary>
        /// This is null when no BetManager is enabled, so the press is ignored.
        /// </summary>
        public void IncrementBet()
        {
            if(BetManager.IncrementBet != null)
            {
                BetManager.IncrementBet();
            }
        }

        public void DecrementBet()
        {
            if(BetManager.DecrementBet != null)
            {
                BetManager.DecrementBet();
            }
        }

        public void MaxBet()
        {
            if(BetManager.MaxBet != null)
            {
                BetManager.MaxBet();
            }
        }
    }
}
