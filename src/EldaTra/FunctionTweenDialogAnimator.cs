/*
 * Maps tween progress to dialog positions, using an easing curve chosen in the inspector for each
 * of the in and out motions. TweenIn and TweenOut are overrides that receive progress and move
 * along TweenInVector or TweenOutVector. TweenIn starts from the start anchor and TweenOut from
 * the default position, and both keep the motion container's z. ExecuteTween picks the curve for
 * the selected type. The private helpers compute the power, symmetric and overshooting back curves
 * that it uses.
 */
using System;
using UnityEngine;

namespace EldaTra {
    public class FunctionTweenDialogAnimator : BaseTweenDialogAnimator {
        /// <summary>
        /// LINEAR has no case in ExecuteTween and falls to the default, which returns progress
        /// unchanged.
        /// </summary>
        public enum TWEEN_TYPE {
            NO_TWEEN,
            LINEAR,
            QUAD_IN,
            QUAD_OUT,
            QUAD_IN_OUT,
            CUBIC_IN,
            CUBIC_OUT,
            CUBIC_IN_OUT,
            QUART_IN,
            QUART_OUT,
            QUART_IN_OUT,
            BACK_IN,
            BACK_OUT,
            BACK_IN_OUT
        }

        // If you'd like to modify any of the tween functions (To adjust for overshoot, for example), you can edit them here
        private float BackOutModifier = 1.70158f;
        /// <summary>
        /// Overshoot strength for the back curves; a larger value pulls further past the ends. With
        /// power 2, BackIn at progress 0.2 gives 0.04 * (2.70158 * 0.2 - 1.70158), about -0.046, a
        /// small step backwards.
        /// </summary>
        private float BackInModifier = 1.70158f;
        /// <summary>
        /// The in-out variant uses the base overshoot value scaled by 1.525.
        /// </summary>
        private float BackInOutModifier = 1.70158f * 1.525f;

        /// <summary>
        /// What tween type to use for tweening the dialog in.
        ///
        /// Use the editor to set.
        /// </summary>
        [SerializeField]
        private TWEEN_TYPE TweenInType;

        /// <summary>
        /// What tween type to use for tweening the dialog out.
        ///
        /// Use the editor to set.
        /// </summary>
        [SerializeField]
        private TWEEN_TYPE TweenOutType;

        protected override void Awake() {
            base.Awake();
        }

        /// <summary>
        /// Generic tween function. This is how to execute the various easing functions on our progress indicators.
        /// For Examples: Linear, Back-Out, Cubic-In-Out, etc..
        /// </summary>
        /// <param name="type">Type of easing to execute.</param>
        /// <param name="progress">Float value of animation progress (0f - 1f, 0% - 100%);</param>
        /// <returns>How far to tween the animation (0f - 1f, 0% - 100%);</returns>
        protected float ExecuteTween(TWEEN_TYPE type, float progress) {
            // Progress is expected in 0..1. Every curve except NO_TWEEN maps 0 to 0 and 1 to 1,
            // while the back in and back out curves leave that range partway through.
            switch (type) {
                // Returns 0 for any progress, so the dialog stays at the start of the motion until
                // the tween ends: the start anchor when tweening in, the default position when
                // tweening out.
                case TWEEN_TYPE.NO_TWEEN:
                    return 0;
                case TWEEN_TYPE.QUAD_IN:
                    return In(progress, 2);
                case TWEEN_TYPE.QUAD_OUT:
                    return Out(progress, 2);
                case TWEEN_TYPE.QUAD_IN_OUT:
                    return InOut(progress, 2);
                case TWEEN_TYPE.CUBIC_IN:
                    return In(progress, 3);
                case TWEEN_TYPE.CUBIC_OUT:
                    return Out(progress, 3);
                case TWEEN_TYPE.CUBIC_IN_OUT:
                    return InOut(progress, 3);
                case TWEEN_TYPE.QUART_IN:
                    return In(progress, 4);
                case TWEEN_TYPE.QUART_OUT:
                    return Out(progress, 4);
                case TWEEN_TYPE.QUART_IN_OUT:
                    return InOut(progress, 4);
                // Back curves use power 2: a quadratic base multiplied by the overshoot term.
                case TWEEN_TYPE.BACK_IN:
                    return BackIn(progress, 2);
                case TWEEN_TYPE.BACK_OUT:
                    return BackOut(progress, 2);
                case TWEEN_TYPE.BACK_IN_OUT:
                    return BackInout(progress, 2);
                default:
                    return progress;
            }
        }

        /// <summary>
        /// Position of the dialog when tween IN is performed.
        /// This is based on InTweenStartAnchor.
        /// </summary>
        /// <returns>The new position for the dialog.</returns>
        protected override Vector3 TweenIn(float progress) {
            //The new x position is the starting position + the progress value indicating where we should be on the curve * how far we're moving
            float tweenX = InTweenStartAnchor.localPosition.x + ExecuteTween(TweenInType, progress) * TweenInVector.x;

            //Do the same for y
            float tweenY = InTweenStartAnchor.localPosition.y + ExecuteTween(TweenInType, progress) * TweenInVector.y;

            //Format values a Vector3 for moving the dialog along our curve
            return new Vector3(tweenX, tweenY, MotionContainer.localPosition.z);
        }

        /// <summary>
        /// Position of the dialog when tween OUT is performed.
        /// </summary>
        /// <returns>The new position for the dialog.</returns>
        protected override Vector3 TweenOut(float progress) {
            //The new x position is the dialog's starting position (its actual position set in the editor) + the progress value indicating where we should be on the curve * how far we're moving
            float tweenX = DefaultLocalPosition.x + ExecuteTween(TweenOutType, progress) * TweenOutVector.x;

            //Do the same for y
            float tweenY = DefaultLocalPosition.y + ExecuteTween(TweenOutType, progress) * TweenOutVector.y;

            //Format values a Vector3 for moving the dialog along our curve
            return new Vector3(tweenX, tweenY, MotionContainer.localPosition.z);
        }

        /// <summary>
        /// Takes a linear elapsed time value move it along a cubic bezier curve, which has the property that is starts off slow,
        /// speeds up to a steady gait, then slows down at the end.
        /// </summary>
        /// <param name="progress">Elapsed time (For us, this means "distance" tweened away from starting position.</param>
        /// <param name="power">If 4, this is a cubic bezier curve, but that effect becomes more pronounced with higher values.</param>
        /// <returns>The eased time value we'll use to position the dialog.</returns>
        private float InOut(float progress, float power) {
            // Symmetric curve that weighs progress against 1 - progress by the power. At 0.5 it
            // gives 0.5 for any power; with power 2 at 0.25 it gives 0.0625 / (0.0625 + 0.5625) =
            // 0.1, and by symmetry 0.9 at 0.75.
            return (float)(Math.Pow(progress, power) / (Math.Pow(progress, power) + Math.Pow(1d - progress, power)));
        }

        /// <summary>
        /// Takes a linear elapsed time value move it along a bezier curve, which has the property that is starts fast and slows down over time
        /// </summary>
        /// <param name="progress">Elapsed time (For us, this means "distance" tweened away from starting position.</param>
        /// <param name="power">If 4, this is something close to a a cublic bezier curve, but that effect becomes more pronounced with higher values.</param>
        /// <returns>The eased time value we'll use to position the dialog.</returns>
        private float Out(float progress, float power) {
            // Mirror of In about the end point. Abs keeps odd powers correct: with power 3 at 0.5,
            // (-0.5)^3 is -0.125, its absolute value is 0.125, and the result is 0.875; power 2 at
            // 0.5 gives 0.75.
            return 1 - Math.Abs((float)(Math.Pow(progress - 1, power)));
        }

        /// <summary>
        /// Takes a linear elapsed time value move it along a bezier curve, which has the property that is starts off slowly and continues to speed up over time
        /// </summary>
        /// <param name="progress">Elapsed time (For us, this means "distance" tweened away from starting position.</param>
        /// <param name="power">If 2, this is something close to a a quardatic bezier curve, but that effect becomes more pronounced with higher values.</param>
        /// <returns>The eased time value we'll use to position the dialog.</returns>
        private float In(float progress, float power) {
            // Plain power curve, so motion starts slowly: power 2 at 0.5 gives 0.25.
            return (float)Math.Pow(progress, power);
        }

        private float BackIn(float progress, float power) {
            // The second factor is negative while progress is below BackInModifier /
            // (BackInModifier + 1), about 0.63. So the result dips below 0 before rising to
            // exactly 1 at progress 1.
            return In(progress, power) * ((BackInModifier + 1f) * progress - BackInModifier);
        }

        private float BackOut(float progress, float power) {
            // Starts at 1 + 1 * (-2.70158 + 1.70158) = 0 and ends at exactly 1. In between it
            // overshoots: at 0.8 it gives 1 + 0.04 * 1.161264, about 1.046, then settles back.
            return 1 + Math.Abs((float)(Math.Pow(progress - 1, power))) * ((BackOutModifier + 1f) * (progress - 1) + BackOutModifier);
        }

        private float BackInout(float progress, float power) {
            progress *= 2f;
            if (progress < 1f) {
                return .5f * In(progress, power) * ((BackInOutModifier + 1f) * progress - BackInOutModifier);
            }

            return .5f * ((progress -= 2) * (progress) * ((BackInOutModifier + 1) * progress + BackInOutModifier) + 2);
        }
    }
}
