/*
 * Settings panel with music, sound and notification toggles backed by PlayerManager. Awake copies
 * the stored flags onto the toggles and applies the sound flag to Soundy's master volume. Each
 * On/Off handler calls PlayerManager's toggle method and shows the value it returns. It then
 * starts or stops the music or sets the volume directly, and logs an analytics event for music and
 * sound.
 */
using UnityEngine;

namespace QuadeRex
{
    public class SettingsUI : BaseUI
    {
        [SerializeField] DoozyUI.UIToggle ToggleMusic;
        [SerializeField] DoozyUI.UIToggle ToggleSound;
        [SerializeField] DoozyUI.UIToggle ToggleNotifs;

        protected override void Awake()
        {
            base.Awake();
            RefreshMusicSetting();
            RefreshSoundSetting();
            RefreshNotifsSetting();
        }

        protected void Start()
        {
        }

        #region Music Settings

        void RefreshMusicSetting()
        {
            ToggleMusic.IsOn = PlayerManager.Instance.IsMusicOn;
        }

        public void ToggleMusicOn()
        {
            // The toggle shows whatever PlayerManager.ToggleMusic returns, while playback is
            // started regardless of that value.
            ToggleMusic.IsOn = PlayerManager.Instance.ToggleMusic();
            MusicPlayerWeb.Instance.PlayMusic();
            AnalyticsController.instance.LogMenuEvent("Music On", "Settings UI");
        }

        public void ToggleMusicOff()
        {
            ToggleMusic.IsOn = PlayerManager.Instance.ToggleMusic();
            MusicPlayerWeb.Instance.StopMusic();
            AnalyticsController.instance.LogMenuEvent("Music Off", "Settings UI");
        }
        #endregion

        #region Sound Settings

        void RefreshSoundSetting()
        {
            ToggleSound.IsOn = PlayerManager.Instance.IsSoundOn;

            // The master volume is a hard 1 or 0 that mirrors the stored sound flag at startup.
            DoozyUI.UIManager.Soundy.masterVolume = ToggleSound.IsOn ? 1 : 0;
        }

        public void ToggleSoundOn()
        {
            ToggleSound.IsOn = PlayerManager.Instance.ToggleSound();
            // The volume is set to 1 independently of the value ToggleSound returns; the Off
            // handler does the same with 0.
            DoozyUI.UIManager.Soundy.masterVolume = 1;
            AnalyticsController.instance.LogMenuEvent("Sound On", "Settings UI");
        }

        public void ToggleSoundOff()
        {
            ToggleSound.IsOn = PlayerManager.Instance.ToggleSound();
            DoozyUI.UIManager.Soundy.masterVolume = 0;
            AnalyticsController.instance.LogMenuEvent("Sound Off", "Settings UI");
        }

        #endregion

        #region Notif Settings

        void RefreshNotifsSetting()
        {
            ToggleNotifs.IsOn = PlayerManager.Instance.IsNotifsOn;
        }

        /// <summary>
        /// Unlike music and sound, notification changes touch only the stored flag and the toggle,
        /// and log no analytics.
        /// </summary>
        public void ToggleNotifsOn()
        {
            ToggleNotifs.IsOn = PlayerManager.Instance.ToggleNotifs();
        }

        public void ToggleNotifsOff()
        {
            ToggleNotifs.IsOn = PlayerManager.Instance.ToggleNotifs();
        }

        #endregion

        public void OnButtonClick_Close()
        {
            // Only logs the close; hiding is not done here.
            AnalyticsController.instance.LogMenuEvent("Close Menu", "Settings UI");
        }

    }

}
