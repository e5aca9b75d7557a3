/*
 * Builds the heads-up display at startup by instantiating each assigned prefab under this object.
 * It then exposes static delegates that other code invokes to show or hide the whole HUD, the
 * banner, the dropdown button, the utility buttons and the dropdown menus. Each enabled HUD adds
 * its handlers to those delegates in OnEnable and removes them in OnDisable, so a call only
 * reaches a HUD that is currently enabled. The balance widget's starting position is captured in
 * Awake and later serves as the reference when the dropdown button is shown or hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using DoozyUI;
using UnityEngine.UI;
using QuadeRex;

//custom namespace
namespace QuadeRex
{
    public class HUD : MonoBehaviour
    {
        /// <summary>
        /// These delegates are null whenever no HUD is enabled, so invoking them directly then
        /// throws a NullReferenceException; callers need an enabled HUD or a null check.
        /// </summary>
        public static System.Action<bool> ShowHUD;  //func for hideshow the HUD
        /// <summary>
        /// Reads the dropdown button's current active state, so invoke it after ShowDropDownElement
        /// has changed that state.
        /// </summary>
        public static System.Action AdjustHUDBalanceWidget; // handles adjusting hud balance position when dropdown button is shown/hidden
        public static System.Action<bool> ShowHUDBanner; //func for hideshow sprite banner
        public static System.Action<bool> ShowDropDownElement; // func for dropdown button
        public static System.Action<bool> ShowUtilityButtons; //func for social icons
        public static System.Action ToggleDropMenu; //func for dropdown menu

        //prefabs
        [SerializeField] private GameObject SpriteBannerRef;
        [SerializeField] private GameObject ButtonDropDownRef;
        [SerializeField] private GameObject MenuDropDownRef;
        [SerializeField] private GameObject MenuDropInGameRef;
        [SerializeField] private GameObject BalanceWidgetRef;
        [SerializeField] private GameObject SocialWidgetRef;
        //instantiated hud assets
        private Transform myTransform;
        private UIElement myUIElement;

        private UIElement dropdownelement;
        private UIElement dropdowngameelement;

        [SerializeField] protected RectTransform _hudSpriteObj;
        [SerializeField] protected RectTransform _hudDropDownObj;
        /// <summary>
        /// Starts with any buttons assigned in the Inspector; Awake appends the instantiated social
        /// widget, and ShowUtilityButtonsFunc toggles the whole list together.
        /// </summary>
        [SerializeField] protected List<RectTransform> _hudUtilityButtons;
        protected GameObject _dropdownmenu;
        protected GameObject _dropdowningame;

        protected RectTransform _balanceWidget;

        /// <summary>
        /// Anchored position of the balance widget right after instantiation; AdjustBalanceWidget
        /// either restores it or derives the shifted position from it.
        /// </summary>
        Vector3 vectorBWDefault;

        void Awake()
        {
            myTransform = transform;
            myUIElement = GetComponent<UIElement>();

            //instantiate persistent prefabs
            if (SpriteBannerRef)
            {
                // Passing false keeps the prefab's local layout relative to the HUD instead of
                // preserving its world position, and renaming drops the "(Clone)" suffix Unity
                // adds.
                GameObject obj = GameObject.Instantiate(SpriteBannerRef, myTransform, false);
                obj.name = SpriteBannerRef.name;
                _hudSpriteObj = obj.GetComponent<RectTransform>();
            }

            if (ButtonDropDownRef)
            {
                GameObject obj = GameObject.Instantiate(ButtonDropDownRef, myTransform, false);
                obj.name = ButtonDropDownRef.name;
                _hudDropDownObj = obj.GetComponent<RectTransform>();
            }

            if (MenuDropDownRef)
            {
                _dropdownmenu = GameObject.Instantiate(MenuDropDownRef, myTransform, false);
                _dropdownmenu.name = MenuDropDownRef.name;
                dropdownelement = _dropdownmenu.GetComponent<UIElement>();
            }

            if (MenuDropInGameRef)
            {
                _dropdowningame = GameObject.Instantiate(MenuDropInGameRef, myTransform, false);
                _dropdowningame.name = MenuDropInGameRef.name;
                dropdowngameelement = _dropdowningame.GetComponent<UIElement>();
            }

            if (BalanceWidgetRef)
            {
               GameObject obj = GameObject.Instantiate(BalanceWidgetRef, myTransform, false);
                obj.name = BalanceWidgetRef.name;
                _balanceWidget = obj.GetComponent<RectTransform>();
                vectorBWDefault = _balanceWidget.anchoredPosition;
            }

            if (SocialWidgetRef)
            {
                GameObject obj = GameObject.Instantiate(SocialWidgetRef, myTransform, false);
                obj.name = SocialWidgetRef.name;
                _hudUtilityButtons.Add(obj.GetComponent<RectTransform>());
            }
        }

        void OnEnable()
        {
            ShowHUD += ShowHUDFunc;
            ShowHUDBanner += ShowHUDBannerFunc;
            ShowDropDownElement += ShowDropDownElementFunc;
            ShowUtilityButtons += ShowUtilityButtonsFunc;
            ToggleDropMenu += ToggleDropMenuFunc;
            AdjustHUDBalanceWidget += AdjustBalanceWidget;
        }

        void OnDisable()
        {
            ShowHUD -= ShowHUDFunc;
            ShowHUDBanner -= ShowHUDBannerFunc;
            ShowDropDownElement -= ShowDropDownElementFunc;
            ShowUtilityButtons -= ShowUtilityButtonsFunc;
            ToggleDropMenu -= ToggleDropMenuFunc;
            AdjustHUDBalanceWidget -= AdjustBalanceWidget;
        }


        protected void ShowHUDFunc(bool show)
        {
            if (show)
            {
                myUIElement.Show(true);
            }
            else
            {
                myUIElement.Hide(true);
            }
        }
        protected void ShowHUDBannerFunc(bool show) { _hudSpriteObj.gameObject.SetActive(show); }
        protected void ShowDropDownElementFunc(bool show)
        {
            _hudDropDownObj.gameObject.SetActive(show);
        }
        protected void ShowUtilityButtonsFunc(bool show) { foreach (RectTransform r in _hudUtilityButtons) { r.gameObject.SetActive(show); } }
        
        protected void ToggleDropMenuFunc()
        {
            
            // Compares the active scene with the one named after GameScenes.Gameplay: in gameplay
            // the in-game dropdown toggles, anywhere else the main dropdown does, each one
            // flipping on its own isVisible flag.
            if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName(GameScenes.Gameplay.ToString()))
            {
                if(!dropdowngameelement.isVisible)
                    dropdowngameelement.Show(false);
                else dropdowngameelement.Hide(false);
                
            }
                
            else
            {
                if(!dropdownelement.isVisible)
                    dropdownelement.Show(false);
                else
                    dropdownelement.Hide(false);
            }
        }
        

        protected void AdjustBalanceWidget()
        {
            // Requires both the dropdown button and balance widget prefabs to have been assigned,
            // since neither reference is checked here.
            if(_hudDropDownObj.gameObject.activeSelf)
            {
                _balanceWidget.anchoredPosition = vectorBWDefault;
            }
            else
            {
                
                // With the dropdown button hidden, x moves to 60% of its default and y is kept;
                // for a default x of -200 this gives -200 - (-80) = -120.
                _balanceWidget.anchoredPosition = new Vector2(vectorBWDefault.x - (vectorBWDefault.x * 0.4f), vectorBWDefault.y);
            }

        }

        public void PressLogin()
        {
            Debug.Log("HUD:PressLogin");
        }
    }
}
