/*
 * Runs the daily return bonus at startup. For a returning player it loads the bonus config, either
 * a remote copy or the bundled TextAsset, then uses the stored last launch time to decide whether
 * a bonus is due. It advances or resets the streak day in player prefs and hands the rewards,
 * current day and friend data to the DailyBonusView found in the scene. The wheel spin comes back
 * through BonusWheel.OnSpinComplete, where the wheel win, day reward and friend tier reward are
 * summed for the view. Social login from the popup is handled here too, with one-shot event
 * subscriptions that refresh the friend tiles once the friend count arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

using DoozyUI;

namespace QuadeRex
{
    /// <summary>
    /// 1. Get daily config
    /// 2. Get last launch time
    /// 3. Compare with bonus periond count
    /// 4. If true - Show daily bonus popup
    /// 5. If false - end the daily bonus sequence
    /// </summary>
    public class DailyBonusController : MonoBehaviour
    {
        /// <summary>
        /// Bundled JSON for DailyBonusModel; its name is also the key asked of ConfigManager, and
        /// its text is the fallback when no remote config comes back.
        /// </summary>
        public TextAsset DailyConfig;

        /// <summary>
        /// Parsed config; null until LoadLocalData's callback runs, so every method that reads it
        /// has to run after that.
        /// </summary>
        private DailyBonusModel dailyBonusData;
        /// <summary>
        /// Streak state kept in player prefs; created in Awake with the launch time that
        /// availability is measured against.
        /// </summary>
        private DailyBonusPeriod dailyBonusPeriod;

        /// <summary>
        /// Snapshot of the login state and of the friend count, which stays -1 until fetched.
        /// </summary>
        private DailyBonusSocial dailyBonusSocial;


        /// <summary>
        /// Only set by PopulateDailyBonusObjects; ShowQueryProcessing and the login and spin
        /// handlers dereference it, so they rely on that call having found a view.
        /// </summary>
        private DailyBonusView dailyBonusView;

        /// <summary>
        /// A first-time user (the pref defaults to 1 when absent) gets no bonus here; a returning
        /// user loads config first and then either checks the period or, with no stored launch time
        /// yet, goes straight to the bonus at day 0.
        /// </summary>
        private void Awake()
        {
            Debug.Log("DailyBonusController");
            dailyBonusPeriod = new DailyBonusPeriod(DateTime.Now.ToLocalTime());
            dailyBonusSocial = new DailyBonusSocial();

            if (PlayerPrefsManager.GetInt("FirstTimeUser", 1) == 1)
            {
                Debug.Log("New user - No daily return");
                if (GenericSingleton<PlayerManager>.Instance.IsLoggedIn)
                {
                    // Only the property getter runs; its value is discarded.
                    _ = GenericSingleton<PlayerManager>.Instance.IsFirstTimeUserOnline;
                }
            }
            else
            {
                LoadLocalData(() =>
                {
                    // IsDailyBonusAvailable parses the stored ticks, so it is only called when the
                    // key exists; otherwise the bonus is granted at once.
                    if (dailyBonusPeriod.HasLastLaunchTime() == true)                   //To check the last launch for bonus
                        ProcessDailyBonus();
                    else
                        GoToDailyBonus();
                });
            }
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnDestroy()
        {
            // Drops the spin subscription if the controller is destroyed before a spin completes;
            // the handler also removes itself when it runs.
            BonusWheel.OnSpinComplete -= BonusWheel_OnSpinComplete;
        }

        /// <summary>
        /// Example with periodForBonusInHours 24: a last launch 30 hours ago gives 30 &gt;= 24, so
        /// the bonus runs; one 10 hours ago ends the sequence instead.
        /// </summary>
        void ProcessDailyBonus()
        {
            if (dailyBonusPeriod.IsDailyBonusAvailable(dailyBonusData.periodForBonusInHours) == true)
            {
                GoToDailyBonus();
                return;
            }
            else
            {
                // LoadLevelNext(false) only ends a view that PopulateDailyBonusObjects has already
                // stored; otherwise nothing is shown and nothing is saved.
                LoadLevelNext(false);
            }
        }

        void GoToDailyBonus()
        {
            // Runs before the view is populated because GetBonusDayID later reads the day written
            // here; totaldays - 1 caps the day at the last reward index, and storing this launch
            // makes the next check measure from now.
            dailyBonusPeriod.SetLaunchTime(DateTime.Now.ToLocalTime(), true, dailyBonusData.totaldays - 1);
            LoadLevelNext(true);

        }


        [Obsolete]
        private void DailySceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            // Ignores any scene whose name lacks DailyReturn and unsubscribes only after the
            // matching scene loads.
            if (arg0.name.Contains("DailyReturn") == false)
                return;

            Debug.Log("DailySceneLoaded");
            SceneManager.sceneLoaded -= DailySceneLoaded;

            Invoke("DailyBonusDelayedCall", Time.deltaTime * 100);
        }

        /// <summary>
        /// Start delay sequence for social , and then call dailybonus populator 
        /// </summary>
        /// <param name="delay"></param>
        private void DailyBonusDelayedCall(float delay = 0f)
        {
            StartCoroutine(DailyBonusDelayedSeq(delay));
        }

        /// <summary>
        /// This coroutine is responsible for starting dailybonus flow
        /// </summary>
        /// <returns></returns>
        IEnumerator DailyBonusDelayedSeq(float delay)
        {
            // A logged-in player waits until the social profile has finished logging in and
            // syncing before the view is filled.
            if (dailyBonusSocial.IsLogged == true)
            {
                yield return new WaitUntil(() => SocialProfileManager.Instance.IsDoneLogAndSync == true);
            }

            yield return new WaitForSeconds(delay);

            // The bonus screen only appears when the balance is above the bust-out minimum;
            // otherwise the flow stops here with the streak already saved by GoToDailyBonus.
            if (GenericSingleton<PlayerManager>.Instance.PlayerBalance > GameConstants.BustOutMinBalance)
            {
                PopulateDailyBonusObjects();
            }
        }

        /// <summary>
        /// calls view the UIElements
        /// </summary>
        /// <param name="isDailyReturn"></param>
        void LoadLevelNext(bool isDailyReturn)
        {
            if (isDailyReturn == false)
            {
                if (dailyBonusView != null)
                    dailyBonusView.EndSequenceDailyBonus();
            }
            else
            {
                if (dailyBonusSocial.IsLogged)
                {
                    // Fetches the friend count first so the view receives a real count instead of
                    // -1.
                    dailyBonusSocial.GetFriendsCountOnline(() => { DailyBonusDelayedCall(0f); });
                }
                else
                {
                    // Without a login the delay is one frame's duration.
                    DailyBonusDelayedCall(Time.deltaTime);
                }
            }
        }

        /// <summary>
        /// Get the views and populate the contents in the UIElements
        /// </summary>
        void PopulateDailyBonusObjects()
        {
            // The view is looked up in the scene only now; if none exists the flow stops without a
            // spin subscription or login listener.
            dailyBonusView = FindObjectOfType<DailyBonusView>();
            if (dailyBonusView != null)
            {
                // The view only needs the amounts, so the reward objects are flattened into an int
                // array in the same day order.
                var RewardsList = new int[dailyBonusData.DailyRewards.Length];

                for (int i = 0; i < RewardsList.Length; i++)
                {
                    RewardsList[i] = dailyBonusData.DailyRewards[i].reward;
                }
                dailyBonusView.PopulateDailyBonusFields(RewardsList, dailyBonusData.FriendRewards, dailyBonusPeriod.GetBonusDayID(), dailyBonusSocial.IsLogged, dailyBonusSocial.GetFriendsCount());
                // Subscribed only after the view is filled, so the spin handler always runs with
                // dailyBonusView set.
                BonusWheel.OnSpinComplete += BonusWheel_OnSpinComplete;
                dailyBonusView._socialLoginButton.onClick.AddListener(ConnectToFacebook);
            }
        }

        /// <summary>
        /// Sum wheel win, day reward and friend reward, then pass it to the view
        /// </summary>
        /// <param name="spinResult"></param>
        private void BonusWheel_OnSpinComplete(WheelSpinner.SpinResultData spinResult)
        {
            // Unsubscribes first so later spins do not reach this handler.
            BonusWheel.OnSpinComplete -= BonusWheel_OnSpinComplete;
            int friendReward = 0;
            // Uses the live login check rather than dailyBonusSocial's snapshot. The first tier's
            // reward is the base, and each tier whose friendscount is reached overwrites it, so
            // the last qualifying entry wins: tiers 1:100, 5:500, 10:1000 with 7 friends give 500,
            // and a count of -1 or 0 keeps 100.
            if (SocialProfileManager.Instance.isLogged())
            {
                friendReward = dailyBonusData.FriendRewards[0].reward;
                foreach (var friendBonus in dailyBonusData.FriendRewards)
                {
                    if (friendBonus.friendscount <= dailyBonusSocial.GetFriendsCount())
                    {
                        friendReward = friendBonus.reward;
                    }
                }
            }
            // Example: a wheel win of 2500, day index 2 with reward 300 and a friend reward of 500
            // give 3300; the day index is the one GoToDailyBonus wrote to prefs.
            int totalReward = (int)spinResult.WinAmount + dailyBonusData.DailyRewards[dailyBonusPeriod.GetBonusDayID()].reward + friendReward;
            dailyBonusView.ShowSpinReward(totalReward);
        }

        /// <summary>
        /// local data structure
        /// </summary>
        /// <param name="initcallback"></param>
        void LoadLocalData(Action initcallback)
        {
            // The bundled text is read first so both callbacks have a fallback.
            string config = DailyConfig.text;
            GenericSingleton<ConfigManager>.Instance.GetConfig(DailyConfig.name, ConfigManager.EXTENSION.JSON,
                (string c) =>
                {
                    // A null remote result keeps the bundled text; the failure path below parses
                    // the bundled text too, so initcallback continues the flow either way.
                    config = c ?? config;
                    LoadData(config);
                    initcallback.Invoke();
                },
               () =>
               {
                   LoadData(config);
                   initcallback.Invoke();
               });
        }

        void LoadData(string config)
        {
            // Each load replaces the model; fields missing from the JSON keep the constructor
            // defaults.
            dailyBonusData = new DailyBonusModel(config);
            Debug.Log(dailyBonusData);
        }

        [Obsolete]
        protected void CheckForFacebookLogin()
        {
            if (SocialProfileManager.Instance.IsDoneLogAndSync == true && dailyBonusSocial.IsLogged == false)
            {
                ConnectToFacebook();
            }
        }

        /// <summary>
        /// subsciribe callbacks and go to social login
        /// </summary>
        public void ConnectToFacebook()
        {
            // Handlers are attached before Login so a quick response is not missed; each handler
            // removes both, so a single attempt is handled once.
            SocialProfileManager.LoginCallbackEvent += UpdateViewsOnLoginSuccess;
            SocialProfileManager.loginCancelCallbackEvent += UpdateViewsOnLoginFail;
            // The query blocker stays on until login is cancelled or the friend count arrives.
            ShowQueryProcessing(true);
            SocialProfileManager.Instance.Login(null, null);
        }

        /// <summary>
        /// Callback on facebook connect
        /// </summary>
        void UpdateViewsOnLoginSuccess()
        {
            dailyBonusSocial.IsLogged = true;
            // HideSocialPopup also re-enables the friend tiles; the blocker is lifted only after
            // the friend count query returns and the tiles are re-highlighted.
            dailyBonusView.HideSocialPopup();
            dailyBonusSocial.GetFriendsCountOnline(() =>
            {
                dailyBonusView.HighLightFriendsView(dailyBonusSocial.GetFriendsCount());
                ShowQueryProcessing(false);
            });
            SocialProfileManager.LoginCallbackEvent -= UpdateViewsOnLoginSuccess;
            SocialProfileManager.loginCancelCallbackEvent -= UpdateViewsOnLoginFail;
        }

        /// <summary>
        /// Callback on failiure
        /// </summary>
        void UpdateViewsOnLoginFail()
        {
            dailyBonusSocial.IsLogged = false;
            ShowQueryProcessing(false);
            SocialProfileManager.LoginCallbackEvent -= UpdateViewsOnLoginSuccess;
            SocialProfileManager.loginCancelCallbackEvent -= UpdateViewsOnLoginFail;
        }

        /// <summary>
        /// Call the View object to show processing
        /// </summary>
        /// <param name="show"></param>
        public void ShowQueryProcessing(bool show)
        {
            // Needs dailyBonusView, so it only works after PopulateDailyBonusObjects has found a
            // view.
            dailyBonusView._queryBlocker.SetActive(show);
        }

    }

    /// <summary>
    /// daily bonus model saved locally
    /// </summary>
    [System.Serializable]
    public class DailyBonusModel
    {
        public int version;
        public int totaldays;
        /// <summary>
        /// Indexed by bonus day ID, which is capped at totaldays - 1 and then used as an index
        /// here.
        /// </summary>
        public DailyBonusRewards[] DailyRewards;

        public int periodForBonusInHours;
        /// <summary>
        /// Tiers read as ascending: the spin handler takes index 0 as the base and the view scans
        /// from the end for the highest tier reached.
        /// </summary>
        public DailyBonusSocialRewards[] FriendRewards;
        /// <summary>
        /// Sentinel defaults are set first because JsonUtility.FromJsonOverwrite only writes fields
        /// present in the JSON, so a config without periodForBonusInHours keeps -1 and one without
        /// DailyRewards leaves it null; field names must match the JSON keys.
        /// </summary>
        public DailyBonusModel(string json)
        {
            version = -1;
            totaldays = 0;
            DailyRewards = null;

            periodForBonusInHours = -1;
            FriendRewards = null;

            JsonUtility.FromJsonOverwrite(json, this);
        }

        public DailyBonusModel(TextAsset Json) : this(Json.text)
        {

        }

    }

    /// <summary>
    /// rewards class for parsing
    /// </summary>
    [System.Serializable]
    public class DailyBonusRewards
    {
        public int reward;
    }

    /// <summary>
    /// social rewards class for parsing
    /// </summary>
    [System.Serializable]
    public class DailyBonusSocialRewards
    {
        public int friendscount;
        public int reward;
    }

    public class DailyBonusPeriod
    {
        /// <summary>
        /// Both keys live in player prefs so the streak survives restarts; the last launch is
        /// stored as DateTime ticks in a string.
        /// </summary>
        const string PREFS_LASTLAUNCH = "DailyBonus.LastLaunchTime";
        const string PREFS_DAYID = "DailyBonus.DayID";

        protected DateTime currentLaunchTime;
        protected int currentFriendBonusId;
        /// <summary>
        /// Zero until IsDailyBonusAvailable sets it; SetLaunchTime uses it for the streak window.
        /// </summary>
        protected int periodInHours;

        public DailyBonusPeriod(DateTime currentLaunchTime)
        {
            this.currentLaunchTime = currentLaunchTime;
        }

        /// <summary>
        /// Parses the stored ticks back into a DateTime, so it can only be read after
        /// HasLastLaunchTime returns true.
        /// </summary>
        DateTime LastLaunchTime => new DateTime(long.Parse(PlayerPrefsManager.GetString(PREFS_LASTLAUNCH)));

        /// <summary>
        /// Continues the streak when the previous launch was within twice the period, otherwise
        /// resets to day 0. With a 24 hour period and totaldays 7: 30 hours after a day-2 launch
        /// gives 30 &lt; 48, so day 3; 50 hours gives day 0; at day 6 the min keeps it at 6. With
        /// periodInHours never set the window is 0 and the day resets.
        /// </summary>
        public void SetLaunchTime(DateTime time, bool last, int maxDaysAllowed)
        {
            int day = 0;
            if (HasLastLaunchTime() && (time - LastLaunchTime).TotalHours < 2 * periodInHours)
                day = Math.Min(GetBonusDayID() + 1, maxDaysAllowed);
            PlayerPrefsManager.SetInt(PREFS_DAYID, day);
            // Only when last is true does this time become the reference for the next check.
            if (last)
                PlayerPrefsManager.SetString(PREFS_LASTLAUNCH, time.Ticks.ToString());
        }

        public bool IsDailyBonusAvailable(int checkingPeriod)
        {
            periodInHours = checkingPeriod;
            // Measured from the launch time given to the constructor, not from the moment of the
            // call.
            return (currentLaunchTime - LastLaunchTime).TotalHours >= checkingPeriod;
        }

        public bool HasLastLaunchTime()
        {
            return PlayerPrefsManager.HasKey(PREFS_LASTLAUNCH);
        }

        public int GetBonusDayID()
        {
            // Day 0 when nothing has been stored.
            return PlayerPrefsManager.GetInt(PREFS_DAYID, 0);
        }
    }

    /// <summary>
    /// Parser for social daily bonus
    /// </summary>
    public class DailyBonusSocial
    {
        /// <summary>
        /// -1 until GetFriendsCountOnline returns; the view never matches a tier with it.
        /// </summary>
        protected int friendCount;
        protected bool isLogged;

        public DailyBonusSocial()
        {
            friendCount = -1;
            // Login state is sampled once here; afterwards only the IsLogged setter changes it.
            isLogged = SocialProfileManager.Instance.isLogged();
        }

        public int GetFriendsCount()
        {
            Debug.Log("friendCount = " + friendCount);
            return friendCount;
        }

        /// <summary>
        /// Callback on getting count to work for delayed calls
        /// </summary>
        /// <param name="queryCallback"></param>
        public void GetFriendsCountOnline(Action queryCallback = null)
        {
            // The count is stored before the callback runs, so the callback can read it through
            // GetFriendsCount.
            SocialProfileManager.Instance.GetFriendCountQuery((int i) =>
            {
                friendCount = i;
                if (queryCallback != null)
                    queryCallback.Invoke();
            });
        }

        public bool IsLogged { get => isLogged; set => isLogged = value; }
    }
}
