/*
 * Assembles the wheel from prefab parts cloned as children (spinner, lights, centre cap and
 * ticker), and republishes the spinner's static start and complete events under its own name.
 * After Awake, the owner calls AdjustWheel to pick the Bust Out or Big Spin look. ShowWheel and
 * HideWheel then slide the wheel vertically and toggle the veil, and InitiateSpin hands the spin
 * to the spinner.
 */
using DG.Tweening;
using UnityEngine;

namespace QuadeRex
{
    public class BonusWheel : MonoBehaviour
    {
        [Header("References to the Wheel BG Objects")]
        [Space]
        [SerializeField]
        GameObject WheelBackground;
        [SerializeField] GameObject WheelGlowBigSpin;
        [SerializeField] GameObject WheelGlowBustOut;

        [Header("References to the Wheel Parts Obejcts")]
        [Space]
        [SerializeField] GameObject WheelTickerRef;
        [SerializeField] GameObject WheelSpinnerRef;
        [SerializeField] GameObject WheelLightsRef;
        [SerializeField] GameObject CenterCapRef;

        Transform       myTransform;
        RectTransform   rectTransform;

        LightAnimator   wheelLights;
        WheelSpinner    wheelSpinner;
        WheelTicker     wheelTicker;

        /// <summary>
        /// The add and remove accessors work directly on WheelSpinner's static event, so handlers
        /// subscribed here live in the spinner's list.
        /// </summary>
        public static event System.Action<WheelSpinner.SpinResultData> OnSpinComplete
        {
            add
            {
                WheelSpinner.OnSpinComplete += value;
            }
            remove
            {
                WheelSpinner.OnSpinComplete -= value;
            }
        }

        public static event System.Action<WheelSpinner.SpinResultData> OnSpinStarted
        {
            add
            {
                WheelSpinner.OnSpinStarted += value;
            }
            remove
            {
                WheelSpinner.OnSpinStarted -= value;
            }
        }

        void Awake()
        {
            myTransform = this.transform;
            rectTransform = GetComponent<RectTransform>();

            if (WheelSpinnerRef)
            {
                GameObject clone = Instantiate(WheelSpinnerRef, myTransform, false);
                clone.name = WheelSpinnerRef.name;
                wheelSpinner = clone.GetComponent<WheelSpinner>();
            }

            if (WheelLightsRef)
            {
                GameObject clone = Instantiate(WheelLightsRef, myTransform, false);
                clone.name = WheelLightsRef.name;
                wheelLights = clone.GetComponent<LightAnimator>();
            }

            if (CenterCapRef)
            {
                GameObject clone = Instantiate(CenterCapRef, myTransform, false);
                clone.name = CenterCapRef.name;
            }

            if (WheelTickerRef)
            {
                GameObject clone = Instantiate(WheelTickerRef, myTransform, false);
                clone.name = WheelTickerRef.name;
                // Moved last among its siblings so the ticker draws over the spinner, lights and
                // cap.
                clone.transform.SetAsLastSibling();
                wheelTicker = clone.GetComponent<WheelTicker>();
            }

        }

        void Start()
        {
            // Runs after every Awake, so the lights have been built before the chase starts.
            wheelLights.StartLightAnimation();
        }

        /// <summary>
        /// Needs Awake to have run, because it uses the spinner clone; Instantiate of an active
        /// prefab runs Awake before returning.
        /// </summary>
        public void AdjustWheel(bool isbustout)
        {
            wheelSpinner.InitSpinner(isbustout);
            WheelBackground.SetActive(!isbustout);

            WheelGlowBigSpin.SetActive(!isbustout);
            WheelGlowBustOut.SetActive(isbustout);

            // Bust Out parks the wheel at y 1200, the same height HideWheel uses, so ShowWheel
            // slides it down to 0; Big Spin keeps its current position.
            rectTransform.anchoredPosition3D = isbustout ? new Vector3(0f, 1200f, 0f) : rectTransform.anchoredPosition3D;

        }
        public void ShowWheel(bool noVeil = false)
        {
            // The veil appears only after the slide finishes, unless noVeil is set.
            rectTransform.DOAnchorPosY(0f, 1f).OnComplete(() => { if (!noVeil) { VeilManager.ShowVeilForced(); } });
        }

        public void HideWheel()
        {
            // The veil is removed as soon as the slide starts.
            rectTransform.DOAnchorPosY(1200f, 1f).OnStart(() => { VeilManager.HideVeilForced(); });
        }

        public void InitiateSpin()
        {
            Debug.Log("BonusWheel::InitiateSpin");
            wheelSpinner.SpinWheel();
        }
    }
}
