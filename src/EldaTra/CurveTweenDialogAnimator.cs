/*
 * Shapes the slide motion with per-axis AnimationCurves, mapping tween progress to a fraction of
 * the in or out travel vector. Z is left unchanged.
 */
using UnityEngine;

namespace EldaTra
{
    public class CurveTweenDialogAnimator : BaseTweenDialogAnimator
    {
        public AnimationCurve InXCurve;
        public AnimationCurve InYCurve;
        public AnimationCurve OutYCurve;
        public AnimationCurve OutXCurve;

        protected override Vector3 TweenIn(float progress)
        {
            // A curve value of 0 means the start anchor and 1 means the resting position, so
            // values above 1 overshoot. Example: with the start y at -800, TweenInVector.y at 800
            // and InYCurve(0.5) returning 0.8, the result is y = -800 + 640 = -160.
            return new Vector3(InTweenStartAnchor.localPosition.x + InXCurve.Evaluate(progress) * TweenInVector.x,
                InTweenStartAnchor.localPosition.y + InYCurve.Evaluate(progress) * TweenInVector.y,
                MotionContainer.localPosition.z); 
        }

        protected override Vector3 TweenOut(float progress)
        {
            // This measures from the resting position toward the end anchor, so a value of 1
            // reaches OutTweenEndAnchor.
            return new Vector3(DefaultLocalPosition.x + OutXCurve.Evaluate(progress) * TweenOutVector.x,
                  DefaultLocalPosition.y + OutYCurve.Evaluate(progress) * TweenOutVector.y,
                  MotionContainer.localPosition.z);
        }
    }
}
