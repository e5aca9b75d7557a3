/*
 * Abstract base for a dialog's body content, which subclasses must be able to show and hide.
 */
using UnityEngine;

namespace EldaTra {
    /// <summary>
    /// The base class of all dialog content.
    /// </summary>
    public abstract class DialogContent : MonoBehaviour {
        public abstract void Show();

        public abstract void Hide();
    }
}
