/*
 * Signs the player in with Facebook, uses the access token to sign into Firebase, and then matches
 * the player's record under users/<Facebook user id> in the Firebase Realtime Database against the
 * local PlayerManager. AuthCallback starts the FirDataSyncAwaitForComplete coroutine and the
 * Firebase sign-in together. The coroutine waits on fields that the sign-in continuation fills
 * through FirebaseDataSync: _snapshotPlayerInfo, _snapshotIsNotAvailable and _balanceFromCallback.
 * Once a balance is known, it is applied locally, and BalanceManager events are hooked so that
 * later balance changes are written back. Name and picture come from the Graph API and reach
 * callers through waiting coroutines. Logout resets the shared state.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Database;
using Firebase.Auth;
using Firebase.Extensions;
using System.Collections;
using System;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace QuadeRex
{
    public class SocialProfileManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last instance to wake is the one that static callers such as the
        /// picture widget reach.
        /// </summary>
        public static SocialProfileManager Instance;

        public string DATABASEURL = "";

        /// <summary>
        /// Top-level node under which each player's record is keyed by Facebook user id, as
        /// users/&lt;userId&gt;.
        /// </summary>
        public const string USERFIELD = "users";
        /// <summary>
        /// Child key for the balance; whether it is present decides if a stored record counts as
        /// existing (see SyncField).
        /// </summary>
        public const string BALANCEFIELD = "PlayerBalance";
        public const string TOKENFIELD = "FacebookToken";

        /// <summary>
        /// Names of the statistic children to copy from the stored record, filled in Init; the sync
        /// coroutine loops over them, so Init must have run past its online-features check first.
        /// </summary>
        string[] STATISTICSFIELDS;

        /// <summary>
        /// Static hooks for UI: LoginCallbackEvent fires when data sync starts,
        /// loginCancelCallbackEvent on cancel, failure or logout, and DatabaseSyncCallbackEvent
        /// once the balance is synced.
        /// </summary>
        public static System.Action LoginCallbackEvent, loginCancelCallbackEvent, DatabaseSyncCallbackEvent;
        [System.Obsolete] TMPro.FastAction loginCallback;
        [System.Obsolete] TMPro.FastAction loginCancelCallback;
        protected System.Action<int> countCallback;
        protected System.Action<Texture2D> imageFetchCallback;
        /// <summary>
        /// -1 means no balance has been resolved yet; the sync coroutine moves on only once this
        /// holds 0 or more.
        /// </summary>
        protected int _balanceFromCallback = -1;
        protected string _fetchedName;
        protected Texture2D _fetchedImage;
        public string FetchedName => _fetchedName;
        public Texture2D FetchedImage => _fetchedImage;
        public bool IsDoneLogAndSync { get => isDoneLogAndSync; set => isDoneLogAndSync = value; }

        protected DatabaseReference _databaseRoot, _userDbRef;
        protected FirebaseDatabase _database;
        /// <summary>
        /// _snapshotPlayerInfo and _snapshotIsNotAvailable together signal that the database read
        /// has finished; the coroutine waits until either one is set.
        /// </summary>
        protected DataSnapshot _snapshotPlayerInfo;
        protected bool _snapshotIsNotAvailable;

        /// <summary>
        /// Created only when a fresh record is written from local data; SyncUpBalanceEvent checks
        /// it to decide whether to overwrite the local balance.
        /// </summary>
        protected SocialProfileData _profileData;
        /// <summary>
        /// True only after FinishSyncLoginData; isLogged needs it together with an active Facebook
        /// session.
        /// </summary>
        protected bool isDoneLogAndSync;

        protected void Awake()
        {
            SocialProfileManager.Instance = this;
        }

        [System.Obsolete]
        public void AttachLoginCallback(System.Action callback = null)
        {
            if(callback != null)
            loginCallback.Add(callback);
        }

        public void Init()
        {
            // With online features off, FB.Init is not called, so LoginFacebook later finds the
            // SDK uninitialised and does nothing.
            if (!GameConstants.OnlineFeaturesOn) return;

            // Must be filled before any sync, because the coroutine iterates these names.
            STATISTICSFIELDS = GenericSingleton<PlayerManager>.Instance.ReturnStatisticsFieldsNames();
            // When a session is still valid at startup, the sync path runs without a login prompt;
            // AuthCallback gets null, which it reads only in the not-logged-in branch.
            FB.Init(() =>
            {
                if (FB.IsInitialized && FB.IsLoggedIn)
                {
                    AuthCallback(null);
                }
            });
        }

        public void Login(System.Action callback = null, System.Action errorCallback = null)
        {
            // Cleared so that isLogged reports false until the new sync finishes.
            isDoneLogAndSync = false;
            LoginFacebook();
        }

        public void Logout()
        {
            // Started before FB.LogOut; the coroutine raises the query blocker and fires
            // loginCancelCallbackEvent only after the session has dropped.
            StartCoroutine(WaitForLogOut());
            FB.LogOut();
            isDoneLogAndSync = false;
            _fetchedImage = null;
            _fetchedName = null;
            _snapshotPlayerInfo = null;
            _profileData = null;
            _snapshotIsNotAvailable = false;
            _balanceFromCallback = -1;
            // Removes the write-back handlers added in FinishSyncLoginData; otherwise balance
            // changes after logout would still be written through the old _userDbRef.
            BalanceManager.BalanceSet -= FirebaseDataBalanceUpdate;
            BalanceManager.RollUpdateBalance -= FirebaseDataBalanceUpdate;
            BalanceManager.SnapUpdateBalance -= FirebaseDataBalanceUpdate;
        }

        protected IEnumerator WaitForLogOut()
        {
            VeilManager.ShowQueryBlocker();
            yield return new WaitWhile(()=>FB.IsLoggedIn);

            loginCancelCallbackEvent?.Invoke();
        }



        public void LoginFacebook()
        {
            if (FB.IsInitialized)
            {
                AuthFacebook();
            }
        }

        private void AuthFacebook()
        {
            FB.LogInWithReadPermissions(callback: AuthCallback);
        }

        private void AuthCallback(ILoginResult result)
        {
            // Checked before result is touched, because on the startup path result is null.
            if (FB.IsLoggedIn) 
            {
                var aToken = AccessToken.CurrentAccessToken;
                // The coroutine and the Firebase sign-in run at the same time; the coroutine
                // advances only after FirebaseDataSync's read sets one of the snapshot fields.
                StartCoroutine(FirDataSyncAwaitForComplete());
                // The token is captured once, so sign-in and the database path use the same
                // session; the record is keyed by the Facebook user id, not the Firebase uid.
                FirebaseAuth(aToken.TokenString, () => { FirebaseDataSync(aToken.TokenString, aToken.UserId); });
                return;
            } 
            // Reached only when not logged in; a user cancel skips the error message but still
            // raises the cancel event.
            if(!result.Cancelled)
            {
                FirebaseSyncBlockerUI.ShowBlockerEvent?.Invoke();
                FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Facebook login failed!:" + result.Error);
                FirebaseSyncBlockerUI.HideBlockerEvent?.Invoke(2);
            }
            loginCancelCallbackEvent?.Invoke();
            // Cancelled or other error
            Debug.Log("User cancelled login");
        }

        /// <summary>
        /// Runs onSignedIn on the main thread only after a successful sign-in; on cancel or fault
        /// it shows the blocker message and returns, so FirebaseDataSync does not run and the sync
        /// coroutine keeps waiting.
        /// </summary>
        protected void FirebaseAuth(string accessToken, System.Action onSignedIn)
        {
            Firebase.Auth.FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
            Credential credential = FacebookAuthProvider.GetCredential(accessToken);
            auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled)
                {
                    FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Sorry...Profile servers are not available. Please try again later.");
                    FirebaseSyncBlockerUI.HideBlockerEvent?.Invoke(2);
                    Debug.LogError("SignInWithCredentialAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Sorry...Profile servers are not available. Please try again later.");
                    FirebaseSyncBlockerUI.HideBlockerEvent?.Invoke(2);
                    Debug.LogError("SignInWithCredentialAsync encountered an error: " + task.Exception);
                    return;
                }

                FirebaseUser newUser = task.Result;
                Debug.LogFormat("User signed in successfully: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);

                onSignedIn?.Invoke();
            });
        }

        private void FirebaseDataSync(string token, string userId)
        {
            _database = FirebaseDatabase.DefaultInstance;
            _databaseRoot = _database.RootReference;
            // Cleared so that the coroutine's wait covers this read and not an earlier one.
            _snapshotPlayerInfo = null;

            // Reads the whole player node in one request.
            _userDbRef = _database.GetReference(USERFIELD).Child(userId);
            Debug.Log(_userDbRef);
            _userDbRef.GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.Log(task.Exception.Source);
                    Debug.Log(task.Exception.Message);
                    Debug.Log(task.Status.ToString());
                    Debug.Log(task.Exception.StackTrace);
                    Debug.Log("FirebaseDataSync GET failed!");

                    // On a fault neither snapshot field is set; the cancel event and the blocker
                    // message report the failure instead.
                    loginCancelCallbackEvent?.Invoke();
                    FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Sorry...Profile servers are not available. Please try again later.");
                    FirebaseSyncBlockerUI.HideBlockerEvent?.Invoke(2);
                }

                else if (task.IsCompleted)
                {
                    Debug.Log("task.result " + task.Result);
                    _snapshotPlayerInfo = task.Result;


                    // A returned snapshot that lacks the balance child is handled in SyncField,
                    // which creates a fresh record just as this flag leads it to.
                    if (_snapshotPlayerInfo == null)
                    {
                        _snapshotIsNotAvailable = true;
                    }

                }
            });
        }

        /// <summary>
        /// Example: a returning player with 500 stored gets each statistic copied and
        /// _balanceFromCallback set to 500, so the local balance becomes 500. A new player gets a
        /// record built from local values and keeps the local balance, because _profileData is then
        /// set.
        /// </summary>
        IEnumerator FirDataSyncAwaitForComplete()
        {
            FetchProfileImageQuery();
            FetchUserName();

            LoginCallbackEvent?.Invoke();
            FirebaseSyncBlockerUI.ShowBlockerEvent?.Invoke();
            FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Retrieving your online profile data...");

            // Blocks until FirebaseDataSync's read either stores a snapshot or marks it as
            // unavailable.
            yield return new WaitWhile(()=>_snapshotPlayerInfo==null && !_snapshotIsNotAvailable);
            FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Organizing your profile data...");


            // With no snapshot, only the balance path runs; it writes a fresh record, and no
            // statistics are copied down.
            if (_snapshotIsNotAvailable)
            {
                SyncField(null, BALANCEFIELD);
            }
            else
            {
                // Statistics are copied before the balance, so they are already local when
                // SyncUpBalanceEvent finishes the sync.
                foreach (string sf in STATISTICSFIELDS)
                {
                    SyncField(_snapshotPlayerInfo, sf);
                }

                SyncField(_snapshotPlayerInfo, BALANCEFIELD);
            }

            // For a stored balance this passes at once; for a new record it waits until the write
            // completes.
            yield return new WaitWhile(()=> _balanceFromCallback < 0);

            SyncUpBalanceEvent(_balanceFromCallback);
        }

        /// <summary>
        /// The amount argument is not used; the value written is BalanceManager.CurrentBalance at
        /// the moment the event fires.
        /// </summary>
        protected void FirebaseDataBalanceUpdate(int amount)
        {
            _userDbRef.Child(BALANCEFIELD).SetValueAsync(BalanceManager.CurrentBalance);
        }

        protected void SyncField(DataSnapshot snapshot, string fieldname)
        {
            // A null snapshot yields null through the ?. chain, and the balance branch treats that
            // the same as a missing field.
            var fieldValue = snapshot?.Child(fieldname).GetValue(true);


            //Making sure balance was synced up
            if (fieldname == BALANCEFIELD)
            {
                if (fieldValue == null)
                {
                    // SetRawJsonValueAsync replaces the whole user node with the JSON built from
                    // local PlayerManager values.
                    _userDbRef.SetRawJsonValueAsync(CreatePlayerInfo()).ContinueWithOnMainThread(task =>
                    {
                        if (task.IsFaulted)
                        {
                            Debug.Log(task.Exception.Source);
                            Debug.Log("FirebaseDataSync failed!");

                            loginCancelCallbackEvent?.Invoke();
                            FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Sorry...Profile servers are not available. Please try again later.");
                            FirebaseSyncBlockerUI.HideBlockerEvent?.Invoke(2);
                        }

                        else if (task.IsCompleted)
                        {
                            Debug.Log("Changed Pushed! :: " + System.DateTime.Now.ToLongTimeString());
                            // The local balance becomes the synced value; because _profileData is
                            // now set, SyncUpBalanceEvent leaves the local balance unchanged.
                            _balanceFromCallback = GenericSingleton<PlayerManager>.Instance.PlayerBalance;

                        }
                    });
                }
                else
                {
                    // Example: a stored 1500 gives 1500 here; a stored value whose text is not an
                    // integer, such as "12.5", makes int.Parse throw.
                    _balanceFromCallback = int.Parse(fieldValue.ToString());
                }
            }
            else // Sync data to local
            {
                // A statistic missing from the record leaves its local value as it was.
                if(fieldValue != null)
                SyncUpStatistics(fieldname, fieldValue);
            }
        }

        public void FirebaseDataStatisticsFieldUpdate(string fieldname, object value)
        {
            // Needs a completed FirebaseDataSync, because _userDbRef is set only there.
            _userDbRef.Child(fieldname).SetValueAsync(value);
        }

        public bool isLogged()
        {
            return FB.IsLoggedIn && isDoneLogAndSync;
        }

        public void GetUserNameQuery(System.Action<string> usernamecallback)
        {
            StartCoroutine(GetUserNameQuerySeq(usernamecallback));

        }

        protected IEnumerator GetUserNameQuerySeq(System.Action<string> usernamecallback)
        {
            // Waits until FetchUserName succeeds; if the Graph call fails, the name stays null and
            // the callback does not run.
            yield return new WaitWhile(()=> FetchedName == null);
            usernamecallback.Invoke(FetchedName);
        }

        private void FetchUserName()
        {
            FB.API("/me/?fields=first_name", HttpMethod.GET, (result) =>
            {
                if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                {
                    _fetchedName = result.ResultDictionary["first_name"].ToString();

                    GenericSingleton<PlayerManager>.Instance.UserName = _fetchedName;
                }
            }, null);
        }

        public void GetFriendCountQuery(System.Action<int> countCallback)
        {
            // The callback goes into a single shared field, so a second query made before the
            // first returns replaces the earlier callback.
            FB.API("/me/friends", HttpMethod.GET, FriendResult, null);

            this.countCallback = countCallback;
        }

        public void FriendResult(IGraphResult result)
        {
            // Counts the entries in the "data" list of the Graph response.
            List<object> friendList = result.ResultDictionary["data"] as List<object>;

            Debug.Log("FriendResult query result = " + friendList.Count);
            countCallback(friendList.Count);
        }


        public void GetProfileImageQuery(System.Action<Texture2D> imageFetchCallback)
        {
            StartCoroutine(GetProfileImageQuerySeq(imageFetchCallback));
        }

        private IEnumerator GetProfileImageQuerySeq(System.Action<Texture2D> imageFetchCallback)
        {
            // Waits for ProfilePhotoCallback to store a texture, then another half second before
            // handing it over.
            yield return new WaitWhile(() => FetchedImage == null);
            yield return new WaitForSeconds(.5f);

            imageFetchCallback(FetchedImage);
        }

        private void FetchProfileImageQuery()
        {
            FB.API("/me/picture?type=large", HttpMethod.GET, ProfilePhotoCallback, null);
        }

        private void ProfilePhotoCallback(IGraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && ! result.Cancelled)
            {
                _fetchedImage = result.Texture;
            }
        }



        /// <summary>
        /// Builds the initial record from local PlayerManager values, with the two flags stored as
        /// 1 or 0. Keeping it in _profileData also marks that this sync created the record from
        /// local data.
        /// </summary>
        private string CreatePlayerInfo()
        {
            _profileData = new SocialProfileData(
                GenericSingleton<PlayerManager>.Instance.PlayerBalance, 
                GenericSingleton<PlayerManager>.Instance.TotalBonusJackpot,
                GenericSingleton<PlayerManager>.Instance.TotalWinnings,
                GenericSingleton<PlayerManager>.Instance.TotalWins,
                GenericSingleton<PlayerManager>.Instance.TotalLosses,
                GenericSingleton<PlayerManager>.Instance.IsFirstTimeUserOnline ? 1 : 0,
                GenericSingleton<PlayerManager>.Instance.IsAcceptedTerms ? 1 : 0
                );
            string json = _profileData.ReturnJSON();
            Debug.Log(json);
            return json;
        }

        private void FinishSyncLoginData()
        {
            //Updating balance for each balance change
            BalanceManager.BalanceSet += FirebaseDataBalanceUpdate;
            BalanceManager.RollUpdateBalance += FirebaseDataBalanceUpdate;
            BalanceManager.SnapUpdateBalance += FirebaseDataBalanceUpdate;

            FirebaseSyncBlockerUI.ShowBlockerEventWithParams?.Invoke("Profile synchronization is completed. You are online!");
            FirebaseSyncBlockerUI.HideBlockerEvent?.Invoke(2);

            DatabaseSyncCallbackEvent?.Invoke();
            // Set after DatabaseSyncCallbackEvent fires, so handlers of that event still see
            // isLogged() as false.
            isDoneLogAndSync = true;
        }

        private void SyncUpBalanceEvent(int amount)
        {
            // Only a balance read from the database overwrites the local one; a record just
            // written from local data leaves the local balance as it is.
            if(_profileData==null)GenericSingleton<PlayerManager>.Instance.PlayerBalance = amount;
            Debug.Log("playerbalance_temp = " + amount);
            FinishSyncLoginData();
        }

        private void SyncUpStatistics(string name, object amount)
        {
            GenericSingleton<PlayerManager>.Instance.SetStatisticsFieldByName(name, amount);
            Debug.Log(name + "_temp = "+ amount);
        }
    }
}
