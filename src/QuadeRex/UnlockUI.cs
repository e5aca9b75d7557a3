/*
 * Unlock fanfare dialog that keeps one root object per unlock type, shows only the root for the
 * current type, and remembers a table id used for scene switching. UpdateParams must run before
 * SwitchTable, because the table id starts at -1. The static ShowUnlock and HideUnlock act through
 * UINavigation with the "UserInterfaces"/"UnlockUI" pointer, and ShowUnlock also forces the veil
 * on.
 */
using System;
using System.Collections.Generic;
using DoozyUI;
using QuickEngine.Common;
using UnityEngine;

namespace QuadeRex
{
    public class UnlockUI : BaseUI
    {
        [SerializeField] protected TMPro.TextMeshProUGUI UnlockHeaderText;
        [SerializeField] protected TMPro.TextMeshProUGUI UnlockHeaderShadow;

        [SerializeField] protected UnlockFanfareBaseElements[] fanfareUIElements;
        /// <summary>
        /// List copy of the serialized array, so that ForEach and Find can be used.
        /// </summary>
        protected List<UnlockFanfareBaseElements> fanfareUIElementsList;

        public bool Ready { get; set; }

        public DoozyUI.UIElement UIElement { get { return myUIElement; } }

        [Serializable] public class UnlockFanfareBaseElements
        {
            public GameObject UnlockElementRoot;
            public UnlockablesController.UNLOCKTYPES UnlockType;
        }

        protected override void Awake()
        {
            base.Awake();
            // Throws if fanfareUIElements is null, because the List constructor rejects a null
            // collection.
            fanfareUIElementsList = new List<UnlockFanfareBaseElements>(fanfareUIElements);
            // Every fanfare root starts hidden, and Ready stays false until UpdateParams sets it.
            UpdateElementsVisibleState();
            Ready = false;
        }

        protected void UpdateElementsVisibleState()
        {
            fanfareUIElementsList.ForEach((el) => el.UnlockElementRoot.SetActive(false));
        }

        public void UpdateText(string text)
        {
            UnlockHeaderText.text = UnlockHeaderShadow.text = text;
        }

        /// <summary>
        /// Stays -1 until UpdateParams stores a real table id.
        /// </summary>
        int table = -1;
        public void UpdateParams(int table, UnlockablesController.UNLOCKTYPES unlocktype)
        {

            // Hides every root first, so that afterwards only the one matching unlocktype is
            // visible.
            UpdateElementsVisibleState();

            this.table = table;

            Ready = true;

            // Find returns the first element with the matching type. If none matches it returns
            // null and this line throws, after table and Ready have already been set.
            fanfareUIElementsList.Find((el) => el.UnlockType == unlocktype).UnlockElementRoot.SetActive(true);
        }

        public void SwitchTable()
        {
            // The loading screen is raised before the scene load starts.
            LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent.Invoke();
            // The variant is written to prefs only when PlayerPrefsManager is ready, but it is
            // always stored in PlayerManager.
            if (PlayerPrefsManager.Ready)
                PlayerPrefsManager.SetInt("VideoPoker.CurrVariant", table);
            PlayerManager.Gameplay_CurrVariant = table;
            switch (table)
            {
                // Table id 100 loads the BigSpin scene; every other id, including -1, loads
                // Gameplay.
                case 100: //Big Spin
                    Singleton<SceneLoader>.Instance.LoadSceneAsync((int)GameScenes.BigSpin);
                    break;
                default:
                    Singleton<SceneLoader>.Instance.LoadSceneAsync((int)GameScenes.Gameplay);
                    break;
            }
        }

        public static void ShowUnlock()
        {
            NavigationPointerData navigationData = new NavigationPointerData();
            navigationData.show = new List<NavigationPointer>();
            navigationData.show.Add(new NavigationPointer("UserInterfaces", "UnlockUI"));
            UINavigation.Show(navigationData.show);
            VeilManager.ShowVeilForced();
        }

        /// <summary>
        /// instant is passed straight to UINavigation.Hide. Unlike ShowUnlock, this method leaves
        /// the veil alone.
        /// </summary>
        public static void HideUnlock(bool instant = false)
        {
            NavigationPointerData navigationData = new NavigationPointerData();
            navigationData.hide = new List<NavigationPointer>();
            navigationData.hide.Add(new NavigationPointer("UserInterfaces", "UnlockUI"));
            UINavigation.Hide(navigationData.hide, instant);
        }

        public void Close()
        {
            // Only logs analytics, under the "Social Upsell Dialog" label.
            AnalyticsController.instance.LogMenuEvent("Close Menu", "Social Upsell Dialog");
        }
    }
}
