/*
 * Builds the payout table and keeps the bet-column highlights in sync. Start polls every half
 * second for a GameTypeManager with a game type set and its config loaded, then creates one row
 * prefab per payout entry inside the frame and stacks the rows by setting their anchors. While
 * enabled it listens to BetManager's bet changes and GameStateManager's bonus round changes, each
 * of which shows a single highlight; OnDisable unsubscribes from both.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    public class PayoutTableMediator : MonoBehaviour
    {
        [SerializeField]
        private RectTransform PayoutLineFrame;

        [SerializeField]
        private List<GameObject> BetAmountHighlights = new List<GameObject>();

        [SerializeField]
        private GameObject PayoutLinePrefab;

        private GameTypeManager gameTypeManager;
        private BetManager betManager;

        private void Start()
        {
            StartCoroutine(WaitForGameTypeManager());
        }

        private IEnumerator WaitForGameTypeManager()
        {
            while (true)
            {
                gameTypeManager = FindObjectOfType<GameTypeManager>();
                // The scene is searched again every half second until a manager exists,
                // CurrentGameType is not -1 and ConfigLoaded is true.
                if (gameTypeManager != null && gameTypeManager.CurrentGameType != -1 && gameTypeManager.ConfigLoaded)
                {
                    break;
                }

                yield return new WaitForSeconds(0.5f);
            }

            Init(gameTypeManager.GetCurrentGameTypeData());
        }

        private void OnEnable()
        {
            betManager = FindObjectOfType<BetManager>();
            if (betManager != null)
            {
                betManager.BetAmountUpdated += OnBetAmountUpdated;
            }

            // Sets the highlight once straight away so it matches the current bet index before any
            // event arrives; the argument is ignored.
            OnBetAmountUpdated(0);

            // A static event, so the unsubscribe in OnDisable is what stops calls to a disabled or
            // destroyed mediator.
            GameStateManager.BonusGameRoundChange += OnBonusRoundChange;
        }

        private void OnDisable()
        {
            if (betManager != null)
            {
                betManager.BetAmountUpdated -= OnBetAmountUpdated;
            }

            GameStateManager.BonusGameRoundChange -= OnBonusRoundChange;
        }

        /// <summary>
        /// Rows share the frame's vertical anchor range 0 to 1. Each row's height is the prefab's
        /// anchor span; if all rows would overflow, each gets 1/n, otherwise the block is centred.
        /// e.g. height 0.1 with 6 rows fills 0.6, offset 0.2, rows span 0.2–0.3 up to 0.7–0.8; 12
        /// rows need 1.2, so each gets 1/12.
        /// </summary>
        private void Init(GameTypeData data)
        {
            int nPayoutLines = data.PayoutData.Count;

            RectTransform bg = PayoutLinePrefab.transform as RectTransform;

            Vector2 min = bg.anchorMin;
            Vector2 max = bg.anchorMax;

            float bgHeight = max.y - min.y;
            float heightOffset = 0;

            float modifier = 0;

            if (bgHeight * nPayoutLines > 1)
            {
                bgHeight = 1.0f / nPayoutLines;
            }
            else
            {
                heightOffset = (1 - (bgHeight * nPayoutLines)) / 2;
            }

            // Placing from the last entry upward puts the last payout at the bottom and the first
            // entry at the top, since anchor y grows upward.
            for (int i = nPayoutLines - 1; i >= 0; i--)
            {
                RectTransform trans = CreatePayoutLine(data.PayoutData[i], i);

                // Without a frame no row is created and the stacking position doesn't advance.
                if (trans != null)
                {
                    min = trans.anchorMin;
                    max = trans.anchorMax;

                    min.y = heightOffset + modifier;
                    modifier += bgHeight;

                    max.y = heightOffset + modifier;
                    trans.anchorMin = min;
                    trans.anchorMax = max;
                }
            }
        }

        /// <summary>
        /// Shows only the highlight at index; an index outside the list hides them all.
        /// </summary>
        public void UpdateBetAmountHighlight(int index)
        {
            for (int i = 0; i < BetAmountHighlights.Count; i++)
            {
                if (index == i)
                {
                    BetAmountHighlights[i].SetActive(true);
                }
                else
                {
                    BetAmountHighlights[i].SetActive(false);
                }
            }
        }

        private RectTransform CreatePayoutLine(PayoutData data, int index)
        {
            if (PayoutLineFrame != null)
            {
                // Passing false keeps the prefab's local layout under the frame, and Init follows
                // right away so the row's waiting coroutine finds its data.
                GameObject instance = Instantiate(PayoutLinePrefab, PayoutLineFrame, false);
                instance.GetComponent<PayoutLineMediator>().Init(data);

                return instance.transform as RectTransform;
            }

            return null;
        }

        /// <summary>
        /// The amount is not used; the highlighted column comes from
        /// BetManager.StaticCurrentBetIndex.
        /// </summary>
        private void OnBetAmountUpdated(int amount)
        {
            for (int i = 0; i < BetAmountHighlights.Count; i++)
            {
                if (i == BetManager.StaticCurrentBetIndex)
                {
                    BetAmountHighlights[i].SetActive(true);
                }
                else
                {
                    BetAmountHighlights[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// During bonus rounds the highlighted column follows the round number instead of the bet
        /// index.
        /// </summary>
        private void OnBonusRoundChange(int roundNum)
        {
            for (int i = 0; i < BetAmountHighlights.Count; i++)
            {
                if (i == roundNum)
                {
                    BetAmountHighlights[i].SetActive(true);
                }
                else
                {
                    BetAmountHighlights[i].SetActive(false);
                }
            }
        }
    }
}
