using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MimeBex
{
    public class CardLayoutManager : UIBehaviour
    {
        //Prefab created to house a card
        [SerializeField]
        private GameObject CardPrefab;

        //List of all cards spawned from prefab
        public List<CardMediator> LCardMediators
        {
            get { return m_lCardMediators; }
            set { m_lCardMediators = value; }
        }

        //Number of cards in hand
        [SerializeField]
        private int CardCount = 5;

        //Spacing between the edges each card
        [SerializeField]
        private float CardSpacing = 0.02f;

        //Cards aspect ratio is not 9:16, so scale positioning information so it looks right
        [SerializeField]
        private float CardTargetAspectRatio = 0.6672712f;

        //List of cards spawned
        private List<CardMediator> m_lCardMediators = new List<CardMediator>();

        //Set up all the cards on game start.
        protected override void Start()
        {
            if (CardPrefab == null) return;

            m_lCardMediators.Clear();

            //Instantiate the desired number of cards
            GameObject newObj;
            for (int i = 0; i < CardCount; i++)
            {
                newObj = Instantiate(CardPrefab, transform, false);

                if (newObj != null)
                {
                    //Add them to a list so we can iterate through them later
                    CardMediator card = newObj.GetComponent<CardMediator>();
                    card.SetIndex(i);
                    m_lCardMediators.Add(card);
                }                
            }

            //Lay out cards evenly
            UpdateCardPositions();
        }

        /// <summary>
        /// Reset if rectt position changes (resolution changed, etc.)
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            UpdateCardPositions();
        }

        /// <summary>
        /// Go through all the cards an set anchor positions to place them evenly
        /// </summary>
        private void UpdateCardPositions()
        {
            Vector2 anchorMin, anchorMax;
            float cardWidth = (1 - CardSpacing * (CardCount - 1)) / CardCount;
            float x = 0;
            RectTransform rt = transform as RectTransform;

            //Go through each cards anchors and place them
            for (int i = 0; i < m_lCardMediators.Count; i++)
            {
                RectTransform tf = m_lCardMediators[i].transform as RectTransform;

                anchorMin = tf.anchorMin;
                anchorMax = tf.anchorMax;
                
                //first card min x at left
                anchorMin.x = x;
                //Y position is only based on width, but still needs to be divided by parent height
                anchorMin.y = 1 - cardWidth * rt.rect.width / CardTargetAspectRatio / rt.rect.height;
                
                //Add the width of the card
                x += cardWidth;
                anchorMax.x = x;
                //Space out the cards
                x += CardSpacing;

                tf.anchorMin = anchorMin;
                tf.anchorMax = anchorMax;
            }
        }
    }

}
