/*
 * Base for the components that play a dialog's open and close motions. Subclasses implement the
 * three transition starts and must call the two protected completion hooks when their motion ends.
 * Those hooks forward to the Dialog on the same object, which is found lazily and guaranteed by
 * RequireComponent.
 */
using UnityEngine;

namespace EldaTra {
    [RequireComponent(typeof(Dialog))]
    public abstract class BaseDialogAnimator : MonoBehaviour {
        private Dialog m_dialog;

        [HideInInspector]
        protected Dialog dialog {
            get {
                if (m_dialog == null) {
                    m_dialog = GetComponent<Dialog>();
                }

                return m_dialog;
            }
        }

        public abstract void Open();

        public abstract void Confirm();

        public abstract void Cancel();

        /// <summary>
        /// Inheriting classes should call this when the open animation is complete.
        /// </summary>
        protected void OnOpenAnimationComplete() {
            dialog.Opened();
        }

        /// <summary>
        /// Inheriting classes should call this when the close animation is complete.
        /// </summary>
        protected void OnCloseAnimationComplete() {
            // Reached after a confirm or cancel motion ends, so the dialog is disabled only once
            // its outro has played.
            dialog.DisableDialog();
        }
    }
}
