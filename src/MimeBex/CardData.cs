/*
 * Describes one playing card as a mutable suit, rank and wild flag, with static counts for a
 * standard deck and helpers that build an id string "suit_rank" from the enum numbers. Swap
 * exchanges all three values between two instances, and Deck uses it to reorder cards in place.
 */
using System;
using UnityEngine;

namespace MimeBex
{
    [Serializable]
    public class CardData
    {
        public static int NUM_SUITS = 4;
        public static int NUM_RANKS = 13;

        public static int NUM_JOKERPLACEMENT = 1;

        public static int NUM_NUMERICRANKS = 10;

        public static int NUM_SYMBOLRANKSSTARTID = 10;

        /// <summary>
        /// The declaration order gives the suit numbers 0 to 3 that Deck uses for slot positions;
        /// OTHER (4) is the suit Deck gives jokers.
        /// </summary>
        public enum SUITS
        {
            DIAMONDS,
            HEARTS,
            SPADES,
            CLUBS,
            OTHER
        }

        public SUITS Suit;

        public enum RANKS
        {
            /// <summary>
            /// Ranks start at 1, so the value equals the card number with ACE low; Deck and Hand
            /// loop from ACE to KING over these values.
            /// </summary>
            ACE = 1,
            TWO = 2, THREE = 3, FOUR = 4, FIVE = 5, SIX = 6, SEVEN = 7, EIGHT = 8, NINE = 9, TEN = 10,
            JACK = 11, QUEEN = 12, KING = 13, JOKER = 14
        }

        public RANKS Rank;

        public bool Wild;

        public static string GetCardID(SUITS suit, RANKS rank)
        {
            // Uses the enum numbers, e.g. HEARTS and QUEEN give "1_12".
            return string.Format("{0}_{1}", ((int)suit).ToString(), ((int)rank).ToString());
        }

        public static string GetCardID(string suit, string rank)
        {
            // Joins the two strings as given, without checking them.
            return string.Format("{0}_{1}", suit, rank);
        }

        public int IntSuit
        {
            get { return (int)Suit; }
        }

        public int IntRank
        {
            get { return (int)Rank; }
        }

        public CardData(SUITS suit, RANKS rank)
        {
            Suit = suit;
            Rank = rank;
        }

        public string GetID()
        {
            return GetCardID(Suit, Rank);
        }

        /// <summary>
        /// Contents are swapped rather than references, so every array slot keeps its object; the
        /// wild flag moves with the suit and rank.
        /// </summary>
        public void Swap(CardData left)
        {
            SUITS temp_suit = left.Suit;
            left.Suit = this.Suit;
            this.Suit = temp_suit;

            RANKS temp_rank = left.Rank;
            left.Rank = this.Rank;
            this.Rank = temp_rank;

            bool temp_wild = left.Wild;
            left.Wild = this.Wild;
            this.Wild = temp_wild;
        }
    }
}
