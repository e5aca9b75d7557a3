/*
 * Profile panel that shows login state, username, avatar and the local wins, losses, bonus
 * jackpots and winnings taken from PlayerManager. It refreshes each time its in-animation starts,
 * and also on SocialProfileManager's login, database-sync and login-cancel events. When the player
 * is logged in, the username and image are then replaced asynchronously by the results of the
 * social profile queries.
 */
using Firebase.Database;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuadeRex
{
    public class ProfileUI : BaseUI
    {

        [SerializeField] DoozyUI.UIButton buttonLogin;
        [SerializeField] DoozyUI.UIButton buttonLogout;

        [SerializeField] TextMeshProUGUI textUsername;
        [SerializeField] RawImage imageUser;
        [SerializeField] RawImage defaultimageUser;

        //Stats UI elements
        [SerializeField] TextMeshProUGUI textWins;
        [SerializeField] TextMeshProUGUI textLosses;
        [SerializeField] TextMeshProUGUI textBlackjacks;
        [SerializeField] TextMeshProUGUI textWinnings;

        /// <summary>
        /// The static event subscriptions are made in Awake and removed in OnDestroy, so they stay
        /// active while the panel is disabled, unlike the animation listener added in OnEnable.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SocialProfileManager.LoginCallbackEvent += RefreshOnlineUserData;
            SocialProfileManager.DatabaseSyncCallbackEvent += RefreshLoggedUI;
            SocialProfileManager.loginCancelCallbackEvent += RefreshUI;
        }

        void OnDestroy()
        {
            SocialProfileManager.LoginCallbackEvent -= RefreshOnlineUserData;
            SocialProfileManager.DatabaseSyncCallbackEvent -= RefreshLoggedUI;
            SocialProfileManager.loginCancelCallbackEvent -= RefreshUI;
        }
        void OnEnable()
        {
            // myUIElement comes from BaseUI; this listener reloads the data every time the panel
            // starts showing.
            myUIElement.OnInAnimationsStart.AddListener(RefreshUI);
        }

        void OnDisable()
        {
            myUIElement.OnInAnimationsStart.RemoveListener(RefreshUI);
        }

        public void RefreshUI()
        {
            Debug.Log("ProfileUI::RefreshUI");
            if (PlayerManager.Instance.IsLoggedIn)
            {
                //Login buttons
                buttonLogin.gameObject.SetActive(false);
                buttonLogout.gameObject.SetActive(true);
                defaultimageUser.gameObject.SetActive(false);
                // The queries started here may complete after the synchronous username assignment
                // below, and their result then replaces the PlayerManager name.
                RefreshOnlineUserData();

            }
            else
            {
                //Login buttons
                buttonLogin.gameObject.SetActive(true);
                buttonLogout.gameObject.SetActive(false);

                defaultimageUser.gameObject.SetActive(true);
            }

            //Player Data
            textUsername.text = PlayerManager.Instance.UserName;

            //Stats for Local
            textWins.SetText(PlayerManager.Instance.TotalWins.ToScoringFormat());
            textLosses.SetText(PlayerManager.Instance.TotalLosses.ToScoringFormat());
            textBlackjacks.SetText(PlayerManager.Instance.TotalBonusJackpot.ToScoringFormat());
            // Winnings get a dollar prefix and the no-K formatter, while the other three stats use
            // the regular scoring format.
            textWinnings.SetText("$" + PlayerManager.Instance.TotalWinnings.ToScoringFormatNoK());
        }

        public void RefreshLoggedUI()
        {
            // Handles the database-sync event: it redraws everything, then requests the online
            // name and image regardless of the login check inside RefreshUI.
            RefreshUI();
            RefreshOnlineUserData();
        }

        /// <summary>
        /// Both queries take callbacks; each lambda writes into the UI whenever its answer arrives,
        /// and the two can arrive in either order.
        /// </summary>
        protected void RefreshOnlineUserData()
        {
            // Get profile image
            SocialProfileManager.Instance.GetProfileImageQuery((Texture2D tx) =>
            {
                imageUser.texture = tx;
            });

			// Get account information
			SocialProfileManager.Instance.GetUserNameQuery((string _name) =>
            {
                textUsername.text = _name;
            });

        }

        public void Logout()
        {
            Debug.Log("ProfileUI::Logout");
            // PlayerManager performs the logout; this method changes nothing on the panel itself.
            PlayerManager.Instance.SocialLogout();
        }

        public void OnButtonClose_Click()
        {
            // Only logs an analytics event; this method does not hide the panel.
            AnalyticsController.instance.LogMenuEvent("Close Menu", "Statistics UI");
        }

    }
}
