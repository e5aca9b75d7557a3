using System.Collections.Generic;
using UnityEngine;

namespace MimeBex
{
    /// <summary>
    /// Script referenced by each Card Component
    /// This component holds onto the suit sprites and provides helper functions to get the the
    /// correct sprites from the different suit lists
    /// </summary>
    public class CardFrontList : MonoBehaviour
    {
        //Cards Sprites by suit
        [SerializeField]
        private List<Sprite> Clubs = new List<Sprite>();

        [SerializeField]
        private List<Sprite> Diamonds = new List<Sprite>();

        [SerializeField]
        private List<Sprite> Hearts = new List<Sprite>();

        [SerializeField]
        private List<Sprite> Spades = new List<Sprite>();

        [SerializeField]
        private List<Sprite> Other = new List<Sprite>();


        /// <summary>
        /// Helper to find a given cards sprite front. This function relies on parsing
        /// the ID passed, so make sure the ID is correct when calling.
        /// </summary>
        /// <param name="id">Id of the card we want the front sprite of.</param>
        /// <returns></returns>
        public Sprite GetCardSprite(string id, bool isnum = false)
        {
            //split the ID into the id pieces for finding sprites
            string[] idpieces = id.Split('_');


            if (idpieces.Length == 2)
                return GetCardSprite(idpieces[0], idpieces[1], isnum);
            else
                Debug.LogErrorFormat("CardFrontList.GetCardSprite() called with invalid ID: {0}", id);

            return null;
        }

        /// <summary>
        /// Great for getting base cards, uses enums.
        /// </summary>
        /// <param name="suit">Suit of the card we want the front sprite of.</param>
        /// <param name="rank">Rank of the card we want the front sprite of.</param>
        /// <returns></returns>
        public Sprite GetCardSprite(CardData.SUITS suit, CardData.RANKS rank)
        {
            return GetCardSprite(CardData.GetCardID(suit, rank), ((int)suit).ToString(), ((int)rank).ToString());
        }

        /// <summary>
        /// Helper function for getting a card sprite from a list of all cards
        /// </summary>
        /// <param name="suit">String representation of the suit.</param>
        /// <param name="rank">String representation of the rank.</param>
        /// <returns></returns>
        public Sprite GetCardSprite(string suit, string rank, bool isnum)
        {
            CardData.SUITS suitname = (CardData.SUITS)(int.Parse(suit));
            int rankname = int.Parse(rank);

            if (rankname > 0 && rankname < (int)CardData.RANKS.JACK)
            {
                if (isnum)
                {
                    switch (suitname)
                    {
                        case CardData.SUITS.SPADES:
                        case CardData.SUITS.CLUBS:
                            return FindSpriteInListByIndex(Other, rankname);
                        case CardData.SUITS.HEARTS:
                        case CardData.SUITS.DIAMONDS:
                            return FindSpriteInListByIndex(Other, rankname + CardData.NUM_NUMERICRANKS);
                        case CardData.SUITS.OTHER:
                        default: break;
                    }
                }
                else
                {
                    switch (suitname)
                    {
                        case CardData.SUITS.CLUBS: return FindSpriteInListByIndex(Clubs, 0);
                        case CardData.SUITS.DIAMONDS: return FindSpriteInListByIndex(Diamonds, 0);
                        case CardData.SUITS.HEARTS: return FindSpriteInListByIndex(Hearts, 0);
                        case CardData.SUITS.SPADES: return FindSpriteInListByIndex(Spades, 0);
                        case CardData.SUITS.OTHER:
                        default: break;
                    }
                }
            }
            else
            {
                if (isnum)
                    return null;

                switch (suitname)
                {
                    case CardData.SUITS.CLUBS: return FindSpriteInListByIndex(Clubs, rankname - CardData.NUM_SYMBOLRANKSSTARTID);
                    case CardData.SUITS.DIAMONDS: return FindSpriteInListByIndex(Diamonds, rankname - CardData.NUM_SYMBOLRANKSSTARTID);
                    case CardData.SUITS.HEARTS: return FindSpriteInListByIndex(Hearts, rankname - CardData.NUM_SYMBOLRANKSSTARTID);
                    case CardData.SUITS.SPADES: return FindSpriteInListByIndex(Spades, rankname - CardData.NUM_SYMBOLRANKSSTARTID);
                    case CardData.SUITS.OTHER:
                    default: return FindSpriteInListByIndex(Other, CardData.NUM_JOKERPLACEMENT - 1);    //joker
                }
            }
            return null;
            
        }

        /// <summary>
        /// Not the best way of finding cards in the list, but allows us to do everything manually from
        /// the editor and avoids the need to do lookups at run time.
        /// </summary>
        /// <param name="id">Id of the card we want the front sprite of.</param>
        /// <param name="suit">Suit of the card we want</param>
        /// <param name="rank">Rank of the card we want</param>
        /// <returns></returns>
        private Sprite GetCardSprite(string id, string suit, string rank)
        {
            try
            {
                switch ((CardData.SUITS)int.Parse(suit))
                {
                    case CardData.SUITS.CLUBS: return FindSpriteInList(Clubs, id);
                    case CardData.SUITS.DIAMONDS: return FindSpriteInList(Diamonds, id);
                    case CardData.SUITS.HEARTS: return FindSpriteInList(Hearts, id);
                    case CardData.SUITS.SPADES: return FindSpriteInList(Spades, id);
                    case CardData.SUITS.OTHER:
                    default: return FindSpriteInList(Other, id);
                }
            }
            catch(System.Exception ex)
            {
                Debug.LogErrorFormat("CardFrontList.GetCardSprite()\nError converting suit \"{1}\" to int :{0}", ex.Message, suit);
            }


            return null;
        }

        /// <summary>
        /// Go through each of the sprites in the provided list and compare it's name to the one we want.
        /// </summary>
        /// <param name="list">One of the suit list</param>
        /// <param name="id">Id of the card we are trying to match</param>
        /// <returns></returns>
        private Sprite FindSpriteInList(List<Sprite> list, string id)
        {
            foreach(Sprite sprite in list)
            {
                if (sprite.name == id) return sprite;
            }
            return null;
        }

        private Sprite FindSpriteInListByIndex(List<Sprite> list, int index)
        {
            return list[index];
        }
    }
}
