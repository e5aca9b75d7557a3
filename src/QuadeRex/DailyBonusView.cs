/*
 * Shows the daily bonus screen: day reward tiles and friend tier tiles are filled and highlighted,
 * the bonus wheel and the spin and close buttons appear, and a popup shows the total the
 * controller computes. The canvas is hidden in Awake, and PopulateDailyBonusFields must run first
 * because it fills the tile arrays, the cached tiers, the wheel controller and the collect
 * callback that later methods use. A spin press starts the wheel, the controller answers with
 * ShowSpinReward, and collecting credits the balance and starts EndSequenceDailyBonus. That method
 * hides the pieces on timed Invokes and finally restores the HUD.
 */
using DoozyUI;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuadeRex
{
    /// <summary>
    /// Represents all daily bonus / social bonus UIElements
    /// </summary>
    public class DailyBonusView : MonoBehaviour
    {
        [Header("This View Refs")]
        public CanvasGroup ThisCanvas;

        [Header("Daily bonus User Interface Elements")]
        public Transform _DailyBonusRootRef;
        /// <summary>
        /// Prefab cloned per day when useRunTimeInstantiating is set; otherwise the root's existing
        /// children are reused.
        /// </summary>
        public DailyBonusFieldView _DailyBonusRef;
        public VerticalLayoutGroup _DailyBonusLayout;

        [Header("Social Bonus User Interface Elements")]
        public bool useRunTimeInstantiating = false;
        public Transform _DailySocialBonusRootRef;
        public DailyBonusFieldView _DailySocialBonusRef;
        public VerticalLayoutGroup _DailySocialBonusLayout;
        public CanvasGroup _DailySocialBonusCanvasGroup;
        /// <summary>
        /// Shown over the friend tiles while the player is not logged in.
        /// </summary>
        public UIElement _socialLoginPopup;
        public Button _socialLoginButton;
        /// <summary>
        /// Input blocker the controller shows while a login or friend count query is pending.
        /// </summary>
        public GameObject _queryBlocker;

        /// <summary>
        /// Reward popup; its callback is set to SpinButtonOnClickEndSeq, which credits the amount
        /// it receives.
        /// </summary>
        [SerializeField] protected DailyReturnUI _dailyReturnUI;

        /// <summary>
        /// string constants, change those if needed
        /// </summary>
        [Header("String constants")]
        public string DAYSTRING = "DAY ";
        /// <summary>
        /// TextMeshPro sprite tag placed before each bolded amount.
        /// </summary>
        public string COINSTRING = "<sprite=\"goldChipWT\" index=0>";
        public string LOGINSTRING = "LOGIN";
        public string BONUSSTRING = "BONUS";
        public string FRIENDSSTRING = " FRIENDS";
        public string COLLECTSTRING = "COLLECT ";

        /// <summary>
        /// time for delay and other animations
        /// </summary>
        [Header("Time for animations")]
        public float initTime = 0.5f;
        /// <summary>
        /// A tile moves in over initTime plus this step times its index and moves out with half
        /// that step; with the defaults, index 3 moves in over 2 seconds and out over 1.25.
        /// </summary>
        public float timeStepForElement = 0.5f;
        /// <summary>
        /// Delay before the spin and close buttons appear; EndSequenceDailyBonus schedules its
        /// steps at half, one and two times this value.
        /// </summary>
        public float waitTimeForMainElements = 1f;

        /// <summary>
        /// Daily spin
        /// </summary>
        [Header("Wheel Ref")]
        public UIElement DailyWheel;

        [Header("Spin and Close Ref")]
        public UIElement SpinButtonRef;
        public Button SpinButton;
        public TextMeshProUGUI SpinButtonLabel;
        public Button CloseButton;
        public UIElement CloseButtonRef;

        /// <summary>
        /// Taken from DailyWheel's children, or searched for in the scene when DailyWheel is unset.
        /// </summary>
        private BigSpinController _bigSpinController;

        /// <summary>
        /// Indexed like the reward arrays, not by child order.
        /// </summary>
        private DailyBonusFieldView[] _daysFields;
        private DailyBonusFieldView[] _friendFields;

        /// <summary>
        /// Kept so HighLightFriendsView can redo the tier match after login.
        /// </summary>
        private DailyBonusSocialRewards[] cachedSocialRewards;

        /// <summary>
        /// Recreated on each population and called at the end of the sequence.
        /// </summary>
        private TMPro.FastAction CollectCallback;

        void Awake()
        {
            // Starts invisible and not blocking input until the controller populates the view.
            ProcessDailyCanvas(false);
        }

        /// <summary>
        /// Fill the data for UIElements
        /// </summary>
        /// <param name="rewards"></param>
        /// <param name="socialRewards"></param>
        /// <param name="currentDayIndex"></param>
        /// <param name="isLogged"></param>
        /// <param name="friendCount"></param>
        /// <param name="callbackAction"></param>
        public void PopulateDailyBonusFields(int[] rewards, DailyBonusSocialRewards[] socialRewards, int currentDayIndex = 0, bool isLogged = false, int friendCount = 0, System.Action callbackAction = null)
        {
            // Both arrays follow reward order; when the player is logged in socialRewards needs at
            // least one entry, because index 0 is the fallback tile.
            _daysFields = new DailyBonusFieldView[rewards.Length];
            _friendFields = new DailyBonusFieldView[socialRewards.Length];
            cachedSocialRewards = socialRewards;

            bool isfound = false;
            // Walks from the last reward to the first; with static tiles child rewards.Length - i
            // - 1 is used, so for 7 rewards index 6 takes child 0 and index 0 takes child 6, and
            // instantiated clones are parented in that same last-to-first order.
            for (int i = rewards.Length - 1; i >= 0; i--)
            {
                DailyBonusFieldView clone;
                if (useRunTimeInstantiating == true)
                {
                    clone = Instantiate(_DailyBonusRef);
                }
                else
                {
                    clone = _DailyBonusRootRef.transform.GetChild(rewards.Length - i - 1).GetComponent<DailyBonusFieldView>();
                }

                clone.transform.SetParent(_DailyBonusRootRef);
                clone.transform.localScale = Vector3.one;
                // Labels are one-based: index 0 shows DAY 1.
                clone.UpperLabelText.text = DAYSTRING + (i + 1).ToString();
                clone.MainInfoLabelText.text = COINSTRING + "<b>" + rewards[i].ToString() + "</b>";
                clone.UIElement.inAnimations.move.duration = initTime + (timeStepForElement * i);
                clone.UIElement.outAnimations.move.duration = initTime + ((timeStepForElement * i) / 2);

                // Glow is cleared first so a reused tile only glows when it is the current day.
                if (clone.ActiveDayGlowGB != null)
                    clone.ActiveDayGlowGB.SetActive(false);

                // currentDayIndex is the stored bonus day ID; an index outside the array
                // highlights no day.
                if (i == currentDayIndex)
                {
                    clone.DaySpriteBackground.color = clone.ActiveDayColor;
                    if (clone.ActiveDayGlowGB != null)
                        clone.ActiveDayGlowGB.SetActive(true);
                    clone.UIElement.loopAnimations.scale.enabled = true;
                    clone.UIElement.loopAnimations.scale.max = new Vector3(1.075f, 1.075f, 1f);
                }
                // Each tile is hidden immediately here and shown again with its animation further
                // down.
                clone.UIElement.Hide(true);
                _daysFields[i] = clone;
            }

            for (int i = socialRewards.Length - 1; i >= 0; i--)
            {
                DailyBonusFieldView clone;
                if (useRunTimeInstantiating == true)
                {
                    clone = Instantiate(_DailySocialBonusRef);
                }
                else
                {
                    clone = _DailySocialBonusRootRef.transform.GetChild(socialRewards.Length - i - 1).GetComponent<DailyBonusFieldView>();
                }

                clone.transform.SetParent(_DailySocialBonusRootRef);
                clone.transform.localScale = Vector3.one;
                clone.UpperLabelText.text = socialRewards[i].friendscount.ToString() + FRIENDSSTRING + ((socialRewards[i].friendscount > 1) ? "S" : string.Empty);
                clone.MainInfoLabelText.text = COINSTRING + "<b>" + socialRewards[i].reward.ToString() + "</b>";
                clone.UIElement.inAnimations.move.duration = initTime + (timeStepForElement * i);
                clone.UIElement.outAnimations.move.duration = initTime + ((timeStepForElement * i) / 2);

                // Scanning from the highest tier down, the first tier the friend count reaches is
                // highlighted and isfound blocks the rest; with tiers 1, 5 and 10 and 7 friends
                // only the 5 tile lights. A count of 0 or the unfetched -1 never matches.
                if (isLogged == true && friendCount >= socialRewards[i].friendscount && isfound == false && friendCount != 0)
                {
                    clone.DaySpriteBackground.color = clone.ActiveDayColor;
                    if (clone.ActiveDayGlowGB != null)
                        clone.ActiveDayGlowGB.SetActive(true);
                    isfound = true;

                    clone.UIElement.loopAnimations.scale.enabled = true;
                    clone.UIElement.loopAnimations.scale.max = new Vector3(1.075f, 1.075f, 1f);
                }
                clone.UIElement.Hide(true);
                _friendFields[i] = clone;
            }

            // A logged-in player below every tier still gets tile 0 highlighted and relabelled as
            // the login bonus, matching the controller's use of the first tier's reward as the
            // base.
            if (isfound == false && isLogged == true)
            {
                if (_friendFields[0].ActiveDayGlowGB != null)
                    _friendFields[0].ActiveDayGlowGB.SetActive(true);
                _friendFields[0].DaySpriteBackground.color = _friendFields[0].ActiveDayColor;
                _friendFields[0].UpperLabelText.text = LOGINSTRING + " " + BONUSSTRING;
                _friendFields[0].UIElement.loopAnimations.scale.enabled = true;
                _friendFields[0].UIElement.loopAnimations.scale.max = new Vector3(1.075f, 1.075f, 1f);
                _friendFields[0].UIElement.Hide(true);
                _friendFields[0].UIElement.Show(true);
            }

            // The popup is reset to hidden and shown again only for a logged-out player, whose
            // friend tiles are dimmed to half alpha and made non-interactive.
            _socialLoginPopup.Hide(true);
            if (isLogged == false)
            {
                _socialLoginPopup.Show(false);
                _DailySocialBonusCanvasGroup.interactable = false;
                _DailySocialBonusCanvasGroup.alpha = 0.5f;


            }
            else
            {
                _DailySocialBonusCanvasGroup.interactable = true;
                _DailySocialBonusCanvasGroup.alpha = 1f;
            }


            // Plays the in animation for every tile once all labels and highlights are set.
            foreach (var item in _daysFields)
            {
                item.UIElement.Hide(true);
                item.UIElement.Show(false);
            }
            foreach (var item in _friendFields)
            {
                item.UIElement.Hide(true);
                item.UIElement.Show(false);
            }

            if (DailyWheel == null)
            {
                _bigSpinController = FindObjectOfType<BigSpinController>();

            }
            else
            {
                _bigSpinController = DailyWheel.GetComponentInChildren<BigSpinController>();
            }
            // The wheel is shown and the spin listener attached now, but the button itself only
            // appears after waitTimeForMainElements through ShowDailyBonusHud.
            _bigSpinController.ShowBonusWheel();
            SpinButton.onClick.AddListener(SpinButtonOnClickStartSeq);
            Invoke(nameof(ShowDailyBonusHud), waitTimeForMainElements);

            // Hides the HUD banner, utility buttons and drop-down while the bonus screen is up,
            // then makes the canvas visible.
            ProcessHUD(false);
            ProcessDailyCanvas(true);

            // A new FastAction per population drops any callback left from an earlier run.
            CollectCallback = new TMPro.FastAction();
            if (callbackAction != null)
            {
                CollectCallback.Add(callbackAction);
            }
        }

        /// <summary>
        /// Show the reward popup for the total amount
        /// </summary>
        /// <param name="amount"></param>
        public void ShowSpinReward(int amount)
        {
            // Called by the controller with the summed reward; IsDailyReturnReward stays set until
            // SpinButtonOnClickEndSeq clears it on collection.
            _dailyReturnUI.SetWinAmount(amount);
            _dailyReturnUI.Show(0.5f);
            _dailyReturnUI.IsDailyReturnReward = true;
            _dailyReturnUI.DailyReturnRewardCallback = SpinButtonOnClickEndSeq;
        }

        /// <summary>
        /// Start click sequence
        /// </summary>
        protected void SpinButtonOnClickStartSeq()
        {
            // Removes its own listener and disables spin, close and login so the wheel spins once
            // and the screen cannot be left mid-spin; the result reaches the controller through
            // BonusWheel.OnSpinComplete.
            _bigSpinController.StartSpin();
            SpinButton.onClick.RemoveListener(SpinButtonOnClickStartSeq);
            SpinButton.interactable = false;
            CloseButton.interactable = false;
            _socialLoginButton.interactable = false;
            SpinButtonRef.Hide(false);
        }

        /// <summary>
        /// Proceed after spin
        /// </summary>
        protected void SpinButtonOnClickEndSeq(int amount)
        {
            // Clears the reward flag, hides the popup, credits the amount, refreshes the main menu
            // (a MainMenu must exist in the scene) and animates chips from this view to the active
            // balance widget.
            _dailyReturnUI.IsDailyReturnReward = false;
            _dailyReturnUI.Hide();
            BalanceManager.ModifyBalance(amount, false);
            FindObjectOfType<MainMenu>().RefreshMenu();
            BalanceWidget.GetActiveBalanceWidget().OnPlayerAwardedChips(amount, transform, BalanceWidget.GetActiveBalanceWidget().transform);

            // Starts the timed teardown; RemoveAllListeners leaves the spin button without
            // handlers until the next population.
            EndSequenceDailyBonus();
            SpinButton.onClick.RemoveAllListeners();
        }

        protected void ProcessDailyCanvas(bool isavailable)
        {
            // Alpha, interactable and blocksRaycasts change together so a hidden canvas does not
            // catch clicks.
            ThisCanvas.alpha = isavailable ? 1 : 0;
            ThisCanvas.interactable = isavailable;
            ThisCanvas.blocksRaycasts = isavailable;
        }

        /// <summary>
        /// Hide popup
        /// </summary>
        public void HideSocialPopup()
        {
            // Also undoes the dimming applied to the friend tiles for a logged-out player.
            _socialLoginPopup.Hide(false);
            _DailySocialBonusCanvasGroup.interactable = true;
            _DailySocialBonusCanvasGroup.alpha = 1f;
        }

        /// <summary>
        /// highlight friends view on login / logout
        /// </summary>
        /// <param name="friendCount"></param>
        public void HighLightFriendsView(int friendCount)
        {
            // Same tier match as in PopulateDailyBonusFields but without a login check, since it
            // runs after a successful login; it needs that method to have filled _friendFields and
            // cachedSocialRewards.
            bool isfound = false;
            for (int i = cachedSocialRewards.Length - 1; i >= 0; i--)
            {
                if (friendCount >= cachedSocialRewards[i].friendscount && isfound == false && friendCount != 0)
                {
                    _friendFields[i].DaySpriteBackground.color = _friendFields[i].ActiveDayColor;
                    if (_friendFields[i].ActiveDayGlowGB != null)
                        _friendFields[i].ActiveDayGlowGB.SetActive(true);
                    isfound = true;
                    _friendFields[i].UIElement.loopAnimations.scale.enabled = true;
                    _friendFields[i].UIElement.loopAnimations.scale.max = new Vector3(1.075f, 1.075f, 1f);
                    _friendFields[i].UIElement.Hide(true);
                    _friendFields[i].UIElement.Show(true);
                    break;
                }
            }

            // No tier reached, including a count of 0: tile 0 becomes the login bonus tile, as in
            // PopulateDailyBonusFields.
            if (isfound == false)
            {
                _friendFields[0].DaySpriteBackground.color = _friendFields[0].ActiveDayColor;
                _friendFields[0].UpperLabelText.text = LOGINSTRING + " " + BONUSSTRING;
                if (_friendFields[0].ActiveDayGlowGB != null)
                    _friendFields[0].ActiveDayGlowGB.SetActive(true);
                _friendFields[0].UIElement.loopAnimations.scale.enabled = true;
                _friendFields[0].UIElement.loopAnimations.scale.max = new Vector3(1.075f, 1.075f, 1f);
                _friendFields[0].UIElement.Hide(true);
                _friendFields[0].UIElement.Show(true);
            }
        }

        /// <summary>
        /// Call end seq
        /// </summary>
        public void EndSequenceDailyBonus()
        {
            // With waitTimeForMainElements at 1, the buttons hide at 0.5 seconds, the tiles and
            // wheel at 1 second, and the final callback runs at 2 seconds.
            HideSocialPopup();
            Invoke(nameof(HideDailyBonusHud), waitTimeForMainElements / 2);
            Invoke(nameof(HideDailyUIOjbects), waitTimeForMainElements);
            Invoke(nameof(LoadMainMenuCallback), waitTimeForMainElements * 2);
        }

        /// <summary>
        /// Hud part of the game
        /// </summary>
        protected void ShowDailyBonusHud()
        {
            // Shown without the instant flag so the buttons animate in.
            SpinButtonRef.Show(false);
            CloseButtonRef.Show(false);
        }

        /// <summary>
        /// hide hud part
        /// </summary>
        protected void HideDailyBonusHud()
        {
            SpinButtonRef.Hide(false);
            CloseButtonRef.Hide(false);
        }

        /// <summary>
        /// Hide all ui elements
        /// </summary>
        public void HideDailyUIOjbects()
        {
            // Layout groups are switched off so they do not reposition tiles while their out
            // animations play.
            _DailyBonusLayout.enabled = false;
            _DailySocialBonusLayout.enabled = false;

            foreach (var item in _daysFields)
            {
                item.UIElement.Hide(false);
            }

            foreach (var item in _friendFields)
            {
                item.UIElement.Hide(false);
            }

            // Clears the canvas the same way ProcessDailyCanvas(false) does.
            _bigSpinController.HideWheel();
            ThisCanvas.alpha = 0;
            ThisCanvas.interactable = false;
            ThisCanvas.blocksRaycasts = false;
        }

        /// <summary>
        /// Final callback
        /// </summary>
        protected void LoadMainMenuCallback()
        {
            // Runs the collect callback before restoring the HUD; CollectCallback only exists
            // after PopulateDailyBonusFields.
            CollectCallback.Call();
            ProcessHUD(true);
        }

        /// <summary>
        /// Daily bonus HUD part
        /// </summary>
        /// <param name="show"></param>
        private void ProcessHUD(bool show)
        {
            // Banner, utility buttons and drop-down follow show, while the HUD itself is always
            // shown and the balance widget is readjusted.
            HUD.ShowHUDBanner(show);
            HUD.ShowUtilityButtons(show);
            HUD.ShowDropDownElement(show);
            HUD.ShowHUD(true);
            HUD.AdjustHUDBalanceWidget();
        }
    }
}
