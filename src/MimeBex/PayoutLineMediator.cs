/*
 * Displays one payout row: the combo name and a payout value for each bet column.
 * PayoutTableMediator calls the public Init(PayoutData) right after instantiating the row.
 * OnEnable starts a coroutine that waits frame by frame until a bet is set and the row's data has
 * arrived, then writes the texts once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    public class PayoutLineMediator : MonoBehaviour
    {
        [SerializeField]
        private List<TextMeshProUGUI> PayoutValueFields = new List<TextMeshProUGUI>();

        [SerializeField]
        private TextMeshProUGUI ComboName;

        private List<int> m_lPayoutValues;
        private string m_sComboName;

		public void Init(PayoutData data)
        {
            m_sComboName = data.DisplayName;
            // Stores the PayoutData's list itself, not a copy.
            m_lPayoutValues = data.PayoutValues;
        }

        private void OnEnable()
        {
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            // Waiting on m_sComboName covers OnEnable running before Init(data) has supplied the
            // row; a row whose display name is null keeps waiting.
            while (BetManager.StaticCurrentBet == 0 || m_sComboName == null)
            {
                yield return null;
            }

            SetText();
        }

        private void SetText()
        {
            if (ComboName != null)
            {
                ComboName.SetText(m_sComboName);
            }

            // Writes up to the shorter of the value list and the field list; the text for each
            // column comes from BetManager.GetStringTotalBet.
            for (int i = 0; i < m_lPayoutValues.Count && i < PayoutValueFields.Count; i++)
            {
                PayoutValueFields[i].SetText(BetManager.GetStringTotalBet(m_lPayoutValues, i));
            }
        }
    }
}
