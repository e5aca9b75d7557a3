/*
 * Classifies a poker hand against a game type's payout table. The constructor keeps the payout
 * list, SetHand wraps the cards in a Hand, and EvaluateHand walks the list in order, storing in
 * BestHand the first entry whose HandID test passes, or null if none does. HandContains maps each
 * ID string to a test built from Hand's rank counts and its flush and straight checks, with a flag
 * that says whether wild cards count. Because the first match wins, the order of the payout list
 * decides which of several matching hands is paid.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace MimeBex
{
    public class HandEvaluator
    {
        /// <summary>
        /// Result of the last EvaluateHand: null before any evaluation and after one that matched
        /// nothing.
        /// </summary>
        PayoutData m_bestHand;
        public PayoutData BestHand
        {
            get { return m_bestHand; }
        }

        /// <summary>
        /// Payout entries taken from the game type, searched in list order.
        /// </summary>
        List<PayoutData> HandPayoutData;
        Hand m_handWrapper;

        public HandEvaluator(GameTypeData gametype)
        {
            HandPayoutData = gametype.PayoutData;
        }

        public void SetHand(List<CardData> hand)
        {
            m_handWrapper = new Hand(hand);
        }

        /// <summary>
        /// SetHand must run first, since the tests read the stored wrapper. The list is expected to
        /// run from best to worst hand: a full house also has three of a rank, so if THREEOFKIND
        /// came before FULLHOUSE it would be paid instead.
        /// </summary>
        public void EvaluateHand()
        {
            foreach (var possibleHand in HandPayoutData)
            {
                if (HandContains(m_handWrapper, possibleHand.HandID))
                {
                    m_bestHand = possibleHand;

                    return;
                }
            }

            m_bestHand = null;
        }

        /// <summary>
        /// An ID missing from the cases falls to default and never matches. The boolean passed to
        /// Hand methods selects whether wild cards count toward the test.
        /// </summary>
        private bool HandContains(Hand hand, string handID)
        {
            switch (handID)
            {
                default:
                    return false;

                case "FIVEWILDS":
                    return hand.WildCount == 5;

                case "ROYALFLUSH":
                    return RoyalFlush(hand, false);

                case "WILDROYALFLUSH":
                    return RoyalFlush(hand, true);

                case "STRAIGHTFLUSH":
                    return StraightFlush(hand, true);

                case "FOUR_DEUCES":
                    return hand.RankCount(CardData.RANKS.TWO, false) == 4;

                // Same test as FOUR_DEUCES but with wild cards counted.
                case "FOUR_DEUSCES":
                    return hand.RankCount(CardData.RANKS.TWO, true) == 4;

                case "FIVEOFKIND":
                    return BestRankCount(hand, CardData.RANKS.ACE, CardData.RANKS.KING, true) == 5;

                case "FOUROFKIND":
                    return BestRankCount(hand, CardData.RANKS.ACE, CardData.RANKS.KING, true) == 4;

                case "FULLHOUSE":
                    return FullHouse(hand, true);

                case "FLUSH":
                    return hand.HasFlush(true);

                case "STRAIGHT":
                    return hand.HasStraight(true);

                case "THREEOFKIND":
                    return BestRankCount(hand, CardData.RANKS.ACE, CardData.RANKS.KING, true) == 3;

                case "TWOPAIR":
                    return hand.TwoPair(true);

                // The JACK to KING range leaves out ACE, the lowest rank value, so aces are
                // checked on their own: a pair of aces passes and a pair of tens does not.
                case "JACKSORBETTER":
                    return (BestRankCount(hand, CardData.RANKS.JACK, CardData.RANKS.KING, true) == 2) || (hand.RankCount(CardData.RANKS.ACE, true) == 2);

                case "FOUR_ACES":
                    return hand.RankCount(CardData.RANKS.ACE, false) == 4;

                case "FOUR_2_4":
                    return BestRankCount(hand, CardData.RANKS.TWO, CardData.RANKS.FOUR, false) == 4;

                case "FOUR_5_KING":
                    return BestRankCount(hand, CardData.RANKS.FIVE, CardData.RANKS.KING, false) == 4;

                case "FOUR_ACESOREIGHTS":
                    return (hand.RankCount(CardData.RANKS.ACE, false) == 4) || (hand.RankCount(CardData.RANKS.EIGHT, false) == 4);

                case "FOUR_SEVENS":
                    return hand.RankCount(CardData.RANKS.SEVEN, false) == 4;
            }
        }

        /// <summary>
        /// Returns the largest count over the inclusive rank range, or 0 if none of those ranks is
        /// held. For example, FOUR_2_4 with four threes gives 4.
        /// </summary>
        private int BestRankCount(Hand hand, CardData.RANKS min, CardData.RANKS max, bool use_wilds)
        {
            int best = 0;
            for (int i = (int)min; i <= (int)max; ++i)
            {
                if (hand.RankCount((CardData.RANKS)i, use_wilds) > best)
                {
                    best = hand.RankCount((CardData.RANKS)i, use_wilds);
                }
            }
            return best;
        }

        /// <summary>
        /// Once the straight flush passes, this finds the lowest natural rank other than ace. Wild
        /// cards and aces are skipped, because ACE is the lowest rank value and would fail the TEN
        /// test. 10-J-Q-K-A leaves TEN and passes, while 9-10-J-Q-K leaves NINE and fails.
        /// </summary>
        private bool RoyalFlush(Hand hand, bool use_wilds)
        {
            if (StraightFlush(hand, use_wilds))
            {
                CardData.RANKS lowest = CardData.RANKS.JOKER;
                foreach (CardData card in hand.cards)
                {
                    if (!card.Wild && (card.Rank != CardData.RANKS.ACE) && (card.Rank < lowest))
                    {
                        lowest = card.Rank;
                    }
                }

                return lowest >= CardData.RANKS.TEN;
            }

            return false;
        }

        private bool StraightFlush(Hand hand, bool use_wilds)
        {
            if (hand.HasStraight(use_wilds) && hand.HasFlush(use_wilds))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The three is the first rank with exactly three cards. The pair must be exactly two
        /// natural cards of another rank, and when wilds count, wild ranks are skipped. For K K K 5
        /// 5, the three is KING and FIVE has 2, so it returns true.
        /// </summary>
        private bool FullHouse(Hand hand, bool use_wilds)
        {
            CardData.RANKS three_rank = CardData.RANKS.JOKER;
            bool has_three = false;
            for (int i = (int)CardData.RANKS.ACE; i <= (int)CardData.RANKS.KING; ++i)
            {
                if (hand.RankCount((CardData.RANKS)i, use_wilds) == 3)
                {
                    has_three = true;
                    three_rank = (CardData.RANKS)i;
                    break;
                }
            }

            if (has_three)
            {
                for (int i = (int)CardData.RANKS.ACE; i <= (int)CardData.RANKS.KING; ++i)
                {
                    if ((CardData.RANKS)i == three_rank)
                    {
                        continue;
                    }

                    if (use_wilds && hand.WildRanks.Contains((CardData.RANKS)i))
                    {
                        continue;
                    }

                    if (hand.RankCount((CardData.RANKS)i, false) == 2)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
