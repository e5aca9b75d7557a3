/*
 * Login panel whose button starts a social login through PlayerManager when online features are
 * enabled. Before the login call it logs an analytics event and shows the query blocker. While the
 * panel is enabled, both login success and login cancel hide the blocker again. Subclasses can
 * change the login steps and the logged event through the two virtual methods.
 */
using UnityEngine;
using UnityEngine.Events;

namespace QuadeRex
{
    public class SocialLoginUI : BaseUI
    {
        public DoozyUI.UIButton loginButton;

        protected override void Awake()
        {
            base.Awake();
            // Registered in Awake, so the click handler is added once per instance.
            loginButton.OnClick.AddListener(Login);
        }

        protected void OnEnable()
        {
            SocialProfileManager.loginCancelCallbackEvent += VeilManager.HideQueryBlocker;
            SocialProfileManager.LoginCallbackEvent += VeilManager.HideQueryBlocker;
        }

        protected void OnDisable()
        {
            SocialProfileManager.loginCancelCallbackEvent -= VeilManager.HideQueryBlocker;
            SocialProfileManager.LoginCallbackEvent -= VeilManager.HideQueryBlocker;
        }

        public virtual void Login()
        {
            // With online features off, nothing happens: no analytics event and no blocker.
            if (!GameConstants.OnlineFeaturesOn)
                return;

            LogLoginEvent();

            // The blocker is shown before the login call. If the panel is disabled before a
            // callback arrives, the handlers from OnEnable are gone and this class does not hide
            // it.
            VeilManager.ShowQueryBlocker();
            Debug.Log("SocialLoginUI::Login");
            PlayerManager.Instance.SocialLogin();
        }

        protected virtual void LogLoginEvent()
        {
            AnalyticsController.instance.LogLoginEvent("FB Login");
        }
    }

}
