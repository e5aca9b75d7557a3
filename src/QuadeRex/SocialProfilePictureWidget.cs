/*
 * Shows the player's Facebook picture and first name in the HUD, or a login button and a default
 * picture when the player is not logged in. Start subscribes to SocialProfileManager's login and
 * cancel events, and OnDestroy removes those subscriptions. ShowWidget switches the visible
 * elements at once, then asks the manager for the picture and the name, whose callbacks fire only
 * after each has been fetched.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace QuadeRex
{
    public class SocialProfilePictureWidget : MonoBehaviour
    {
        [SerializeField] RawImage ImageProfilePic;
        [SerializeField] GameObject SpriteDefaultPic;
        [SerializeField] GameObject ButtonLogin;
        [SerializeField] TextMeshProUGUI TextProfileName;

        protected void Start()
        {
            // The first refresh runs one second after Start and is invoked by name, so the method
            // must keep the name RefreshWidget.
            Invoke("RefreshWidget", 1f);

            SocialProfileManager.LoginCallbackEvent += ShowWidget; 
            SocialProfileManager.loginCancelCallbackEvent += RefreshWidget;
        }

        protected void OnDestroy()
        {
            SocialProfileManager.LoginCallbackEvent -= ShowWidget;
            SocialProfileManager.loginCancelCallbackEvent -= RefreshWidget;
        }

        private void RefreshWidgetForced()
        {
            RefreshWidget();
        }

        private void RefreshWidget()
        {
            // The login state comes from PlayerManager, not from SocialProfileManager.isLogged.
            if (GenericSingleton<PlayerManager>.Instance.IsLoggedIn)
            {
                ShowWidget();
            }
            else
            {
                TextProfileName.gameObject.SetActive(false);
                ImageProfilePic.gameObject.SetActive(false);
                ButtonLogin.SetActive(true);
                SpriteDefaultPic.SetActive(true);
            }
        }

        public void ShowWidget()
        {
                ButtonLogin.SetActive(false);
                SpriteDefaultPic.SetActive(false);
                ImageProfilePic.gameObject.SetActive(true);
                TextProfileName.gameObject.SetActive(true);

            // Both queries wait in manager coroutines; the picture arrives half a second after it
            // is fetched, and neither callback runs if its fetch fails.
            SocialProfileManager.Instance.GetProfileImageQuery((tx) =>
            {
                UpdateProfilePic(tx);
            });
            SocialProfileManager.Instance.GetUserNameQuery((_name) =>
            {
                UpdateProfileName(_name);
            });
        }

        public void UpdateProfilePic(Texture2D tx)
        {
            ImageProfilePic.texture = tx;
        }

        public void UpdateProfileName(string _name)
        {
            TextProfileName.text = _name;
        }

        public void ShowProfileUI()
        {
            AnalyticsController.instance.LogMenuEvent("Profile Icon", "HUD");
        }
    }
}
