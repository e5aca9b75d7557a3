/*
 * Evaluates a poker hand for flushes, straights, two pair and wild cards. The constructor builds
 * two rank-count tables over ACE to JOKER: one counts each card at its own rank, and in the other
 * each wild card adds one to every rank. Flush and straight results are computed on the first
 * request for each wild mode and cached; the wild count and the list of wild ranks are also
 * computed lazily. The cached values assume the card list does not change after construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MimeBex
{
    public class Hand
    {
        private List<CardData> _cards;

        /// <summary>
        /// Three-state caches: -1 not yet evaluated, 0 false, 1 true, with separate fields for the
        /// with-wilds and without-wilds modes.
        /// </summary>
        private int _hasFlushNoWild = -1;
        private int _hasFlushWild = -1;

        private int _hasStraightNoWild = -1;
        private int _hasStraightWild = -1;

        private int _wildCount = -1;

        /// <summary>
        /// In the wild table each wild card adds to every rank; the no-wild table counts every
        /// card, wild or not, at its own rank only.
        /// </summary>
        private Dictionary<CardData.RANKS, int> _rankCountWild;
        private Dictionary<CardData.RANKS, int> _rankCountNoWild;

        private List<CardData.RANKS> _wildRanks;

        public List<CardData> cards
        {
            get
            {
                return _cards;
            }
        }

        /// <summary>
        /// Both tables hold an entry for every rank from ACE to JOKER, so any RANKS value is a
        /// valid key.
        /// </summary>
        public int RankCount(CardData.RANKS rank, bool use_wilds)
        {
            if(use_wilds)
            {
                return _rankCountWild[rank];
            }
            else
            {
                return _rankCountNoWild[rank];
            }
        }

        public List<CardData.RANKS> WildRanks
        {
            get
            {
                // Built once on first read: the distinct ranks of wild cards in hand order, e.g. a
                // joker then a wild two give [JOKER, TWO].
                if(_wildRanks == null)
                {
                    _wildRanks = new List<CardData.RANKS>();

                    foreach(CardData card in _cards)
                    {
                        if(card.Wild && !_wildRanks.Contains(card.Rank))
                        {
                            _wildRanks.Add(card.Rank);
                        }
                    }
                }

                return _wildRanks;
            }
        }

        public Hand(List<CardData> hand)
        {
            _cards = hand;

            _rankCountNoWild = new Dictionary<CardData.RANKS, int>();
            _rankCountWild = new Dictionary<CardData.RANKS, int>();

            // Every one of the 14 ranks is seeded with zero so the increments below never hit a
            // missing key.
            for (int i = (int)CardData.RANKS.ACE; i < (int)CardData.RANKS.JOKER + 1; i++)
            {
                _rankCountNoWild.Add((CardData.RANKS)i, 0);
                _rankCountWild.Add((CardData.RANKS)i, 0);
            }

            foreach(CardData card in _cards)
            {
                _rankCountNoWild[card.Rank] += 1;
                if (card.Wild == false)
                {
                    _rankCountWild[card.Rank] += 1;
                }
                else
                {
                    // e.g. a wild TWO plus a KING: the no-wild table has TWO 1 and KING 1; the
                    // wild table has KING 2 and every other rank, TWO included, 1.
                    for (int i = (int)CardData.RANKS.ACE; i < (int)CardData.RANKS.JOKER + 1; i++)
                    {
                        _rankCountWild[(CardData.RANKS)i] += 1;
                    }
                }
            }
        }

        public bool HasFlush(bool use_wilds)
        {
            if(use_wilds)
            {
                _hasFlushWild = EvaluateFlush(_hasFlushWild, true);

                return _hasFlushWild == 1 ? true : false;
            }
            else
            {
                _hasFlushNoWild = EvaluateFlush(_hasFlushNoWild, false);

                return _hasFlushNoWild == 1 ? true : false;
            }
        }

        /// <summary>
        /// Returns the cached value when one exists. Otherwise every counted card must share the
        /// suit of the first counted card; with use_wilds, wild cards are skipped, so four hearts
        /// plus a joker pass with wilds but not without. An empty hand, or one where every counted
        /// card is wild, returns 1.
        /// </summary>
        private int EvaluateFlush(int previouslyEvaluated, bool use_wilds)
        {
            if(previouslyEvaluated >= 0) //This hand was already evaluated for this flush state
            {
                return previouslyEvaluated;
            }

            // Nullable, so "no suit seen yet" is distinct from DIAMONDS, whose value is 0.
            CardData.SUITS? suit = null;

            for (int i = 0; i < cards.Count; i++)
            {
                if(cards[i].Wild && use_wilds)
                {
                    continue;
                }

                if(suit == null)
                {
                    suit = cards[i].Suit;
                }

                if(cards[i].Suit != suit)
                {
                    return 0;
                }
            }

            return 1;
        }

        public bool HasStraight(bool use_wilds)
        {
            if(use_wilds)
            {
                _hasStraightWild = EvaluateStraight(_hasStraightWild, true);

                return _hasStraightWild == 1 ? true : false;
            }
            else
            {
                _hasStraightNoWild = EvaluateStraight(_hasStraightNoWild, false);

                return _hasStraightNoWild == 1 ? true : false;
            }
        }

        /// <summary>
        /// Collects the counted ranks into an ascending list by insertion sort, then hands it to
        /// EvaluateStraightWilds to check the gaps.
        /// </summary>
        private int EvaluateStraight(int previouslyEvaluated, bool use_wilds)
        {
            if (previouslyEvaluated >= 0) //This hand was already evaluated for this straight state
            {
                return previouslyEvaluated;
            }

            List<CardData.RANKS> handByRank = new List<CardData.RANKS>();

            for (int i = 0; i < cards.Count; i++)
            {
                if(cards[i].Wild && use_wilds)
                {
                    continue;
                }

                // Inserts before the first larger rank, or appends when none is larger; an equal
                // rank goes after the existing ones.
                for (int j = 0; j <= handByRank.Count; j++)
                {
                    if (j == handByRank.Count) //Insert Highest
                    {
                        handByRank.Add(cards[i].Rank);
                        break;
                    }
                    if (handByRank[j] > cards[i].Rank) //Insert Lowest
                    {
                        handByRank.Insert(j, cards[i].Rank);
                        break;
                    }
                    //Continue Looping Through to Find Position
                }
            }

            return EvaluateStraightWilds(handByRank, use_wilds);
        }

        /// <summary>
        /// Returns 1 when the sorted ranks form a run, with wild cards filling gaps when use_wilds.
        /// Exactly four wilds pass at once. If the lowest rank is ACE, an ace-high pass runs first,
        /// then an ace-low pass over the list as sorted. Any repeated rank returns 0, since a
        /// straight needs distinct ranks.
        /// </summary>
        private int EvaluateStraightWilds(List<CardData.RANKS> handByRank, bool use_wilds)
        {
            int missingRanks = 0;

            if(use_wilds && WildCount == 4)
            {
                return 1;
            }

            //Test with Ace
            int val = 0;
            int prevVal = 0;
            if (handByRank.Count > 0 && handByRank[0] == CardData.RANKS.ACE)
            {
                for (int i = 2; i <= handByRank.Count; i++)
                {
                    if(i == handByRank.Count)
                    {
                        // The ace-high pass compares neighbours from index 1 upward and finally
                        // compares the last rank with ACE + 13 = 14, e.g. ACE, TEN, JACK, QUEEN,
                        // KING have no gaps and return 1.
                        val = (int)CardData.RANKS.ACE + CardData.NUM_RANKS;
                    }
                    else
                    {
                        val = (int)handByRank[i];
                    }
                    prevVal = (int)handByRank[i - 1];

                    if(prevVal != val - 1)
                    {
                        if(prevVal == val)
                        {
                            return 0;
                        }

                        // A gap adds the skipped ranks, e.g. FIVE then EIGHT adds 2.
                        missingRanks += val - prevVal - 1;
                    }
                }

                if (use_wilds)
                {
                    if (missingRanks <= WildCount)
                    {
                        return 1;
                    }
                }
                else if (missingRanks == 0)
                {
                    return 1;
                }
            }

            // The ace-low pass restarts the gap count, so ACE, TWO, THREE, FOUR, FIVE fail the
            // ace-high pass but return 1 here.
            val = 0;
            prevVal = 0;
            missingRanks = 0;
            for (int i = 1; i < handByRank.Count; i++)
            {
                val = (int)handByRank[i];
                prevVal = (int)handByRank[i - 1];

                if (prevVal != val - 1)
                {
                    if (prevVal == val)
                    {
                        return 0;
                    }

                    missingRanks += val - prevVal - 1;
                }
            }

            if (use_wilds)
            {
                // With wilds the hand passes when wilds cover every gap, e.g. THREE, FIVE, SEVEN
                // plus two wilds: gaps 1 + 1 = 2, which is not more than 2.
                if (missingRanks > WildCount)
                {
                    return 0;
                }

                return 1;
            }

            if (missingRanks != 0)
            {
                return 0;
            }

            return 1;
        }

        private void InitWildCount()
        {
            _wildCount = 0;

            foreach(CardData card in cards)
            {
                if(card.Wild)
                {
                    _wildCount += 1;
                }
            }
        }

        public int WildCount
        {
            get
            {
                // Counted on first read; -1 means not yet counted, and it stays -1 while cards is
                // null.
                if(_wildCount == -1 && cards != null)
                {
                    InitWildCount();
                }

                return _wildCount;
            }
        }

        /// <summary>
        /// Finds the lowest rank with exactly two cards in the no-wild table, then looks for a
        /// higher rank with exactly two in the table use_wild selects; it returns false as soon as
        /// that search fails. e.g. FOUR, FOUR, NINE, KING, KING: i stops at FOUR, j finds KING,
        /// result true.
        /// </summary>
        public bool TwoPair(bool use_wild)
        {
            for (int i = (int)CardData.RANKS.ACE; i <= (int)CardData.RANKS.KING; i++)
            {
                if (_rankCountNoWild[(CardData.RANKS)i] == 2)
                {
                    for (int j = i + 1; j <= (int)CardData.RANKS.KING; j++)
                    {
                        if (use_wild)
                        {
                            if (_rankCountWild[(CardData.RANKS)j] == 2)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (_rankCountNoWild[(CardData.RANKS)j] == 2)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }

            return false;
        }
    }
}
