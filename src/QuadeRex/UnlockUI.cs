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
            fanfareUIElementsList = new List<UnlockFanfareBaseElements>(fanfareUIElements);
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

        int table = -1;
        public void UpdateParams(int table, UnlockablesController.UNLOCKTYPES unlocktype)
        {

            UpdateElementsVisibleState();

            this.table = table;

            Ready = true;

            fanfareUIElementsList.Find((el) => el.UnlockType == unlocktype).UnlockElementRoot.SetActive(true);
        }

        public void SwitchTable()
        {
            LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent.Invoke();
            if (PlayerPrefsManager.Ready)
                PlayerPrefsManager.SetInt("VideoPoker.CurrVariant", table);
            PlayerManager.Gameplay_CurrVariant = table;
            switch (table)
            {
                case 100: //for main hand..
                    Singleton<SceneLoader>.Instance.LoadSceneAsync(2);
                    break;
                default:
                    Singleton<SceneLoader>.Instance.LoadSceneAsync(3);
                    break;
            }
        }

        public static void ShowUnlock()
        {
            NavigationPointerData sgg = new NavigationPointerData();
            sgg.show = new List<NavigationPointer>();
            sgg.show.Add(new NavigationPointer("UserInterfaces", "UnlockUI"));
            UINavigation.Show(sgg.show);
            VeilManager.ShowVeilForced();
        }

        public static void HideUnlock(bool instant = false)
        {
            NavigationPointerData sgg = new NavigationPointerData();
            sgg.hide = new List<NavigationPointer>();
            sgg.hide.Add(new NavigationPointer("UserInterfaces", "UnlockUI"));
            UINavigation.Hide(sgg.hide, instant);
        }

        public void Close()
        {
            AnalyticsController.instance.LogMenuEvent("Close Menu", "Social Upsell Dialog");
        }
    }
}
