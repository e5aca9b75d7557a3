/*
 * Builds and runs the wheel screen in one of two modes. In the Big Spin scene it adds a paid start
 * button, a close button and a result panel. In any other scene it runs as Bust Out, with only the
 * wheel and fanfare and no fee. Awake clones the prefabs as children and caches their components,
 * then Start slides the buttons in and enables start only if the balance covers the fee. Pressing
 * spin deducts the fee, hides the buttons and asks BonusWheel to spin. The wheel's completion
 * event then shows the fanfare and, in Big Spin, the result panel with the win.
 */
using System.Collections;
using DG.Tweening;
using DoozyUI;
using QuickEngine.Common;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace QuadeRex
{
    public class BigSpinController : MonoBehaviour
    {
        [SerializeField] GameObject BigSpinBackground;
        [SerializeField] GameObject BigSpinForeground;
        [SerializeField] GameObject BonusWheelRef;
        [SerializeField] GameObject WinFanfareRef;
        [SerializeField] GameObject ButtonStartRef;
        [SerializeField] GameObject ButtonCloseRef;
        [SerializeField] GameObject BigSpinUIRef;

        Transform           myTransform;
        BonusWheel          bonusWheel;
        UIButton            buttonStart;
        UIButton            buttonClose;
        UIElement           bigSpinUI;
        DailyReturnUI       dailyReturnComp;
        WheelFanfare        winFanfare;
        
        /// <summary>
        /// Deducted on every spin; 0 in Bust Out.
        /// </summary>
        int                 EntryFee;
        int                 WinAmt;
        /// <summary>
        /// True whenever the active scene's build index is not the BigSpin scene's.
        /// </summary>
        bool                isBustOut;
        // Awake is called when the script instance is being loaded.
        // Use this for initialization
        void Awake()
        {
            myTransform = transform;

            isBustOut = (SceneManager.GetActiveScene().buildIndex != (int)GameScenes.BigSpin);
            EntryFee = (isBustOut ? 0 : GameConstants.BigSpinCost); // No entry fee for Bust Out

            if (BonusWheelRef)
            {
                // worldPositionStays false keeps the prefab's local layout under this object.
                GameObject clone = Instantiate(BonusWheelRef, myTransform, false);
                clone.name = BonusWheelRef.name;
                bonusWheel = clone.GetComponent<BonusWheel>();
                // Must follow the clone; in Bust Out this also parks the wheel off screen above.
                bonusWheel.AdjustWheel(isBustOut);
            }

            // Start, close and result UI exist only in Big Spin. In Bust Out these fields stay
            // null; only the null-checked show and hide methods touch them there.
            if (ButtonStartRef && !isBustOut)
            {
                DoozyUI.UIButton instance;
                GameObject clone = Instantiate(ButtonStartRef, myTransform, false);
                clone.name = ButtonStartRef.name;
                instance = clone.GetComponent<DoozyUI.UIButton>();
                // Shows a sprite tag and the formatted fee, or nothing when the fee is 0.
                instance.GetComponentInChildren<TextMeshProUGUI>().SetText(EntryFee > 0 ? "<sprite=0> " + EntryFee.ToScoringFormatNoK() : string.Empty);
                instance.OnClick.AddListener(() => { PressSpin(); });
                buttonStart = instance;
            }

            if (ButtonCloseRef && !isBustOut)
            {
                GameObject clone = Instantiate(ButtonCloseRef, myTransform, false);
                clone.name = ButtonCloseRef.name;
                buttonClose = clone.GetComponent<DoozyUI.UIButton>();

                buttonClose.OnClick.AddListener(() => { PressClose(); });
            }

            if (BigSpinUIRef && !isBustOut)
            {
                GameObject clone = Instantiate(BigSpinUIRef, myTransform, false);
                clone.name = BigSpinUIRef.name;
                bigSpinUI = clone.GetComponent<DoozyUI.UIElement>();
                dailyReturnComp = clone.GetComponent<DailyReturnUI>();
            }

            if (WinFanfareRef)
            {
                GameObject clone = Instantiate(WinFanfareRef, myTransform, false);
                clone.name = WinFanfareRef.name;
                winFanfare = clone.GetComponent<WheelFanfare>();
            }

            // Both objects must be assigned, since they are used without a null check.
            BigSpinBackground.gameObject.SetActive(!isBustOut);
            BigSpinForeground.gameObject.SetActive(!isBustOut);
        }

        void Start()
        {
            PerformIntroSequence();
        }

        void PerformIntroSequence()
        {
            if (isBustOut == true)
            {
                // Lets this canvas use its own sorting order so the wheel draws above other UI;
                // requires a Canvas on this object.
                GetComponent<Canvas>().overrideSorting = true;
            }
            else
            {
                AnalyticsController.instance.LogScreen(isBustOut == true ? "Bust Out" : "Big Spin" );
                RefreshUI();
            }

            ShowButtons();
        }

        void RefreshUI()
        {
            // Example: a balance of 900 against a fee of 1000 leaves the button disabled.
            if (GenericSingleton<PlayerManager>.Instance.PlayerBalance >= EntryFee )
            {
                buttonStart.Interactable = true;
            } else
            {
                buttonStart.Interactable = false;
            }
        }

        void ShowButtons()
        {
            if (buttonClose)
            {
                buttonClose.RectTransform.DOAnchorPosY(-15f, 1f).SetEase(Ease.InOutBack);
            }

            if (buttonStart)
            {
                // The third argument snaps the tweened position to whole numbers.
                buttonStart.RectTransform.DOAnchorPosY(0f, 1f, true).SetEase(Ease.InOutBack);
            }
        }

        void HideButtons()
        {
            if (buttonClose)
            {
                // Moves far past the screen edges; ShowButtons brings them back by anchored
                // position.
                buttonClose.RectTransform.DOLocalMoveY(2000f, 1f).SetEase(Ease.InOutBack);
            }

            if (buttonStart)
            {
                buttonStart.RectTransform.DOLocalMoveY(-1000f, 1f).SetEase(Ease.InOutBack);
            }
        }

        public void PressSpin()
        {
            Debug.Log("BigSpingController::PressSpin");

            // Remove cost of big spin
            GenericSingleton<PlayerManager>.Instance.PlayerBalance -= EntryFee;
            if (buttonStart)
            {
                // Blocks a second press, which would charge again while the wheel turns.
                buttonStart.Interactable = false;
            }

            HideButtons();
            StartSpin();
        }

        public void PressClose()
        {
            Debug.Log("BigSpingController::PressClose");

            // show loading screen
            if (LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent != null)
            {
                LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent();
            }

            Singleton<SceneLoader>.Instance.LoadSceneAsync(GameScenes.MainMenu.ToString());
        }

        void OnEnable()
        {
            // These static events forward to WheelSpinner's, and OnDisable removes the same
            // handlers so a disabled controller stops reacting.
            BonusWheel.OnSpinStarted += BonusWheel_OnSpinStarted;
            BonusWheel.OnSpinComplete += BonusWheel_OnSpinComplete;
        }

        void BonusWheel_OnSpinComplete(WheelSpinner.SpinResultData obj)
        {
            StartCoroutine(BonusWheel_OnSpinCompleteSeq((int)obj.WinAmount));
        }

        IEnumerator BonusWheel_OnSpinCompleteSeq(int winamount)
        {
            // Counts as a big win when the amount reaches the trigger; the amount text is shown
            // only in Bust Out, which has no result panel.
            winFanfare.SetFanfareEvent((winamount >= GameConstants.BigWinTriggerAmount), isBustOut ? winamount.ToScoringFormatNoK() : string.Empty);
            winFanfare.ShowFanfare();

            if (isBustOut == false)
            {
                dailyReturnComp.SetWinAmount(winamount);
                VeilManager.ShowVeilForced();

                // Lets the veil appear before the result panel slides in.
                yield return new WaitForSeconds(0.1f);

                bigSpinUI.Show();
            }

            yield return 0;
        }

        void BonusWheel_OnSpinStarted(WheelSpinner.SpinResultData obj)
        {
            // Also hides the buttons for spins not started through PressSpin.
            HideButtons();
        }

        void OnDisable()
        {
            BonusWheel.OnSpinStarted -= BonusWheel_OnSpinStarted;
            BonusWheel.OnSpinComplete -= BonusWheel_OnSpinComplete;
        }

        public void ShowWheel()
        {
            bonusWheel.ShowWheel();
            // Runs PressSpin by name 1.5 s later, after the 1 s slide, so showing the wheel leads
            // to an automatic spin.
            Invoke ("PressSpin", 1.5f);
            AnalyticsController.instance.LogScreen(isBustOut ? "Bust Out" : "Big Spin");
        }

        public void HideWheel()
        {
            winFanfare.HideFanfare();
            bonusWheel.HideWheel();
        }

        public void ShowBonusWheel()
        {
            // Passing true skips the veil once the slide ends.
            bonusWheel.ShowWheel(true);
        }

        public void StartSpin()
        {
            if (bonusWheel)
            {
                bonusWheel.InitiateSpin();
            }
            else
            {
                Debug.Log("No reference to BonusWheel WTF!");
            }
        }

   }
}
