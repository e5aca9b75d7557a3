using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    /// <summary>
    /// This script was created to house card specific functions, easing the need to put
    /// any logic in the card hand script or layout script, keeping things modular and self contained.
    /// 
    /// This script handles:
    ///  -Flipping the card
    ///  -Holding the card
    ///  -Un/changing the card sprites
    /// </summary>
    public class CardMediator : MonoBehaviour
    {
        #region Inspector References

        [SerializeField]
        private TextMeshProUGUI HeldText;

        /// <summary>
        /// Objects display the card suit/type/etc.
        /// </summary>
        [SerializeField]
        private Image CardImageFront;
        [SerializeField]
        private Image CardImageNum;

        // This is the transform under the canvas group that will be rotated.
        [SerializeField]
        private RectTransform CardTransform;

        [SerializeField]
        private Button HighButton;

        [SerializeField]
        private Button LowButton;

        [SerializeField]
        private TextMeshProUGUI SelectText;

        [SerializeField]
        private GameObject FadeCardShade;

        [SerializeField]
        private GameObject WildOverlay;

        [SerializeField]
        private GameObject AceEightOverlay;

        [SerializeField]
        private float HeldOffset = 30f;

        [SerializeField]
        private float HoldAnimTime = 0.2f;

        //Used to set the starting position of the card
        [SerializeField]
        private float StartingYRot = 180f;

        //Rotate axis with this speed for the time it takes to flip.
        [SerializeField]
        private float FlipAnimTime = .33f;

        //How much to delay each flip from the previous.
        [SerializeField]
        private float FlipDelay = 0.1f;

        //Possible card backs we mey want to use
        [SerializeField]
        private List<Sprite> CardBacks = new List<Sprite>();

        //Sound IDs for cards flipping/being held
        [SerializeField]
        private string CardFlipAudio, CardHeldAudio;

        private float CurrentOffset = 0.0f;
        private bool CardInMotion = false;
        #endregion

        #region Member Variables
        //Holds the various suit sprites
        private CardFrontList CardFronts;

        //Our current state of faces up vs face down
        private bool CardFaceUp;

        //Current back in use. may be updated by customization
        private Sprite CurCardBack;

        //Card that this CardMediator has been told to show
        private CardData CurCard;

        //Card we next want to show when flipping
        private CardData NewCard;

        //Whether a flip is currently running
        private bool CardFlipInProgress;

        private GameTypeManager gameTypeManager;
        private int _index = -1;
        private bool CardHeld;

        #endregion

        #region Public Methods

        /// <summary>
        /// Current card sprites are parsed from the ID saved in the current card.
        /// the front list is set based on this data as well.
        /// </summary>
        private Sprite CurCardFront
        {
            get
            {
                if(CurCard != null)
                    return CardFronts.GetCardSprite(CurCard.GetID());
                return CardImageFront.sprite;
            }
        }

        /// <summary>
        /// Current card sprites are parsed from the ID saved in the current card.
        /// the front list is set based on this data as well.
        /// </summary>
        private Sprite CurCardNum
        {
            get
            {
                if (CurCard != null)
                    return CardFronts.GetCardSprite(CurCard.GetID(), true);
                return CardImageNum.sprite;
            }
        }

        /// <summary>
        /// Used to identify which card this is. To remove holding, direct manipulation.
        /// </summary>
        public int Index { get { return _index; } }

        /// <summary>
        /// Whether this card shows the HiLo buttons (a guess is due).
        /// </summary>
        public bool HiLoShown { get { return HighButton.gameObject.activeSelf; } }

        #endregion


        #region Unity Life Cycle
        //Setup core logic
        private void Start()
        {
            CardFronts = gameObject.GetComponent<CardFrontList>();

            gameTypeManager = FindObjectOfType<GameTypeManager>();

            if (CardImageFront != null && gameTypeManager != null)
            {
                CurCardBack = CardBacks[(int)gameTypeManager.CurrentGameType];

                //Sets up the default sprite and rotation upon start.
                SetCardBack();
                transform.Rotate(new Vector3(0.00f, StartingYRot));
            }

        }

        //Register for events
        private void OnEnable()
        {
            //Setup UI
            SetCardBack();
            CardTransform.localEulerAngles = Vector3.zero;
            CardFaceUp = false;
            // A flip or move stopped by the disable left its flag set.
            CardFlipInProgress = false;
            CardInMotion = false;
            ReleaseCard();

            GameStateManager.NewHandDealt += OnNewHand;
            GameStateManager.NewCardsDrawn += OnNewCardsFlipped;
            GameStateManager.UpdateSingleCard += OnSingleCardUpdate;
            GameStateManager.ShowFadedCard += OnShowFadedCard;
            GameStateManager.DisplayHiLoButtons += OnDisplayHiLoButtons;

            GameStateManager.BonusGameLost += OnBonusGameLost;
            GameStateManager.EndBonusGame += OnEndBonusGame;
            GameStateManager.BonusGameJackpot += OnBonusGameJackpot;
            GameStateManager.HighCardWaitForInput += OnHighCardWaitForInput;
            GameStateManager.HighCardSelected += OnHighCardSelected;
        }

        //Unregister
        private void OnDisable()
        {
            GameStateManager.NewHandDealt -= OnNewHand;
            GameStateManager.NewCardsDrawn -= OnNewCardsFlipped;
            GameStateManager.UpdateSingleCard -= OnSingleCardUpdate;
            GameStateManager.ShowFadedCard -= OnShowFadedCard;
            GameStateManager.DisplayHiLoButtons -= OnDisplayHiLoButtons;
            GameStateManager.BonusGameLost -= OnBonusGameLost;
            GameStateManager.EndBonusGame -= OnEndBonusGame;
            GameStateManager.BonusGameJackpot -= OnBonusGameJackpot;
            GameStateManager.HighCardWaitForInput -= OnHighCardWaitForInput;
            GameStateManager.HighCardSelected -= OnHighCardSelected;
        }
        #endregion


        #region Initiation Functions

        /// <summary>
        /// New hand was dealt with potentially new cards. Flip cards and get them all set up.
        /// </summary>
        /// <param name="hand"></param>
        private void OnNewHand(List<CardData> hand)
        {
            ReleaseCard();
            if (CardFaceUp)
                SetCardFaceUp(false, null, Index * FlipDelay);

            SetCardFaceUp(true, hand[Index], Index * FlipDelay);
        }

        /// <summary>
        /// When a new card needs to be shown just flip that single card over.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="card"></param>
        private void OnSingleCardUpdate(int index, CardData card)
        {
            if (index == Index)
            {

                if (CardFaceUp)
                    SetCardFaceUp(false, null);

                SetCardFaceUp(true, card);
            }
        }

        /// <summary>
        /// Callback for notification of a card needed to be hidden (this is used in the Ace/Eight in Bonus game of the video)
        /// </summary>
        /// <param name="index">Index of the faded card</param>
        /// <param name="card">Card to show</param>
        private void OnShowFadedCard(int index, CardData card)
        {
            if (index == Index)
                FadeCardShade.SetActive(true);

            OnSingleCardUpdate(index, card);
        }

        /// <summary>
        /// Callback for notification of a card needed to display the HiLo Buttons
        /// </summary>
        /// <param name="index">Index of the card to display the HiLo buttons</param>
        private void OnDisplayHiLoButtons(int index)
        {
            if (index == Index)
                DisplayHiLo(true);
            else
                DisplayHiLo(false);

            //Cards still to guess show their backs until revealed
            if (Index >= index)
                SetCardFaceUp(false, null);
        }

        /// <summary>
        /// Callback for notification of a high card wait for input
        /// </summary>
        private void OnHighCardWaitForInput()
        {
            if (Index != 0)
            {
                SetCardFaceUp(false, null);
                SelectText.gameObject.SetActive(true);
            }
        }

        // Callback for notification of a high card selected input
        private void OnHighCardSelected()
        {
            SelectText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Bust!
        /// </summary>
        private void OnBonusGameLost()
        {
            DisplayHiLo(false);
        }

        /// <summary>
        /// Reset for next empty set of cards (this is used in the Ace/Eight in Bonus game of the video)
        /// </summary>
        private void OnEndBonusGame()
        {
            //turn off Fade Card Shade
            FadeCardShade.SetActive(false);
            DisplayHiLo(false);

            SetCardBack();
            CardTransform.localEulerAngles = Vector3.zero;
            CardFaceUp = false;
        }

        /// <summary>
        /// Plyer won jackpot
        /// </summary>
        private void OnBonusGameJackpot()
        {
            DisplayHiLo(false);
        }

        /// <summary>
        /// Display the HiLo Buttons
        /// </summary>
        /// <param name="display">Display or turn off</param>
        private void DisplayHiLo(bool display)
        {
            HighButton.gameObject.SetActive(display);
            LowButton.gameObject.SetActive(display);
        }

        #endregion

        #region Card Changes

        /// <summary>
        /// Game logic, it's changing the cards that have been flipped over.
        /// Set faces for what was just clicked.
        /// </summary>
        private void OnNewCardsFlipped(List<CardData> hand, List<bool> cardsHeld)
        {
            if (!cardsHeld[Index])
            {
                float cardDelay = 0.0f;

                //look from the start up to card up to see what cards were held. Count only unheld cards
                for (int i = 0; i < Index && i < cardsHeld.Count; i++)
                {
                    if (!cardsHeld[i])
                    {
                        cardDelay += FlipDelay;
                    }
                }

                //If this is a card we want to change, flip over and wait your turn.
                if (CardFaceUp)
                    SetCardFaceUp(false, null, cardDelay);

                SetCardFaceUp(true, hand[Index], 0); //give the faces time to update
            }
            else
            {
                //held cards are ready to go
                if (GameStateManager.CardAnimationComplete != null)
                    GameStateManager.CardAnimationComplete();
            }
        }

        /// <summary>
        /// This function handles setting sprites and visual representation
        /// of the defalt card back.
        /// </summary>
        /// 
        public void SetCardBack()
        {
            UpdateWildOverlay(false);
            UpdateAceEightOverlay(false);

            CardImageFront.sprite = CurCardBack;
            CardImageNum.gameObject.SetActive(false);
        }

        /// <summary>
        /// This function handles setting card values.
        /// What CardData is in this card spot?
        /// </summary>
        public void SetCurCard(CardData card)
        {
            CurCard = card;

            UpdateWildOverlay(card.Wild);

            if (gameTypeManager.CurrentGameType == GameTypeManager.GAMETYPES.AceEightInBonusThreeCardHiLo)
            {
                if ((card.Rank == CardData.RANKS.ACE || card.Rank == CardData.RANKS.EIGHT))
                {
                    UpdateAceEightOverlay(true);
                }
                else
                {
                    UpdateAceEightOverlay(false);
                }
            }
            else
            {
                UpdateAceEightOverlay(false);
            }

            CardImageFront.sprite = CurCardFront;
            CardImageNum.sprite = CurCardNum;
            CardImageNum.gameObject.SetActive(CardImageNum.sprite != null);

        }

        /// <summary>
        /// This is a call back for when new cards come out. This let's us know what thet card is and when it  
        /// has been revealed.
        /// </summary>
        /// <param name="up"></param>
        /// <param name="card">What is the current card telling us that we need to set?</param>
        /// <param name="delay">How long before we flip this card?</param>
        public void SetCardFaceUp(bool up, CardData card, float delay = 0f)
        {

            if(card != null)
                NewCard = card;

            //Only flip if we are not already heading that way
            if (up != CardFaceUp)
            {
                CardFaceUp = up;

                //To keep from flipping a card in another direction before it's started.
                if (!CardFlipInProgress)
                {
                    StartCoroutine(FlipCard(up, delay));
                }
            }
        }

        /// <summary>
        /// Helper function for setting our index
        /// </summary>
        /// <param name="i"></param>
        public void SetIndex(int i)
        {
            _index = i;
        }
        

        #endregion

        #region Coroutines

        /// <summary>
        /// This coroutine controls the rotation for cards.
        ///
        /// Rotates an object about the Y axis
        /// while logically holding its respective
        /// faces up or down. Allows for any initial
        /// rotation and can flip the card completely 
        /// to either face.
        /// </summary>
        private IEnumerator FlipCard(bool up, float delay, bool PlayFlip = true)
        {
            //90 is halfway, 0 is down and 180 is up
            float flipPosition = up ? 90f : 270f;

            // Used to track wether or not we have flipped the card.
            bool cardFlipped = false;

            CardFlipInProgress = true;

            if (delay > 0.0f)
            {
                yield return new WaitForSeconds(delay);
            }

            if (PlayFlip)
            {
                AudioManager.PlaySoundEffectByName(CardFlipAudio);
            }

            //Loop here until we are at our target
            while (up ? CardTransform.localEulerAngles.y < 180 : CardTransform.localEulerAngles.y >= 180)
            {
                //half a flips worth of time, because we literally need 180 degrees
                float AnimPerFrame = 180f / (FlipAnimTime / Time.smoothDeltaTime);

                //If we have crossed the flip position, flip the faces.
                if (!cardFlipped && CardTransform.localEulerAngles.y >= flipPosition)
                {
                    cardFlipped = true;

                    //Order matters
                    if (NewCard != null)
                    {
                        SetCurCard(NewCard);
                        NewCard = null;
                    }

                    //We did not flip up. We are flipping to a card back
                    if (!up)
                    {
                        SetCardBack();
                    }
                    else
                    {
                        SetCurCard(CurCard);
                    }
                }

                //Rotate this frame
                CardTransform.Rotate(new Vector3(0, AnimPerFrame));

                yield return null;
            }

            CardFlipInProgress = false;

            //if we supposed to be up, go up
            //if we supposed to be down, go down
            Vector3 end = CardTransform.localEulerAngles;
            end.y = up ? 180 : 0;

            CardTransform.localEulerAngles = end;

            if (NewCard != null)
            {
                SetCurCard(NewCard);
                NewCard = null;
            }

            //Something has changed since we've been flipping,
            if (CardFaceUp != up)
            {
                //Fire the same process again, but with a delay
                StartCoroutine(FlipCard(CardFaceUp, 5 * FlipDelay));
            }
            else
            {
                //We are totaly done with the flip process, tell all card flippers to stop
                if (GameStateManager.CardAnimationComplete != null)
                    GameStateManager.CardAnimationComplete();
            }
        }

        #endregion

        #region Card Holding

        /// <summary>
        /// Inspector function for clicking the card.
        /// </summary>
        public void OnClick()
        {
            if(GameStateManager.CurrentGameState == GameStateManager.GAME_STATE.WAITING_TO_DRAW)
            {
                if (CardHeld)
                    ReleaseCard();
                else
                    HoldCard();
            }
            else
            {
                if(GameStateManager.CardClicked != null)
                    GameStateManager.CardClicked(_index);
            }
        }

        /// <summary>
        /// Called when the player holds this card
        /// </summary>
        private void HoldCard()
        {
            CardHeld = true;
            HeldText.gameObject.SetActive(true);
            GameStateManager.CardHeld(_index);
            AudioManager.PlaySoundEffectByName(CardHeldAudio);

            StartCoroutine(MoveCard());
        }

        /// <summary>
        /// Called whenever we need to release the held cards (turn over a new hand, etc)
        /// </summary>
        private void ReleaseCard()
        {
            CardHeld = false;
            HeldText.gameObject.SetActive(false);

            if (GameStateManager.CardReleased != null)
                GameStateManager.CardReleased(_index);

            StartCoroutine(MoveCard());
        }

        private IEnumerator MoveCard()
        {
            if (CardInMotion)
                yield break;
            else
                CardInMotion = true;

            float perFrameMotion = HeldOffset * (Time.smoothDeltaTime / HoldAnimTime);
            Vector3 localPos = transform.localPosition;

            while (CurrentOffset != (CardHeld ? HeldOffset : 0))
            {
                if (CardHeld)
                {
                    if (CurrentOffset < HeldOffset)
                        CurrentOffset += perFrameMotion;
                    else
                        CurrentOffset = HeldOffset;
                }
                else
                {
                    if (CurrentOffset > 0)
                        CurrentOffset -= perFrameMotion;
                    else
                        CurrentOffset = 0;
                }

                localPos.y = CurrentOffset;
                transform.localPosition = localPos;

                yield return null;
            }

            CardInMotion = false;
        }

        private void UpdateWildOverlay(bool wild)
        {
            WildOverlay.SetActive(wild);
        }

        public void UpdateAceEightOverlay(bool useOverlay)
        {
            AceEightOverlay.SetActive(useOverlay);
        }

        public void OnHighClicked()
        {
            if(GameStateManager.HiLoButtonClicked != null)
                GameStateManager.HiLoButtonClicked(true);
        }
        public void OnLowClicked()
        {
            if (GameStateManager.HiLoButtonClicked != null)
                GameStateManager.HiLoButtonClicked(false);
        }

        private void OnDestroy()
        {
            //stop all coroutines if we are being destroyed
            StopAllCoroutines();
        }

        #endregion
    }
}
