/*
 * Terms-of-service dialog that opens the terms and privacy pages, colours their link texts on
 * hover, and records acceptance in PlayerManager. Whoever shows the dialog sets OnAcceptEvent to
 * be notified when the player accepts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace QuadeRex
{
    public class TermsOfServiceUI : BaseUI
    {
        public string URL_Terms = "https://support.gamestudio.example/";
        public string URL_PrivacyPolicy = "https://www.gamestudio.example/legal/privacy";
        
        [Header("URL Handling: Components")]
        [SerializeField] protected TextMeshProUGUI URL_Terms_Text;
        [SerializeField] protected TextMeshProUGUI URL_PrivacyPolicy_Text;
        [SerializeField] protected Color HoverColor;
        [SerializeField] protected Color DefaultColor;

        /// <summary>
        /// WelcomeUI assigns this with =, which replaces any handler set before.
        /// </summary>
        public Action OnAcceptEvent;

        public void OnClick_View_PrivacyPolicy()
        {
            Application.OpenURL(URL_PrivacyPolicy);
        }

        public void OnClick_View_Terms()
        {
            Application.OpenURL(URL_Terms);
        }

        public void OnClick_AcceptTerms()
        {
            // Acceptance is stored before the callback runs, so the callback already sees
            // IsAcceptedTerms as true.
            PlayerManager.Instance.IsAcceptedTerms = true;

            // With no handler set, accepting only stores the flag; the dialog is not hidden here.
            OnAcceptEvent?.Invoke();
        }

        public void OnHoverEvent_Url(bool hover)
        {
            // Both hover handlers share the same two colours.
            URL_PrivacyPolicy_Text.color = hover ? HoverColor : DefaultColor;
        }

        public void OnHoverEvent_Terms(bool hover)
        {
            URL_Terms_Text.color = hover ? HoverColor : DefaultColor;
        }

    }
}
