/*
 * Tracks which game variants the player's total wins have unlocked, and drives the unlock fanfare
 * and the login upsell dialog. Win counts for unlocking and for the upsell come from a JSON config
 * loaded through ConfigManager, with the bundled TextAsset as fallback. Unlock state and strings
 * live in the UnlockableData objects set up in the inspector. CheckForUnlockEvents is the entry
 * point after play: it unlocks and celebrates each type whose requirement is met, then offers the
 * upsell. Configure must run before any requirement check.
 */
using UnityEngine;

using UnityEngine.Events;
using System.Collections.Generic;
using System;
using DG.Tweening;
using TMPro;
using QuadeRex;

namespace QuadeRex
{
    public class UnlockablesController : GenericSingleton<UnlockablesController>
    {
        public enum UNLOCKACTIONTYPES
        {
            win
        }
        public enum UNLOCKTYPES
        {
            /// <summary>
            /// NULL (-1) stands for no type; it is what UnlockWidgetInfoReceive returns when
            /// nothing is pending.
            /// </summary>
            bigspin = 0, deuceswild = 1, doublebonus = 2, aceseights = 3, deucesjokerwild = 4, NULL = -1
        }

        [Serializable]
        public class UnlockableDataSetup
        {
            public UnlockablesController.UNLOCKTYPES UnlockableType;
            public UnlockableData UnlockableData;
        }

        [Header("Config Setup")]
        public TextAsset _unlockablesConfig;
        protected UnlockablesModel _unlockablesObj;

        /// <summary>
        /// Config entries are matched to types by comparing their type string with the enum member
        /// name, e.g. "deuceswild".
        /// </summary>
        protected List<UnlockablesModel.UnlockablesDataModel> _unlockables;

        protected UnlockUI _unlockFanfare;
        protected SocialLoginUIDialog _upsellDialog;

        [Header("Data Setup")]
        [SerializeField] protected List<UnlockableDataSetup> UnlockableDataSetups;


        public override void Awake()
        {
            base.Awake();
        }

        public void Configure(System.Action loadDoneCallback = null)
        {
            GenericSingleton<ConfigManager>.Instance.GetConfig(_unlockablesConfig.name, ConfigManager.EXTENSION.JSON,

                (c) =>
                {
                    // A null config from ConfigManager falls back to the bundled text, and so does
                    // the failure callback below.
                    LoadConfig(c ?? _unlockablesConfig.text);

                    if (loadDoneCallback != null)
                        loadDoneCallback();
                },

                () =>
                {
                    LoadConfig(_unlockablesConfig.text);

                    loadDoneCallback?.Invoke();
                }
                );
        }

        protected void LoadConfig(string config)
        {
            _unlockablesObj = new UnlockablesModel(config);
            _unlockables = new List<UnlockablesModel.UnlockablesDataModel>(_unlockablesObj.unlockables);
        }

        /// <summary>
        /// Returns the wins still needed, or -1 when the type has no setup or is already unlocked.
        /// Example: reqcount 10 with 7 total wins gives 3; with 12 wins it gives -2, so 0 or below
        /// means the requirement is met. A config entry for the type is required.
        /// </summary>
        public int CheckReqState(UnlockablesController.UNLOCKTYPES type)
        {
            UnlockableDataSetup us = UnlockableDataSetups.Find(obj => obj.UnlockableType == type);
            if (us == null) return -1;

            if (us.UnlockableData.isUnlocked) return -1;
            UnlockablesModel.UnlockablesDataModel unlockable = _unlockables.Find(obj => obj.type == type.ToString());
            // The req string must match a UNLOCKACTIONTYPES member name exactly, or Enum.Parse
            // throws.
            UNLOCKACTIONTYPES actionType = (UNLOCKACTIONTYPES)Enum.Parse(typeof(UNLOCKACTIONTYPES), unlockable.req);
            switch (actionType)
            {
                case UNLOCKACTIONTYPES.win:
                    return unlockable.reqcount - GenericSingleton<PlayerManager>.Instance.TotalWins;
            }

            //DEFAULT
            return -1;
        }

        /// <summary>
        /// Unlocks a type when its requirement is met, it is still locked and the fanfare is not
        /// Ready: it fills and shows the fanfare, marks the type unlocked and arms its upsell.
        /// _unlockFanfare is assigned only in CheckForUnlockEvents, which must therefore run first.
        /// </summary>
        public bool CheckUnlockEvent(UnlockablesController.UNLOCKTYPES type)
        {

            UnlockableDataSetup us = UnlockableDataSetups.Find(obj => obj.UnlockableType == type);
            if (us == null) return false;
            UnlockableData ud = us.UnlockableData;

            if (CheckReqState(type) <= 0 && !ud.isUnlocked && !_unlockFanfare.Ready)
            {
                VeilManager.ShowVeilForced();
                _unlockFanfare.UpdateText(
                    ud.ReturnString(UnlockableData.string_type.fanfare, -1));
                switch (type)
                {
                    // Big spin passes 100 as the fanfare parameter; the card variants pass their
                    // enum value, e.g. doublebonus passes 2.
                    case UNLOCKTYPES.bigspin: _unlockFanfare.UpdateParams(100, type); break;
                    case UNLOCKTYPES.deuceswild:
                    case UNLOCKTYPES.doublebonus:
                    case UNLOCKTYPES.deucesjokerwild:
                    case UNLOCKTYPES.aceseights: _unlockFanfare.UpdateParams((int)type, type); break;
                    default:
                        _unlockFanfare.UpdateParams(-1, type);
                        break;
                }
                    

                _unlockFanfare.Show(0.5f);
                ud.isUnlocked = true;

                // Arms the upsell so that CheckForUpsell can offer login once for this unlock.
                ud.ForceUpsell = true;
                return true;
            }
            return false;
        }

        public string GetString(UNLOCKTYPES type, UnlockableData.string_type string_type, int winsreq = -1)
        {
            UnlockableDataSetup us = UnlockableDataSetups.Find(obj => obj.UnlockableType == type);
            return us.UnlockableData.ReturnString(string_type, winsreq);
        }

        public bool GetUnlockState(UNLOCKTYPES type)
        {
            UnlockableDataSetup us = UnlockableDataSetups.Find(obj => obj.UnlockableType == type);
            return us.UnlockableData.isUnlocked;
        }

        public void SetUnlockState(UNLOCKTYPES type, bool state)
        {
            UnlockableDataSetup us = UnlockableDataSetups.Find(obj => obj.UnlockableType == type);
            us.UnlockableData.isUnlocked = state;
        }

        /// <summary>
        /// If several types unlock in one pass, the last one in setup order is returned. The upsell
        /// loop runs after all unlock checks, so types unlocked in this same pass are considered
        /// too.
        /// </summary>
        public UnlockablesController.UNLOCKTYPES CheckForUnlockEvents()
        {
            //Find Unlock UI
            if (_unlockFanfare == null)
                _unlockFanfare = FindObjectOfType<UnlockUI>();
            _unlockFanfare.Ready = false;

            UnlockablesController.UNLOCKTYPES result = UnlockablesController.UNLOCKTYPES.NULL;
            foreach (UnlockableDataSetup us in UnlockableDataSetups)
            {
                if (CheckUnlockEvent(us.UnlockableType))
                {
                    result = us.UnlockableType;
                }
            }
            foreach (UnlockableDataSetup us in UnlockableDataSetups)
            {
                CheckForUpsell(us.UnlockableType);
            }
            return result;
        }



        /// <summary>
        /// Picks the locked type with the fewest positive remaining wins; the strict comparison
        /// keeps the earlier entry on a tie. Example: remaining counts 5 and 3 give the type with 3
        /// and winReq 3; if none is positive, type stays NULL and winReq stays int.MaxValue.
        /// </summary>
        public void UnlockWidgetInfoReceive(out UnlockablesController.UNLOCKTYPES type, out int winReq)
        {
            int curReq = int.MinValue;
            type = UnlockablesController.UNLOCKTYPES.NULL;
            winReq = int.MaxValue;
            foreach (UnlockableDataSetup us in UnlockableDataSetups)
            {
                if (us.UnlockableType == UNLOCKTYPES.NULL) continue;
                curReq = CheckReqState(us.UnlockableType);
                if (curReq > 0 && curReq < winReq)
                {
                    winReq = curReq;
                    type = us.UnlockableType;
                }
            }
        }

        
        /// <summary>
        /// Acts once the type is unlocked and armed and its upsell count is reached; ForceUpsell is
        /// then cleared whether or not the dialog opens, so a logged-in player is not asked later.
        /// </summary>
        public void CheckForUpsell(UNLOCKTYPES type)
        {
            UnlockableDataSetup us = UnlockableDataSetups.Find(obj => obj.UnlockableType == type);
            if (us == null) return;
            UnlockableData ud = us.UnlockableData;

            if (ud.isUnlocked && ud.ForceUpsell && CheckUpsellReq(type) <= 0)
            {
                if (!GenericSingleton<PlayerManager>.Instance.IsLoggedIn)
                {
                    // If the fanfare is Ready, the dialog opens after the fanfare's out animation
                    // finishes; otherwise it opens at once.
                    if (_unlockFanfare.Ready)
                    {
                        _unlockFanfare.UIElement.OnOutAnimationsFinish.AddListener(
                            () =>
                        {
                            UpsellDialogDisplay(type);
                        }
                        );
                    }
                    else
                    {
                        UpsellDialogDisplay(type);
                    }
                }

                ud.ForceUpsell = false;
            }
        }

        protected int CheckUpsellReq(UNLOCKTYPES type)
        {
            UnlockablesModel.UnlockablesDataModel unlockable = _unlockables.Find(obj => obj.type == type.ToString());
            UNLOCKACTIONTYPES actionType = (UNLOCKACTIONTYPES)Enum.Parse(typeof(UNLOCKACTIONTYPES), unlockable.req);
            switch (actionType)
            {
                case UNLOCKACTIONTYPES.win:
                    // Example: upsellcount 15 with 15 wins gives 0, which passes the <= 0 test in
                    // CheckForUpsell.
                    return unlockable.upsellcount - GenericSingleton<PlayerManager>.Instance.TotalWins;
            }

            //DEFAULT
            return -1;
        }

        protected void UpsellDialogDisplay(UNLOCKTYPES type)
        {
            if (_upsellDialog == null)
                _upsellDialog = FindObjectOfType<SocialLoginUIDialog>();
            VeilManager.ShowVeilForced();
            _upsellDialog.Show(Time.deltaTime);
            // Removes the listener added in CheckForUpsell, so a later fanfare close does not
            // reopen the dialog; every other listener on that event is removed too.
            _unlockFanfare.UIElement.OnOutAnimationsFinish.RemoveAllListeners();

            ///Analytics
            string type_string = string.Empty;
            // Builds the analytics label; a type outside these cases logs an empty string.
            switch (type)
            {
                case UNLOCKTYPES.aceseights: type_string = "AcesEights"; break;
                case UNLOCKTYPES.deucesjokerwild: type_string = "DeucesJokersWild"; break;
                case UNLOCKTYPES.deuceswild: type_string = "DeucesWild"; break;
                case UNLOCKTYPES.doublebonus: type_string = "DoubleBonus"; break;
                case UNLOCKTYPES.bigspin: type_string = "Big Spin"; break;
            }

            AnalyticsController.instance.LogMenuEvent("Open Menu", "Unlock");
            AnalyticsController.instance.LogAchievementEvent(type_string);
        }
    }

}
