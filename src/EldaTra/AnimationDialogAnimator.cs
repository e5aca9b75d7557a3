/*
 * Drives a dialog's open, confirm and cancel transitions by firing Animator triggers whose names
 * are set in the inspector. Each trigger name is hashed once and cached, and the Animator is
 * looked up lazily. The intro and outro state behaviours call back into the two completion
 * methods. Those hand control to the base class, so the dialog is marked opened or disabled only
 * after the matching animation state has finished.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EldaTra {
    [RequireComponent(typeof(Animator))]
    public class AnimationDialogAnimator : BaseDialogAnimator {
        [SerializeField]
        private string CancelTrigger;

        [SerializeField]
        private string ConfirmTrigger;

        [SerializeField]
        private string OpenTrigger;

        private Animator m_anim;

        /// <summary>
        /// Zero marks a hash not yet computed, and the matching property fills it on first use, so
        /// changing a trigger name after that first use has no effect.
        /// </summary>
        private int m_cancelHash = 0;

        private int m_confirmHash = 0;

        private int m_openHash = 0;

        /// <summary>
        /// Cached on first access; RequireComponent ensures an Animator is on this object for
        /// GetComponent to find.
        /// </summary>
        private Animator Anim {
            get {
                if (m_anim == null) {
                    m_anim = GetComponent<Animator>();
                }

                return m_anim;
            }
        }

        /// <summary>
        /// The animation cancel trigger hash.
        /// Perfomance optimization instead of passing in a string.
        /// </summary>
        private int CancelHash {
            get {
                if (m_cancelHash == 0) {
                    m_cancelHash = Animator.StringToHash(CancelTrigger);
                }

                return m_cancelHash;
            }
        }

        /// <summary>
        /// The animation confirm trigger hash.
        /// Perfomance optimization instead of passing in a string.
        /// </summary>
        private int ConfirmHash {
            get {
                if (m_confirmHash == 0) {
                    m_confirmHash = Animator.StringToHash(ConfirmTrigger);
                }

                return m_confirmHash;
            }
        }

        /// <summary>
        /// The animation open trigger hash.
        /// Perfomance optimization instead of passing in a string.
        /// </summary>
        private int OpenHash {
            get {
                if (m_openHash == 0) {
                    m_openHash = Animator.StringToHash(OpenTrigger);
                }

                return m_openHash;
            }
        }

        public override void Open() {
            // Only sets the trigger; the dialog is told it is open later, when the intro state
            // exits and DialogIntroSMB calls DialogIntroComplete.
            Anim.SetTrigger(OpenHash);
        }

        public override void Confirm() {
            // Confirm and Cancel share the outro path: the dialog is disabled only once the outro
            // state exits and DialogOutroSMB calls DialogOutroComplete.
            Anim.SetTrigger(ConfirmHash);
        }

        public override void Cancel() {
            Anim.SetTrigger(CancelHash);
        }

        /// <summary>
        /// Analagous to OnOpenAnimationComplete(). This is called by the state machine.
        /// </summary>
        public void DialogIntroComplete() {
            OnOpenAnimationComplete();
        }

        /// <summary>
        /// Analagous to OnCloseAnimationComplete(). This is called by the state machine.
        /// </summary>
        public void DialogOutroComplete() {
            OnCloseAnimationComplete();
        }
    }
}
