/*
 * Dialog variant of the login panel: it hides itself and force-hides the veil before running the
 * base login, and logs the login as an HUD menu event instead.
 */
using UnityEngine;
using UnityEngine.Events;

namespace QuadeRex
{
    public class SocialLoginUIDialog : SocialLoginUI
    {
        public override void Login()
        {
            // The dialog is hidden even when base.Login then returns early because online features
            // are off.
            myUIElement.Hide(true);
            VeilManager.HideVeilForced(true);
            base.Login();
        }

        protected override void LogLoginEvent()
        {
            AnalyticsController.instance.LogMenuEvent("FB Login", "HUD");
        }
    }

}
