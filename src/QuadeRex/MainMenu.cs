/*
 * Drives the lobby's game-variant buttons: each button is enabled only when the player's coin
 * balance meets its minimum and, for variants with unlock rules, the required wins have been
 * reached. RefreshMenu runs on enable and again after every database sync. It applies the coin
 * gate first and then the unlock check, which can only keep or remove what the coin gate allowed.
 * Pressing a variant stores the chosen variant and starts an async scene load behind the loading
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using TMPro;

using Random = UnityEngine.Random;

using QuadeRex;
using QuickEngine;
using QuickEngine.Common;
using DoozyUI;

namespace QuadeRex
{
public class MainMenu : MonoBehaviour {
    /// <summary>
    /// Groups the scene objects of one lobby button; the Interactable setter keeps the highlight,
    /// target graphic and extra objects in step with the button's state, and each property looks
    /// its component up on every access.
    /// </summary>
    [Serializable]
    public class MainMenuButton {
        public GameObject _Button;
        public GameObject _ButtonHighlight;
        public GameObject _SourceImage;
        public GameObject _ButtonText;
        public GameObject _UnlockText;
        public GameObject _LockIcon;
        public Color _LockColor;
        public GameObject[] MiscObjects;

        public UIButton Button { get { return _Button.GetComponent<UIButton>(); } }
        protected Image ButtonHighlight { get { return _ButtonHighlight.GetComponent<Image>(); } }
        protected Image SourceImage { get { return _SourceImage.GetComponent<Image>(); } }


        public TextMeshProUGUI UnlockText
        {
            get
            {
                return _UnlockText.GetComponent<TextMeshProUGUI>();
            }
        }

        public bool Interactable {
            get { return Button.Button.interactable; }

            set {
                Button.Button.interactable = value;
                ButtonHighlight.gameObject.SetActive(Button.Button.interactable);

                // transfer control to the non-highlighted button, it has its own sprite asset.
                Button.Button.targetGraphic = Button.Button.interactable ? ButtonHighlight : SourceImage;

                // work around for OnHover animations getting bugged out by the menu scalar & button.enabled.
                SourceImage.gameObject.SetActive(false);
                SourceImage.gameObject.SetActive(true);

                // Extra objects, such as the wheel animation Reset assigns to the Big Spin button,
                // are shown only while the button is interactable.
                for (int i = 0; i < MiscObjects.Length; i++)
                    MiscObjects[i].gameObject.SetActive(Button.Button.interactable);
            }
        }
    }

    [Header("PARAMETERS FOR MAIN MENU METHODS")]
    public int minJacksOrBetter = 100;
    public int minDeucesWild = 200;
    public int minDoubleBonus = 200;
    public int minAcesEights = 300;
    public int minDeucesJokersWild = 300;
    public int minBetBigSpin = 2000;

    [SerializeField]
    MainMenuButton buttonJacksOrBetter;
    [SerializeField]
    MainMenuButton buttonDoubleBonus;
    [SerializeField]
    MainMenuButton buttonDeucesJokersWild;
    [SerializeField]
    MainMenuButton buttonAcesEights;
    [SerializeField]
    MainMenuButton buttonDeucesWild;
    [SerializeField]
    MainMenuButton buttonBigSpin;

    Color cachedDisabledColor;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It wires each button
    /// by its scene object name and its "highlight" and "image" children, and any missing object
    /// throws. Text, unlock label and lock icon are not wired here and still need assigning.
    /// </summary>
    void Reset() {
        GameObject menubtn = GameObject.Find("ButtonJacksOrBetter");
        buttonJacksOrBetter._Button = menubtn;
        buttonJacksOrBetter._ButtonHighlight = menubtn.transform.Find("highlight").gameObject;
        buttonJacksOrBetter._SourceImage = menubtn.transform.Find("image").gameObject;

        menubtn = GameObject.Find("ButtonDeucesWild");
        buttonDeucesWild._Button = menubtn;
        buttonDeucesWild._ButtonHighlight = menubtn.transform.Find("highlight").gameObject;
        buttonDeucesWild._SourceImage = menubtn.transform.Find("image").gameObject;

        menubtn = GameObject.Find("ButtonDoubleBonus");
        buttonDoubleBonus._Button = menubtn;
        buttonDoubleBonus._ButtonHighlight = menubtn.transform.Find("highlight").gameObject;
        buttonDoubleBonus._SourceImage = menubtn.transform.Find("image").gameObject;

        menubtn = GameObject.Find("ButtonAcesAndEights");
        buttonAcesEights._Button = menubtn;
        buttonAcesEights._ButtonHighlight = menubtn.transform.Find("highlight").gameObject;
        buttonAcesEights._SourceImage = menubtn.transform.Find("image").gameObject;

        menubtn = GameObject.Find("ButtonDeucesJokersWild");
        buttonDeucesJokersWild._Button = menubtn;
        buttonDeucesJokersWild._ButtonHighlight = menubtn.transform.Find("highlight").gameObject;
        buttonDeucesJokersWild._SourceImage = menubtn.transform.Find("image").gameObject;

        menubtn = GameObject.Find("ButtonBigSpin");
        buttonBigSpin._Button = menubtn;
        buttonBigSpin._ButtonHighlight = menubtn.transform.Find("highlight").gameObject;
        buttonBigSpin._SourceImage = menubtn.transform.Find("image").gameObject;
        buttonBigSpin.MiscObjects = new GameObject[1] { menubtn.transform.Find("wheelAnimation").gameObject };
    }

    void Awake() {
        // The Jacks or Better button's disabled tint is cached as the normal one, so
        // UpdateButtonTextWinReq can restore it after a lock color was applied.
        cachedDisabledColor = buttonJacksOrBetter.Button.Button.colors.disabledColor;
        // Only these four minimums are copied to GameConstants; Jacks or Better and Big Spin stay
        // local to this component.
        GameConstants.minDeucesWild = minDeucesWild;
        GameConstants.minDoubleBonus = minDoubleBonus;
        GameConstants.minAcesEights = minAcesEights;
        GameConstants.minDeucesJokersWild = minDeucesJokersWild;
    }

    void Start()
    {
        AnalyticsController.instance.LogScreen("Lobby");
    }

    void OnEnable() {
        SocialProfileManager.DatabaseSyncCallbackEvent += RefreshMenu;
        // Refreshes immediately so the buttons reflect the current balance without waiting for the
        // next sync.
        RefreshMenu();
    }

    void OnDisable() {
        SocialProfileManager.DatabaseSyncCallbackEvent -= RefreshMenu;
    }

    public void RefreshMenu() {
        int playerCoins = PlayerManager.Instance.PlayerBalance;
        // For a balance of 250, Jacks or Better, Deuces Wild and Double Bonus pass, while Aces and
        // Eights, Deuces Jokers Wild (300) and Big Spin (2000) fail.
        buttonJacksOrBetter.Interactable = playerCoins >= minJacksOrBetter;
        buttonDoubleBonus.Interactable = playerCoins >= minDoubleBonus;
        buttonDeucesJokersWild.Interactable = playerCoins >= minDeucesJokersWild;
        buttonAcesEights.Interactable = playerCoins >= minAcesEights;
        buttonDeucesWild.Interactable = playerCoins >= minDeucesWild;
        buttonBigSpin.Interactable = playerCoins >= minBetBigSpin;
        // Must follow the coin gate, since the unlock check ANDs with each button's current
        // Interactable value.
        CheckUnlockablesForVariants();

    }

    public void LoadGameplay(int variant) {
        // Needs an enabled LoadingScreenUI subscribed; with none the delegate is null and Invoke
        // throws. The screen is shown before the switch, so it also appears for an unmatched
        // variant, which loads nothing.
        LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent.Invoke();
        switch (variant) {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                // Variants 0 to 4 share the Gameplay scene and are told apart by the stored value;
                // the preference is written only once PlayerPrefsManager reports ready, but
                // PlayerManager is always updated.
                if (PlayerPrefsManager.Ready)
                    PlayerPrefsManager.SetInt("VideoPoker.CurrVariant", variant);
                PlayerManager.Gameplay_CurrVariant = variant;
                SceneLoader.Instance.LoadSceneAsync((int)GameScenes.Gameplay);
                break;

            // Variant 100 opens the Big Spin scene and leaves the stored variant unchanged.
            case 100:
                SceneLoader.Instance.LoadSceneAsync((int)GameScenes.BigSpin);
                break;

            default:
                break;
        }
        PlayerPrefsManager.Save();
    }
  

    #region Video Poker Implementation

    public void OnButtonClick_Moregames() {
        AnalyticsController.instance.LogMenuEvent("Open Menu", "More Games UI");
    }

    protected void CheckUnlockablesForVariants() {

        // Jacks or Better is not checked here, so only the coin gate governs it. A result of zero
        // or less is treated as unlocked, and a positive value is passed on as the win requirement
        // shown on the button.
        int winsReq = -1;

        winsReq = UnlockablesController.Instance.CheckReqState(UnlockablesController.UNLOCKTYPES.deucesjokerwild);
        UpdateButtonTextWinReq(UnlockablesController.UNLOCKTYPES.deucesjokerwild, buttonDeucesJokersWild, winsReq);

        winsReq = UnlockablesController.Instance.CheckReqState(UnlockablesController.UNLOCKTYPES.doublebonus);
        UpdateButtonTextWinReq(UnlockablesController.UNLOCKTYPES.doublebonus, buttonDoubleBonus, winsReq);

        winsReq = UnlockablesController.Instance.CheckReqState(UnlockablesController.UNLOCKTYPES.aceseights);
        UpdateButtonTextWinReq(UnlockablesController.UNLOCKTYPES.aceseights, buttonAcesEights, winsReq);

        winsReq = UnlockablesController.Instance.CheckReqState(UnlockablesController.UNLOCKTYPES.deuceswild);
        UpdateButtonTextWinReq(UnlockablesController.UNLOCKTYPES.deuceswild, buttonDeucesWild, winsReq);

        winsReq = UnlockablesController.Instance.CheckReqState(UnlockablesController.UNLOCKTYPES.bigspin);
        UpdateButtonTextWinReq(UnlockablesController.UNLOCKTYPES.bigspin, buttonBigSpin, winsReq);
    }

    void UpdateButtonTextWinReq(UnlockablesController.UNLOCKTYPES type, MainMenuButton btn, int winsReq) {
        btn._ButtonText.GetComponent<TextMeshProUGUI>().text = winsReq <= 0 ?
                                                                UnlockablesController.Instance.GetString(type, UnlockableData.string_type.unlocked) :
                                                                string.Empty;

        ColorBlock cb = btn.Button.Button.colors;
        // Locked buttons use their own lock color when disabled, and unlocked ones get back the
        // cached default tint.
        cb.disabledColor = winsReq <= 0 ? cachedDisabledColor : btn._LockColor;
        btn.Button.Button.colors = cb;
        // A locked variant is disabled regardless of balance, and an unlocked one keeps whatever
        // the coin gate set.
        btn.Interactable = winsReq <= 0 && btn.Interactable;

        btn.UnlockText.text = string.Empty;
        btn._LockIcon.SetActive(false);

        if (winsReq > 0) {
            // Interactable was forced false above, so the lock icon always shows for a locked
            // variant; for example, a winsReq of 3 fills the unlock text from the win-requirement
            // string with 3.
            btn._LockIcon.SetActive(!btn.Interactable);


            btn.UnlockText.text = UnlockablesController.Instance.GetString(type, UnlockableData.string_type.winrequirements, winsReq);

            btn.UnlockText.gameObject.SetActive(true);
        }

        // Toggling the button off and on re-applies its visuals after the color and state changes.
        btn._Button.SetActive(false);
        btn._Button.SetActive(true);

        // Stores the unlock result in the controller: true exactly when winsReq is zero or less.
        UnlockablesController.Instance.SetUnlockState(type, winsReq <= 0);
    }
    #endregion
}
}
