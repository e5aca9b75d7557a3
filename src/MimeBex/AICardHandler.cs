/*
 * Builds a boosted opening hand and stacks it on top of the deck before a deal.
 * PrepareCardsForDeal asks AICardHelper whether this deal is lucky and which boost and card
 * pattern apply. One Prepare_ method then walks the pattern's string tokens and appends one rank
 * and one suit per token to the parallel Ranks and Suits lists. ApplyDeckChanges shuffles the
 * first five built cards and passes both lists to the deck. ChooseCards resets the lists at the
 * start of each boosted deal, so one handler can be reused across deals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MimeBex
{
    public class AICardHandler
    {
        
        /// <summary>
        /// Deck given to the current boosted deal; ApplyDeckChanges stacks the built cards onto it.
        /// </summary>
        protected Deck _deck;

        /// <summary>
        /// Pattern tokens: each string in the array from BoostedPlayerCards says how one card is
        /// built. Each Prepare_ method handles only the tokens in its own switch, and any other
        /// token adds no card.
        /// </summary>
        public const string RANDOM       = "RANDOM";
        public const string NO_MATCH     = "NO_MATCH";
        public const string FIRST_MATCH  = "FIRST_MATCH";
        public const string SECOND_MATCH = "SECOND_MATCH";
        public const string WILD_JOKER_DEUCE = "WILD_JOKER_DEUCE";
        public const string WILD_DEUCE = "WILD_DEUCE";

        public const string STRAIGHT_START = "STRAIGHT_START";
        public const string STRAIGHT_RAND = "STRAIGHT_RAND";
        public const string STRAIGHT_FLUSH = "STRAIGHT_FLUSH";
        public const string FLUSH = "FLUSH";
        public const string NO_FLUSH = "NO_FLUSH";

        public const string CARD_TEN = "TEN";
        public const string CARD_JACK = "JACK";
        public const string CARD_QUEEN = "QUEEN";
        public const string CARD_KING = "KING";
        public const string CARD_ACE = "ACE";

        private string[] cards;
        /// <summary>
        /// Parallel lists where index i of Ranks and index i of Suits together describe card i, so
        /// every handled token adds exactly one entry to each.
        /// </summary>
        private List<CardData.RANKS> Ranks;
        private List<CardData.SUITS> Suits;
        private int cardIndex;

        public AICardHandler()
        {
            Ranks = new List<CardData.RANKS>();
            Suits = new List<CardData.SUITS>();
            cardIndex = 0;
        }

        public void PrepareCardsForDeal(Deck currentDeck)
        {
            // The checks short-circuit. LuckApplied rolls only once the helper has loaded its
            // boost list, and DefineBoost rolls only after a lucky result, so an ordinary deal
            // makes no boost roll.
            if (AICardHelper.IsHelpingHandNeeded && AICardHelper.LuckApplied())
                if (AICardHelper.DefineBoost())
                {
                    _deck = currentDeck;
                    ChooseCards();

                    // The boost name stored by DefineBoost selects the builder. The FLUSH constant
                    // holds the text "FLUSH", so a flush boost uses the same builder as a straight
                    // flush, with the suit held.
                    switch (AICardHelper.BoostName())
                    {
                        case "ROYALFLUSH":
                        case "WILDROYALFLUSH":
                            Prepare_RoyalFlush();
                            break;
                        case "STRAIGHTFLUSH":
                        case FLUSH:
                            Prepare_StraightFlush(true);
                            break;
                        case "STRAIGHT":
                            Prepare_StraightFlush(false);
                            break;
                        case "FIVEWILDS":
                        case "FIVEOFKIND":
                        case "FOUROFKIND":
                        case "FULLHOUSE":
                        case "THREEOFKIND":
                        case "TWOPAIR":
                            Prepare_Pairs();
                            break;
                        case "JACKSORBETTER":
                            Prepare_JacksOrBetter();
                            break;
                        case "FOUR_DEUCES":
                        case "FOUR_DEUSCES":
                            Prepare_FourCardsCombo(CardData.RANKS.TWO, CardData.RANKS.TWO);
                            break;
                        case "FOUR_ACES":
                            Prepare_FourCardsCombo(CardData.RANKS.ACE, CardData.RANKS.ACE);
                            break;
                        case "FOUR_2_4":
                            Prepare_FourCardsCombo(CardData.RANKS.TWO, CardData.RANKS.FOUR);
                            break;
                        case "FOUR_5_KING":
                            Prepare_FourCardsCombo(CardData.RANKS.FIVE, CardData.RANKS.KING);
                            break;
                        case "FOUR_ACESOREIGHTS":
                            // Range(0, 100) returns 0 to 99, so values 51 to 99 pick aces, a 49 in
                            // 100 chance, and eights take the other 51.
                            if (UnityEngine.Random.Range(0, 100) > 50)
                                Prepare_FourCardsCombo(CardData.RANKS.ACE, CardData.RANKS.ACE);
                            else
                                Prepare_FourCardsCombo(CardData.RANKS.EIGHT, CardData.RANKS.EIGHT);
                            break;
                        case "FOUR_SEVENS":
                            Prepare_FourCardsCombo(CardData.RANKS.SEVEN, CardData.RANKS.SEVEN);
                            break;
                    }
                    
                    // Runs after every builder so the cards built above reach the deck.
                    ApplyDeckChanges();
                }
        }

        protected void ChooseCards()
        {
            // Picks one card pattern for the current boost and clears the previous deal's cards,
            // so the new tokens fill from index 0.
            cards = AICardHelper.BoostedPlayerCards();
            Ranks.Clear();
            Suits.Clear();
            cardIndex = 0;
        }
       
        protected void AddRankToCard(CardData.RANKS rank)
        {
            Ranks.Add(rank);
        }

        protected void AddSuitToCard(CardData.SUITS suit)
        {
            Suits.Add(suit);
        }

        /// <summary>
        /// Rerolls until the suit differs from the given one; NO_FLUSH uses this so that card
        /// cannot join the flush.
        /// </summary>
        protected CardData.SUITS AddRandomSuitToCardExcept(CardData.SUITS exceptionsuit)
        {
            CardData.SUITS suit;
            do
            {
                suit = (CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS);
            } while (suit == exceptionsuit);
            Suits.Add(suit);
            return suit;
        }

        /// <summary>
        /// Rerolls a rank from 1 to NUM_RANKS until it is not yet in the hand, so RANDOM and
        /// NO_FLUSH cards never pair with an earlier card. It adds only the rank, and the caller
        /// adds the suit.
        /// </summary>
        protected void AddRandomCardNoMatchRank()
        {
            CardData.RANKS rank;
            do
            {
                rank = (CardData.RANKS)UnityEngine.Random.Range(1, CardData.NUM_RANKS + 1);
            } while (Ranks.Contains(rank));
            Ranks.Add(rank);
        }

        /// <summary>
        /// Callers add rank r before calling; the loop rerolls until no earlier card of rank r has
        /// the suit. Cards of one matched rank therefore get different suits and never duplicate
        /// each other.
        /// </summary>
        protected CardData.SUITS AddRandomCardNoMatchSuitAndWithRank(CardData.RANKS r)
        {
            CardData.SUITS suit;
            do
            {
                suit = (CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS);
            } while (Suits.Where((s, i) => s == suit && Ranks[i] == r).Any());
            Suits.Add(suit);
            return suit;
        }

        /// <summary>
        /// Rerolls until the rank is neither in the hand nor one of the pattern's match ranks, nor a
        /// deuce of a deck where deuces are wild, so a NO_MATCH card pairs with no other card (and
        /// is never a duplicate); the suit is any.
        /// </summary>
        protected void AddUniqueRandomCard(params CardData.RANKS[] matchRanks)
        {
            CardData.RANKS rank;
            CardData.SUITS suit = CardData.SUITS.CLUBS;

            do
            {
                rank = (CardData.RANKS)UnityEngine.Random.Range(1, CardData.NUM_RANKS + 1);
                suit = (CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS);
            } while (Ranks.Contains(rank) || matchRanks.Contains(rank) || rank == CardData.RANKS.TWO && _deck.DeucesWild);

            Ranks.Add(rank);
            Suits.Add(suit);
        }

        /// <summary>
        /// With no arguments it picks an unused rank with a value from 2 to 9 (Range excludes its
        /// upper bound) as the straight's start. With arguments it rerolls until the rank equals
        /// start plus increment; start 6 with increment 3 gives 9. That branch does not check the
        /// rank against the hand.
        /// </summary>
        protected CardData.RANKS AddStraightCard(int straight_incr_level = -1, int straight_start_level = -1)
        {
            CardData.RANKS rank;

            if (straight_incr_level == -1)
            {
                do
                {
                    rank = (CardData.RANKS)UnityEngine.Random.Range(2, 10);
                } while (Ranks.Contains(rank));
            }
            else
            {
                do
                {
                    rank = (CardData.RANKS)UnityEngine.Random.Range(2, CardData.NUM_RANKS + 1);
                } while ((int)rank - straight_start_level != straight_incr_level);
            }

            Ranks.Add(rank);
            return rank;
        }

        /// <summary>
        /// One suit is chosen up front so every named royal card shares it. WILD_JOKER_DEUCE and
        /// WILD_DEUCE add wild cards, and RANDOM cards take a rank not yet in the hand with any
        /// suit.
        /// </summary>
        protected void Prepare_RoyalFlush()
        {
            var suit = (CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS);

            foreach (var card in cards)
            {
                switch (card)
                {
                    case CARD_TEN:
                        AddRankToCard(CardData.RANKS.TEN);
                        AddSuitToCard(suit);
                        break;
                    case CARD_JACK:
                        AddRankToCard(CardData.RANKS.JACK);
                        AddSuitToCard(suit);
                        break;
                    case CARD_QUEEN:
                        AddRankToCard(CardData.RANKS.QUEEN);
                        AddSuitToCard(suit);
                        break;
                    case CARD_KING:
                        AddRankToCard(CardData.RANKS.KING);
                        AddSuitToCard(suit);
                        break;
                    case CARD_ACE:
                        AddRankToCard(CardData.RANKS.ACE);
                        AddSuitToCard(suit);
                        break;
                    case RANDOM:
                        AddRandomCardNoMatchRank();
                        AddSuitToCard((CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS));
                        break;
                    case WILD_JOKER_DEUCE:
                        AddRankToCard(CardData.RANKS.JOKER);
                        AddSuitToCard(CardData.SUITS.OTHER);
                        break;
                    case WILD_DEUCE:
                        AddRankToCard(CardData.RANKS.TWO);
                        AddRandomCardNoMatchSuitAndWithRank(CardData.RANKS.TWO);
                        break;
                }

            }
        }

        /// <summary>
        /// isflush puts the STRAIGHT_START card on the shared suit. STRAIGHT_FLUSH and FLUSH tokens
        /// always use that suit, and STRAIGHT_RAND uses any suit.
        /// </summary>
        protected void Prepare_StraightFlush(bool isflush)
        {
            var suit = (CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS);
            var rank = CardData.RANKS.TWO;

            // Shuffled offsets 1 to 4, and each straight token dequeues a different one, so four
            // such tokens give start+1 to start+4 in random pattern positions. rank keeps the
            // start card's value, so STRAIGHT_START must come before them in the pattern;
            // otherwise they count up from TWO.
            var randqueue = new Queue<int>(Shuffler.ShuffleList(new List<int> { 1, 2, 3, 4 }));

            foreach (var card in cards)
            {
                switch (card)
                {
                    case STRAIGHT_START:
                        rank = AddStraightCard();
                        if (isflush)
                            AddSuitToCard(suit);
                        else
                            AddSuitToCard((CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS));
                        break;
                    case STRAIGHT_RAND:
                        AddStraightCard(randqueue.Dequeue(), (int)rank);
                        AddSuitToCard((CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS));
                        break;
                    case STRAIGHT_FLUSH:
                        AddStraightCard(randqueue.Dequeue(), (int)rank);
                        AddSuitToCard(suit);
                        break;
                    case FLUSH:
                        // FLUSH cards take a rank not yet in the hand; only the suit is fixed.
                        AddRandomCardNoMatchRank();
                        AddSuitToCard(suit);
                        break;
                    case NO_FLUSH:
                        AddRandomCardNoMatchRank();
                        AddRandomSuitToCardExcept(suit);
                        break;
                    case RANDOM:
                        AddRandomCardNoMatchRank();
                        Suits.Add((CardData.SUITS)UnityEngine.Random.Range(0, CardData.NUM_SUITS));
                        break;
                }
            }
        }

        /// <summary>
        /// Where deuces are wild, neither rank is a deuce, and the second rank is redrawn until it
        /// differs from the first. Each FIRST_MATCH takes the next suit from its own shuffled list
        /// of 0 to 3, so cards of one match never share a suit: with list [2,0,3,1], three
        /// FIRST_MATCH tokens get suits 2, 0 and 3.
        /// </summary>
        protected void Prepare_Pairs()
        {
            var firstCardRank = (CardData.RANKS)UnityEngine.Random.Range(1, CardData.NUM_RANKS + 1);
            while (firstCardRank == CardData.RANKS.TWO && _deck.DeucesWild)
            {
                firstCardRank = (CardData.RANKS)UnityEngine.Random.Range(1, CardData.NUM_RANKS + 1);
            }
            var secondCardRank = firstCardRank;
            while (secondCardRank == firstCardRank || secondCardRank == CardData.RANKS.TWO && _deck.DeucesWild)
            {
                secondCardRank = (CardData.RANKS)UnityEngine.Random.Range(1, CardData.NUM_RANKS + 1);
            }

            var firstMatchSuits = new List<int> { 0, 1, 2, 3 };
            firstMatchSuits = Shuffler.ShuffleList(firstMatchSuits);
            var secondMatchSuits = new List<int> { 0, 1, 2, 3 };
            secondMatchSuits = Shuffler.ShuffleList(secondMatchSuits);

            foreach (var card in cards)
            {
                switch (card)
                {
                    case FIRST_MATCH:
                        AddRankToCard(firstCardRank);
                        AddSuitToCard((CardData.SUITS)firstMatchSuits[0]);
                        firstMatchSuits.RemoveAt(0);
                        break;
                    case SECOND_MATCH:
                        AddRankToCard(secondCardRank);
                        AddSuitToCard((CardData.SUITS)secondMatchSuits[0]);
                        secondMatchSuits.RemoveAt(0);
                        break;
                    case WILD_DEUCE:
                        AddRankToCard(CardData.RANKS.TWO);
                        AddRandomCardNoMatchSuitAndWithRank(CardData.RANKS.TWO);
                        break;
                    case WILD_JOKER_DEUCE:
                        AddRankToCard(CardData.RANKS.JOKER);
                        AddSuitToCard(CardData.SUITS.OTHER);
                        break;
                    case NO_MATCH:
                        AddUniqueRandomCard(firstCardRank, secondCardRank);
                        break;
                }
            }
        }

        /// <summary>
        /// FIRST_MATCH cards share one rank whose value runs from JACK up to NUM_RANKS, each in a
        /// suit not yet used; NO_MATCH cards fill the rest.
        /// </summary>
        protected void Prepare_JacksOrBetter()
        {
            var firstCardRank = (CardData.RANKS)UnityEngine.Random.Range((int)CardData.RANKS.JACK, CardData.NUM_RANKS + 1);

            foreach (var card in cards)
            {
                switch (card)
                {
                    case FIRST_MATCH:
                        AddRankToCard(firstCardRank);
                        AddRandomCardNoMatchSuitAndWithRank(firstCardRank);
                        break;
                    case NO_MATCH:
                        AddUniqueRandomCard(firstCardRank);
                        break;
                }
            }
        }

        /// <summary>
        /// The matched rank is drawn between the two ranks' values, inclusive. FIVE and KING give
        /// any rank from FIVE to KING, while ACE and ACE always give ACE. FIRST_MATCH cards share
        /// that rank in distinct suits, and WILD_DEUCE adds twos.
        /// </summary>
        protected void Prepare_FourCardsCombo(CardData.RANKS startRank, CardData.RANKS endRank)
        {
            var firstCardRank = (CardData.RANKS)UnityEngine.Random.Range((int)startRank, (int)endRank + 1);

            foreach (var card in cards)
            {
                switch (card)
                {
                    case FIRST_MATCH:
                        AddRankToCard(firstCardRank);
                        AddRandomCardNoMatchSuitAndWithRank(firstCardRank);
                        break;
                    case WILD_DEUCE:
                        AddRankToCard(CardData.RANKS.TWO);
                        AddRandomCardNoMatchSuitAndWithRank(CardData.RANKS.TWO);
                        break;
                    case NO_MATCH:
                        AddUniqueRandomCard(firstCardRank);
                        break;
                }
            }
        }        

        /// <summary>
        /// Needs at least five built cards, with Ranks and Suits the same length. The first five
        /// are reordered through a shuffled index list, so the pattern's fixed token order does not
        /// decide where matched cards sit: indices [3,0,4,1,2] put built card 3 first. Cards past
        /// the fifth keep their order.
        /// </summary>
        protected void ApplyDeckChanges()
        {
            const int cardsInHand = 5;
            var randomresult = new List<int>();
            for (int i = 0; i < cardsInHand; i++)
            {
                randomresult.Add(i);
            }
            // Shuffle first 5 cards.
            randomresult = Shuffler.ShuffleList<int>(randomresult);

            var ranks = new List<CardData.RANKS>();
            var suits = new List<CardData.SUITS>();
            for (int i = 0; i < randomresult.Count; i++)
            {
                ranks.Add(Ranks[randomresult[i]]);
                suits.Add(Suits[randomresult[i]]);
            }
            for (int i = 0; i < Ranks.Count - cardsInHand; i++)
            {
                ranks.Add(Ranks[i + cardsInHand]);
                suits.Add(Suits[i + cardsInHand]);
            }

            _deck.Stack(ranks, suits);            
        }
    }
}
