/*
 * Builds a card array from rule strings and deals from it with a cursor. The constructor parses
 * the rules first because the joker count sets the array length and the deuces flag makes InitDeck
 * mark twos wild. Shuffle and Stack reorder cards by swapping their contents and reset the cursor.
 * Draw returns cards from the cursor onward and advances it without removing them from the array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MimeBex
{
    public class Deck
    {
        private CardData[] _deck;

        public bool DeucesWild { get; private set; }

        /// <summary>
        /// Index of the next card to deal; slots before it have been dealt.
        /// </summary>
        private int Iter;

        public int JokerCount { get; private set; }

        public Deck(List<string> rules)
        {
            ParseRules(rules);

            Iter = 0;
            // e.g. 13 * 4 + 2 jokers = 54 slots.
            _deck = new CardData[CardData.NUM_RANKS * CardData.NUM_SUITS + JokerCount];

            InitDeck();
        }

        /// <summary>
        /// Moves the requested cards to the front in the given order so the next draws return them:
        /// for each i it finds the first slot whose rank and suit match and swaps that card into
        /// slot i. Lists of unequal length, or longer than the deck, leave the order unchanged, but
        /// the cursor is still reset.
        /// </summary>
        public void Stack(List<CardData.RANKS> ranks, List<CardData.SUITS> suits)
        {
            Iter = 0;
            if (ranks.Count == suits.Count && ranks.Count <= _deck.Length)
            {
                for (int i = 0; i < ranks.Count; i++)
                {
                    for (int j = 0; j < _deck.Length; j++)
                    {
                        if (_deck[j].Rank == ranks[i] && _deck[j].Suit == suits[i])
                        {
                            _deck[i].Swap(_deck[j]);
                            break;
                        }
                    }
                }
            }
        }

        public void Shuffle()
        {
            Iter = 0;

            int rand = 0;
            System.Random r = new System.Random();
            // Fisher-Yates shuffle: each slot from the end down to 1 swaps with a random slot at
            // or below it, e.g. slot 53 picks from 0 to 53.
            for (int i = _deck.Length - 1; i > 0; i--)
            {
                rand = r.Next(0, i + 1);

                _deck[i].Swap(_deck[rand]);
            }
        }

        public int CardsRemaining()
        {
            return _deck.Length - Iter;
        }

        public CardData Draw()
        {
            // Once every card is dealt this returns null and the cursor stays at the end.
            if (Iter < _deck.Length)
            {
                Iter++;
                return _deck[Iter - 1];
            }

            return null;
        }

        public CardData[] Draw(int count)
        {
            // All or nothing: a count of zero or less, or more than the cards left, returns null
            // and leaves the cursor alone, e.g. Draw(5) with 3 cards left.
            if (count > 0 && Iter + count <= _deck.Length)
            {
                CardData[] res = new CardData[count];
                for (int i = 0; i < count; i++)
                {
                    res[i] = _deck[Iter + i];
                }

                Iter += count;

                return res;
            }

            return null;
        }

        private void InitDeck()
        {
            for (int iSuit = (int)CardData.SUITS.DIAMONDS; iSuit <= (int)CardData.SUITS.CLUBS; iSuit++)
            {
                // Each suit takes 13 consecutive slots at suit * 13 + rank - 1, so CLUBS (3) KING
                // (13) lands at 39 + 12 = 51.
                int startIndex = iSuit * CardData.NUM_RANKS;
                for (int iRank = (int)CardData.RANKS.ACE; iRank <= (int)CardData.RANKS.KING; iRank++)
                {
                    _deck[startIndex + (iRank - 1)] = new CardData((CardData.SUITS)iSuit, (CardData.RANKS)iRank);

                    if (iRank == (int)CardData.RANKS.TWO && DeucesWild == true)
                    {
                        _deck[startIndex + (iRank - 1)].Wild = true;
                    }
                }
            }

            // Jokers fill the slots after the first 52, all wild with suit OTHER.
            int startJokerIndex = CardData.NUM_RANKS * CardData.NUM_SUITS;
            for (int i = 0; i < JokerCount; i++)
            {
                _deck[startJokerIndex + i] = new CardData(CardData.SUITS.OTHER, CardData.RANKS.JOKER);
                _deck[startJokerIndex + i].Wild = true;
            }
        }

        /// <summary>
        /// "52" is skipped; a rule containing "Joker" sets JokerCount from its integer token, e.g.
        /// "2 Jokers" gives 2; exactly "All 2s are Wild" sets DeucesWild; any other string is
        /// ignored. A null list keeps zero jokers and no wilds.
        /// </summary>
        private void ParseRules(List<string> rules)
        {
            if (rules == null)
            {
                return;
            }

            foreach (string rule in rules)
            {
                if (rule == "52")
                {
                    continue;
                }
                else if (rule.Contains("Joker"))
                {
                    string[] split = rule.Split(' ');
                    int count = 0;

                    // If several tokens parse as integers the last one wins; if none parse,
                    // JokerCount keeps its earlier value.
                    foreach (string s in split)
                    {
                        if (int.TryParse(s, out count))
                        {
                            JokerCount = count;
                        }
                    }
                }
                else if (rule == "All 2s are Wild")
                {
                    for (int i = (int)CardData.SUITS.DIAMONDS; i <= (int)CardData.SUITS.CLUBS; i++)
                    {
                        DeucesWild = true;
                    }
                }
            }
        }
    }
}
