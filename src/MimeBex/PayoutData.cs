/*
 * Holds one payout table row: a display name, a hand tag and one payout value per wager column,
 * copied from a GameTypeManager.PayoutTableConfig. GetAnalyticsMetric maps the hand tag to a fixed
 * integer code and returns -1 for tags it doesn't know. PayoutTableMediator passes each row to a
 * PayoutLineMediator for display.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MimeBex
{
    public class PayoutData
    {
        private string m_displayName;
        private string m_handId;
        private List<int> m_lPayoutValues = new List<int>();
        
        public string DisplayName
        {
            get { return m_displayName; }
        }
		public string HandID
        {
            get { return m_handId; }
        }
		public List<int> PayoutValues
        {
            get { return m_lPayoutValues; }
        }

        public PayoutData(GameTypeManager.PayoutTableConfig payoutData)
        {
            Init(payoutData);
        }

        public void Init(GameTypeManager.PayoutTableConfig payoutData)
        {
            // A null config leaves the name and tag null and the values list empty instead of
            // throwing.
            if(payoutData == null)
            {
                return;
            }

            m_displayName = payoutData.Name;
            m_handId = payoutData.Tag;
            // The List constructor copies the array, so the row doesn't share it with the config.
            m_lPayoutValues = new List<int>(payoutData.Values);
        }

        public int GetAnalyticsMetric()
        {
            // Tags are matched as exact, case-sensitive strings.
            switch (m_handId)
            {
                case "FIVEWILDS":
                    return 22;

                case "ROYALFLUSH":
                    return 15;

                case "WILDROYALFLUSH":
                    return 20;

                case "STRAIGHTFLUSH":
                    return 14;

                case "FOUR_DEUCES":
                    return 21;

                case "FOUR_DEUSCES":
                    return 26;

                case "FIVEOFKIND":
                    return 19;

                case "FOUROFKIND":
                    // FOUROFKIND is split by display name: "4 Other" gives 23, any other name
                    // gives 13.
                    if(this.DisplayName == "4 Other")
                    {
                        return 23;
                    }
                    return 13;

                case "FULLHOUSE":
                    return 12;

                case "FLUSH":
                    return 11;

                case "STRAIGHT":
                    return 10;

                case "THREEOFKIND":
                    return 9;

                case "TWOPAIR":
                    return 8;

                case "JACKSORBETTER":
                    return 7;

                case "FOUR_ACES":
                    return 18;

                case "FOUR_2_4":
                    return 17;

                case "FOUR_5_KING":
                    return 16;

                case "FOUR_ACESOREIGHTS":
                    return 25;

                case "FOUR_SEVENS":
                    return 24;
            }

            return -1;
        }
    }
}
