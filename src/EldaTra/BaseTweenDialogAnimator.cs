/*
 * Slides a dialog's MotionContainer in from a start anchor to its resting local position, and
 * later out from that position to an end anchor. Subclasses supply the path shape through TweenIn
 * and TweenOut. Open, Confirm and Cancel only record start times. Update samples the tween every
 * frame, with -1 meaning that phase is idle.
 */
using UnityEngine;

namespace EldaTra
{
    public abstract class BaseTweenDialogAnimator : BaseDialogAnimator
    {
        [SerializeField]
        protected Transform MotionContainer;

        [SerializeField]
        protected Transform InTweenStartAnchor;
        [SerializeField]
        protected Transform OutTweenEndAnchor;

        [SerializeField]
        public float InTweenTime = 0.5f;
        [SerializeField]
        public float OutTweenTime = 0.5f;

        /// <summary>
        /// The resting position, recorded only once by whichever of Awake or Open runs first. Later
        /// calls never overwrite it with a mid-tween position.
        /// </summary>
        protected Vector3 DefaultLocalPosition;

        protected Vector3 TweenInVector;
        protected Vector3 TweenOutVector;

        protected float m_fInStartTime = -1f;
        protected float m_fOutStartTime = -1f;
        private bool defaultPositionSaved = false;

        // Use local positions for dialog because dialogs are children of the UI Canvas 
        // and there's no need to factor world position.

        protected abstract Vector3 TweenIn(float progress);
        protected abstract Vector3 TweenOut(float progress);

        protected virtual void Awake()
        {
            if(!defaultPositionSaved)
            {
                DefaultLocalPosition = MotionContainer.localPosition;
                defaultPositionSaved = true;
            }
            MotionContainer.localPosition = InTweenStartAnchor.localPosition;
            // Example: with the resting position at (0,0), the start anchor at (0,-800) and the
            // end anchor at (0,900), TweenInVector is (0,800) and TweenOutVector is (0,900).
            TweenInVector = DefaultLocalPosition - InTweenStartAnchor.localPosition; 
            TweenOutVector = OutTweenEndAnchor.localPosition - DefaultLocalPosition;
        }

        public override void Open()
        {
            if (!defaultPositionSaved)
            {
                DefaultLocalPosition = MotionContainer.localPosition;
                defaultPositionSaved = true;
            }
            MotionContainer.localPosition = InTweenStartAnchor.localPosition;
            m_fInStartTime = Time.time;
            // A cancel that reached the dialog while it was closed must not close it after this open.
            m_fOutStartTime = -1f;
        }

        public override void Confirm()
        {
            m_fOutStartTime = Time.time;
        }

        public override void Cancel()
        {
            m_fOutStartTime = Time.time;
        }

        protected virtual void Update()
        {
            // The in-tween takes priority over the out-tween. If Cancel arrives 0.2s into a 0.5s
            // open, the out phase waits. On the frame after the open finishes, its elapsed time is
            // already about 0.3s, so it resumes at progress 0.6.
            if (m_fInStartTime >= 0f)
            {
                float elapsedTime = Time.time - m_fInStartTime;
                // A tween time of 0 or less finishes on the first frame without dividing. The
                // completing frame places the dialog at its resting position.
                if (elapsedTime >= InTweenTime)
                {
                    m_fInStartTime = -1f;
                    MotionContainer.localPosition = DefaultLocalPosition;
                    OnOpenAnimationComplete();
                }
                else
                {
                    // Progress passed to TweenIn runs from 0 up to, but not including, 1.
                    MotionContainer.localPosition = TweenIn(elapsedTime / InTweenTime);                    
                }
            }

            else if (m_fOutStartTime >= 0f)
            {
                float elapsedTime = Time.time - m_fOutStartTime;
                if (elapsedTime >= OutTweenTime)
                {
                    m_fOutStartTime = -1f;
                    OnCloseAnimationComplete();
                }
                else
                {
                    MotionContainer.localPosition = TweenOut(elapsedTime / OutTweenTime);
                }
            }
        }
    }
}
