/*
 * Lays out NumberOfLights copies of a light prefab evenly on a circle around this object and runs
 * a chase over them. LitLightCount coroutines each walk the ring from evenly spaced starting
 * lights, turning on one light every LightDelay seconds. A spin start halves the delay and a spin
 * completion doubles it again, restarting the chase each time. PlayingAnimation is the shared flag
 * the coroutines poll. Clearing it lets them end on their next frame, and StopLightAnimation also
 * stops them and turns every light off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuadeRex
{
    /// <summary>
    /// Dynamically inits and manages wheel lights
    /// </summary>
    [RequireComponent (typeof(RectTransform))]
    public class LightAnimator : MonoBehaviour
    {
        [SerializeField] float Radius = 88f;
        [SerializeField] int NumberOfLights = 36;

        [Header("Light Creation Settings")]
        [SerializeField] GameObject LightRef;

        [Header("Light Animation Settings")]
        [SerializeField] int LitLightCount = 4;
        [SerializeField] float FadeTime = 0.5f;
        [SerializeField] float LightDelay = 0.125f;

        Transform myTransform;
        WheelLight[] lights;
        bool PlayingAnimation;

        void Awake()
        {
            myTransform = this.transform;

            lights = new WheelLight[NumberOfLights];
            // Example: 36 lights gives 10 degrees between neighbours.
            float degree = 360f / NumberOfLights;
            for (int i = 0; i < NumberOfLights; i++)
            {
                GameObject lightObject = Instantiate(LightRef, myTransform, false);
                lightObject.name = LightRef.name + i;

                //SET LIGHT POSITION ON CIRCLE
                float theta = degree * i * Mathf.Deg2Rad;
                Vector3 lightPosition = new Vector3();
                lightPosition.x = Mathf.Cos(theta) * Radius;
                lightPosition.y = Mathf.Sin(theta) * Radius;
                // Keeps the prefab's own depth.
                lightPosition.z = lightObject.transform.localPosition.z;
                lightObject.transform.localPosition = lightPosition;

                lights[i] = lightObject.GetComponent<WheelLight>();
            }
        }

        void OnEnable()
        {
            BonusWheel.OnSpinStarted += BonusWheel_OnSpinStarted;
            BonusWheel.OnSpinComplete += BonusWheel_OnSpinComplete;
        }

        void OnDisable()
        {
            BonusWheel.OnSpinStarted -= BonusWheel_OnSpinStarted;
            BonusWheel.OnSpinComplete -= BonusWheel_OnSpinComplete;
        }

        void BonusWheel_OnSpinComplete(WheelSpinner.SpinResultData obj)
        {
            StopLightAnimation();
            // Undoes the halving made at spin start, for example 0.125 to 0.0625 and back to
            // 0.125, as long as each start is followed by a completion.
            LightDelay *= 2f;
            StartLightAnimation();
        }

        void BonusWheel_OnSpinStarted(WheelSpinner.SpinResultData obj)
        {
            StopLightAnimation();
            LightDelay /= 2f;
            StartLightAnimation();
        }

        public void StartLightAnimation()
        {
            // Stops a second call from launching duplicate chase coroutines.
            if (!PlayingAnimation)
            {
                PlayingAnimation = true;

                if (lights != null && lights.Length > 0)
                {
                    StartLightCoroutines();
                }   
                else
                {
                    // Covers a call made before Awake has built the lights.
                    StartCoroutine(WaitForLightsToInit());
                }
            }
        }

        /// <summary>
        /// Clears the flag only, so the chase coroutines end on their next frame without turning
        /// any light off.
        /// </summary>
        public void FadeLightAnimation()
        {
            PlayingAnimation = false;
        }

        public void StopLightAnimation()
        {
            StopAllCoroutines();
            PlayingAnimation = false;
            if (lights != null)
            {
                for (int i = 0; i < lights.Length; i++)
                {
                    lights[i].LightOff();
                }
            }
        }

        void StartLightCoroutines()
        {
            // Integer spacing between chase heads. Example: 36 lights and 4 heads gives 9, so the
            // heads start at 0, 9, 18 and 27; more heads than lights gives 0, and no chase starts.
            int divFactor = lights.Length / LitLightCount;
            if (divFactor > 0)
            {
                for (int i = 0; i < LitLightCount; i++)
                {
                    // I am trawling through lights sequentially.
                    // the loop should call it 4 times and the offset should be even
                    StartCoroutine(PlayLights(i * divFactor, LightDelay));
                }
            }
        }

        /// <summary>
        /// Plays the lights. After every delay it lights up the next light
        /// </summary>
        /// <param name="startIndex">Index of the first light.</param>
        /// <param name="delay">Delay between lights.</param>
        IEnumerator PlayLights(int startIndex, float delay)
        {
            int index = startIndex;
            // Starting at MaxValue makes the first light turn on in the first frame.
            float time = float.MaxValue;
            while (PlayingAnimation)
            {
                // At most one light per frame, so a delay shorter than a frame advances one light
                // per frame; leftover time is dropped when it resets.
                if (time >= delay)
                {
                    time = 0.0f;

                    // Turn on the light and move to the next one
                    lights[index].FadeTime = FadeTime;
                    lights[index].LightOn();
                    if (++index >= lights.Length)
                    {
                        index = 0;
                    }
                }

                time += Time.deltaTime;
                yield return null;
            }
        }

        IEnumerator WaitForLightsToInit()
        {
            // Exits without starting anything if the animation is stopped while waiting.
            while (PlayingAnimation)
            {
                if (lights != null && lights.Length > 0)
                {
                    StartLightCoroutines();
                    yield break;
                }

                yield return null;
            }   
        }
    }
}
