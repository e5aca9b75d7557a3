/*
 * Keeps a portrait and a landscape copy of the same dialog and shows whichever one matches how the
 * device is held. DisplayDialog chooses one copy, activates it and starts its open animation.
 * HideDialog cancels whichever copy is active. While either copy is active, Update keeps swapping
 * to the copy that fits the current orientation.
 */
using UnityEngine;
using EldaTra;

namespace OrientationSwapDialogs
{
    public class OrientationSwapManager : MonoBehaviour
    {
        [SerializeField]
        private Dialog PortraitDialog;
        [SerializeField]
        private Dialog LandscapeDialog;

        public void DisplayDialog()
        {
            // Only the two portrait orientations choose the portrait copy. Landscape, face-up,
            // face-down and unknown all fall to the landscape copy.
            if (Input.deviceOrientation == DeviceOrientation.Portrait ||
                Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                LandscapeDialog.gameObject.SetActive(false);
                PortraitDialog.gameObject.SetActive(true);
                // SetActive(true) raises OnEnable only when the object was inactive, so this
                // explicit Open restarts the slide-in even if the copy was already showing.
                PortraitDialog.Anim.Open();
            }
            else
            {
                PortraitDialog.gameObject.SetActive(false);
                LandscapeDialog.gameObject.SetActive(true);
                LandscapeDialog.Anim.Open();
            }
        }
        public void HideDialog()
        {
            // Both copies are checked independently, so this still works when Update has left both
            // active or neither.
            if (LandscapeDialog.gameObject.activeInHierarchy)
            {
                LandscapeDialog.Cancel();
            }
            if (PortraitDialog.gameObject.activeInHierarchy)
            {
                PortraitDialog.Cancel();
            }
        }

        private void Update()
        {
            // Once DisableDialog has deactivated the dialog, both copies are inactive and
            // orientation changes are ignored until DisplayDialog runs again.
            if (LandscapeDialog.gameObject.activeInHierarchy || PortraitDialog.gameObject.activeInHierarchy)
            {
                if (Input.deviceOrientation == DeviceOrientation.Portrait ||
                    Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
                {
                    LandscapeDialog.gameObject.SetActive(false);
                    // Activating the other copy runs its Dialog.OnEnable; the orientation-swap dialogs
                    // skip the open animation there.
                    PortraitDialog.gameObject.SetActive(true);
                }
                else
                {
                    PortraitDialog.gameObject.SetActive(false);
                    LandscapeDialog.gameObject.SetActive(true);
                }
            }
        }
    }
}
