/*
 * Shows the player's balance as text and plays a particle chip effect that travels between two
 * points. Each enabled widget registers in a shared static list and subscribes to BalanceManager's
 * snap, roll and set events. A snap shows BalanceManager.CurrentBalance at once. A roll counts the
 * shown number toward the new value one step per frame, then settles on CurrentBalance. Every
 * balance event also stops the particle effect and any running chip coroutine, because both
 * animations run as coroutines on the same widget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine;

namespace QuadeRex
{
    public class BalanceWidget : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance and kept in enable order, so index 0 is the earliest widget
        /// that is still enabled.
        /// </summary>
        static List <BalanceWidget> _balanceWidgets = new List <BalanceWidget> ();

        /// <summary>
        /// When true, RollUpSpeed is recomputed at the start of each roll so that the roll lasts
        /// about RollUpTime seconds.
        /// </summary>
        [SerializeField] bool UseFixedRollUpTime;

        /// <summary>
        /// Amount added per frame during a roll; it is truncated to an int when applied.
        /// </summary>
        [SerializeField] float RollUpSpeed = 100f;

        [SerializeField] float RollUpTime = 0.5f;

        [SerializeField] TextMeshProUGUI  TextBalance;

        /// <summary>
        /// Value currently on screen; it lags BalanceManager.CurrentBalance during a roll, and
        /// every roll starts from it.
        /// </summary>
        int DisplayedBalance;

        [Header ("HUD Widget Chips Animation")]
        public Transform        DefaultSourcePosition;
        public Transform        DefaultDestinationPosition;
        public UIEffect         ChipEffect;
        public float            AnimationTime;

        protected Vector3       fromPos;
        protected Vector3       toPos;

        /// <summary>
        /// Returns null when no widget is enabled.
        /// </summary>
        public static BalanceWidget GetActiveBalanceWidget()
        {
            if (_balanceWidgets.Count > 0)
            {
                return _balanceWidgets [0];
            } else
            {
                return null;
            }
        }

        public static BalanceWidget [] GetActiveBalanceWidgets()
        {
            // Returns a copy, so callers can iterate while widgets enable or disable.
            return _balanceWidgets.ToArray();
        }

        void OnEnable()
        {
            _balanceWidgets.Add(this);
            BalanceManager.SnapUpdateBalance += OnSnapUpdateBalance;
            BalanceManager.RollUpdateBalance += OnRollUpdateBalance;
            BalanceManager.BalanceSet += OnSnapUpdateBalance;
            // The snap handler ignores its argument, so this just shows the current balance
            // immediately.
            OnSnapUpdateBalance(0);
        }

        void OnDisable()
        {
            // Stopping here keeps a half-finished roll or chip flight from resuming when the
            // widget is enabled again.
            Stop();

            StopAllCoroutines();
            _balanceWidgets.Remove(this);

            BalanceManager.SnapUpdateBalance -= OnSnapUpdateBalance;
            BalanceManager.RollUpdateBalance -= OnRollUpdateBalance;
            BalanceManager.BalanceSet -= OnSnapUpdateBalance;
        }

        void OnDestroy()
        {
            // List.Remove returns false with no effect when OnDisable has already removed this
            // widget.
            _balanceWidgets.Remove(this);
        }

        string FormatBalance(int value)
        {
            return string.Format("{0:N0}", value);
        }

        void UpdateBalance(int amount)
        {
            if (TextBalance != null)
            {
                // Does nothing when no label is assigned.
                TextBalance.SetText(amount.ToScoringFormatNoK());
            }
        }

        /// <summary>
        /// Ignores the modification and reads the authoritative balance directly.
        /// </summary>
        void OnSnapUpdateBalance (int modification)
        {
            Stop();
            StopAllCoroutines();
            DisplayedBalance = BalanceManager.CurrentBalance;
            UpdateBalance(DisplayedBalance);
        }

        void OnRollUpdateBalance (int modification)
        {
            Stop();
            StopAllCoroutines();
            // Starts from DisplayedBalance, so a roll that interrupts another continues from
            // wherever the number had stopped.
            StartCoroutine(RollUpBalance(DisplayedBalance, modification));
        }

        IEnumerator RollUpBalance(int startingBalance, int modification)
        {
            int targetBalance = startingBalance + modification;

            if (UseFixedRollUpTime)
            {
                // Example: modification 500, smoothDeltaTime 0.02 s (50 fps), RollUpTime 0.5 gives
                // 500 / (50 * 0.5) = 20 per frame, about 25 frames.
                RollUpSpeed = modification / ((1 / Time.smoothDeltaTime) * RollUpTime);
            }

            // With a modification of 0, both tests fail at the start, so the loop never runs.
            while (modification > 0 ? DisplayedBalance < targetBalance : DisplayedBalance > targetBalance)
            {
                int step = (int)RollUpSpeed;
                // A speed that truncates to 0, such as 0.7, falls back to one unit in the sign of
                // modification, so the count still moves.
                DisplayedBalance += step != 0 ? step : Math.Sign(modification);
                UpdateBalance(DisplayedBalance);
                yield return null;
            }

            // Corrects any overshoot. Example: 1000 plus 50 in steps of 20 shows 1020, 1040 and
            // 1060, then lands on CurrentBalance.
            DisplayedBalance = BalanceManager.CurrentBalance;
            UpdateBalance(DisplayedBalance);

            yield break;
        }

        public void OnPlayerAwardedChips (int chipsAwarded, Transform start, Transform end = null)
        {  
            // Zero or negative awards play nothing, and null transforms fall back to the defaults.
            if (chipsAwarded > 0)
            {
                Play((start != null ? start : DefaultSourcePosition), (end != null ? end : DefaultDestinationPosition));
            }
        }

        public void Play(Transform source, Transform destination)
        {
            Stop();
            SetPositions(source, destination);
            StartCoroutine(AnimateChip(ChipEffect.GetComponent <RectTransform>(), AnimationTime));
        }

        IEnumerator AnimateChip(RectTransform chip, float duration)
        {
            //Play particle
            ChipEffect.targetParticleSystem.Play(true);

            //Set position of chip IMG to orginAnim & get offset form destination
            chip.position = fromPos;
            Vector3 offsetStartPosition = chip.position;
            Vector3 directionVec = toPos - offsetStartPosition;

            float easedProgress = 0.0f;
            float time = 0.0f;
            while (true)
            {
                //progressbar keeps to edit Animation
                time += Time.deltaTime;
                if (time >= AnimationTime)
                {
                    break;
                }
                // The ratio runs from 0 toward 1 over AnimationTime.
                easedProgress = CalculateProgress((time / AnimationTime));
                chip.position = offsetStartPosition + ScaleVector(directionVec, easedProgress);
                yield return null;
            }

            //Stop particle
            ChipEffect.targetParticleSystem.Stop(true);
        }

        public void Stop()
        {
            ChipEffect.targetParticleSystem.Stop(true);
            // Parks the effect at the world origin between flights.
            ChipEffect.transform.position = Vector3.zero;
        }

        Vector3 ScaleVector(Vector3 vec, float scalar)
        {
            vec.x = vec.x * scalar;
            vec.y = vec.y * scalar;
            vec.z = vec.z * scalar;
            return vec;
        }

        /// <summary>
        /// Ease-out curve 1 - (t - 1)^2. For example, t = 0 gives 0, t = 0.5 gives 0.75 and t = 1
        /// gives 1.
        /// </summary>
        float CalculateProgress(float input)
        {
            return 1.0f - Math.Abs((float)Math.Pow((input - 1.0f), 2));
        }

        /// <summary>
        /// Copies world positions now, so moving either transform later does not change a flight
        /// already running.
        /// </summary>
        protected void SetPositions (Transform fromTrans, Transform toTrans)
        {
            fromPos = fromTrans.position;
            toPos = toTrans.position;
        }
        
    }
}
