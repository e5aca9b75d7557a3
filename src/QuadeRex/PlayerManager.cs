/*
 * Keeps the player's profile: name, win and loss totals, jackpot and winnings counts, consent
 * flags, audio and notification settings, and a view of the chip balance. Awake loads stats and
 * settings from PlayerPrefsManager, then finds the balance and social components if none were
 * assigned. Each stat setter saves the change locally and, when the social profile is logged in,
 * pushes it to the online statistics store. The name-keyed get and set methods give that sync one
 * way to reach the same six fields. Balance reads and writes are delegated to the static
 * BalanceManager.
 */
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;

namespace QuadeRex
{
	public class PlayerManager : GenericSingleton<PlayerManager>
	{
		/// <summary>
		/// Savegame settings/data
		/// </summary>

		#region user settings n example
        [SerializeField]
        protected BalanceManager _balanceManager;
        /// <summary>
        /// Found among the children in Awake when not assigned. The stat setters call it directly,
        /// so it must be resolved before any of them runs.
        /// </summary>
        [SerializeField]
        protected SocialProfileManager _socialProfileManager;

        protected string _userName;
        protected int _totalWins, _totalLosses, _totalBonusJackpots, _totalWinnings;
        /// <summary>
        /// Set to false on every load, and its setter does not save it locally; only the online
        /// store receives it.
        /// </summary>
        private bool _isFirstTimeUserOnline;
        private bool _isAcceptedTerms;

        public bool IsMusicOn { get; protected set; }
        public bool IsSoundOn { get; protected set; }
        public bool IsNotifsOn { get; protected set; }
        
        public string UserName
        {
            get { return _userName; }
            // Setting the name saves it; reads return the cached field.
            set { _userName = value;
                PlayerPrefsManager.SetString(PREFS_USERNAME_KEY, _userName);
            }
        }

        public int TotalWins
        {
            get { return _totalWins; }
            set
            {
                _totalWins = value;
                PlayerPrefsManager.SetInt(PREFS_WINS_KEY, _totalWins);
                // The local write always happens; the online update is skipped while logged out,
                // so stats changed offline are stored only locally.
                if (_socialProfileManager.isLogged())
                    _socialProfileManager.FirebaseDataStatisticsFieldUpdate(PREFS_WINS_KEY, _totalWins);
            }
        }

        public int TotalLosses
        {
            get { return _totalLosses; }
            set{ _totalLosses = value;
                PlayerPrefsManager.SetInt(PREFS_LOSS_KEY, _totalLosses);
                if (_socialProfileManager.isLogged())
                    _socialProfileManager.FirebaseDataStatisticsFieldUpdate(PREFS_LOSS_KEY, _totalLosses);
            }
        }

        public int TotalBonusJackpot
        {
            get { return _totalBonusJackpots; }
            set{ _totalBonusJackpots = value;
                PlayerPrefsManager.SetInt(PREFS_JACKPOT_KEY, _totalBonusJackpots);
                if (_socialProfileManager.isLogged())
                    _socialProfileManager.FirebaseDataStatisticsFieldUpdate(PREFS_JACKPOT_KEY, _totalBonusJackpots);
            }
        }
        public int TotalWinnings
        {
            get { return _totalWinnings; }
            set{ _totalWinnings = value;
                PlayerPrefsManager.SetInt(PREFS_WINNINGS_KEY, _totalWinnings);
                if (_socialProfileManager.isLogged())
                    _socialProfileManager.FirebaseDataStatisticsFieldUpdate(PREFS_WINNINGS_KEY, _totalWinnings);
            }
        }

        public bool IsFirstTimeUserOnline
        {
            get { return _isFirstTimeUserOnline; }
            set
            {
                _isFirstTimeUserOnline = value;
                if (_socialProfileManager.isLogged())
                    _socialProfileManager.FirebaseDataStatisticsFieldUpdate(PREFS_FIRSTTIME, _isFirstTimeUserOnline ? 1 : 0);
            }
        }
        
        public bool IsAcceptedTerms
        {
            get { return _isAcceptedTerms; }
            set
            {
                _isAcceptedTerms = value;
                PlayerPrefsManager.SetInt(PREFS_ACCEPTTERMS, _isAcceptedTerms ? 1 : 0);
                if (_socialProfileManager.isLogged())
                    _socialProfileManager.FirebaseDataStatisticsFieldUpdate(PREFS_ACCEPTTERMS, _isAcceptedTerms ? 1 : 0);
            }
        }
        
        /// <summary>
        /// Delegates to BalanceManager so the balance lives in one place.
        /// </summary>
        public int PlayerBalance
            {
                get
                {
                    return BalanceManager.CurrentBalance;
                }
                set
                {
                    // Flushes pending prefs first; SetBalance then writes the new value through
                    // PlayerPrefsManager.SetInt.
                    PlayerPrefsManager.Save();
                    BalanceManager.SetBalance(value);
                }
            }
        #endregion


        #region keys n example
        public const string GuestName = "Guest";
		private const string PREFS_MUSIC_KEY = "Music";
		private const string PREFS_SOUND_KEY = "Sound";
		private const string PREFS_NOTIFS_KEY = "Notifs";
		private const string PREFS_USERNAME_KEY = "UserName";
        private const string PREFS_WINS_KEY = "TotalWins";
        private const string PREFS_LOSS_KEY = "TotalLoss";
        private const string PREFS_JACKPOT_KEY = "TotalBonusJackpots";
        private const string PREFS_WINNINGS_KEY = "TotalWinnings";
        private const string PREFS_LOGGED_KEY = "Logged";
        /// <summary>
        /// Public so other classes can use the same keys for the online fields.
        /// </summary>
        public const string PREFS_FIRSTTIME = "FirstTimeUser";
        public const string PREFS_ACCEPTTERMS = "AcceptedTerms";
        #endregion

        public bool IsLoggedIn
        {
            get
            {
                return _socialProfileManager.isLogged();
            }
        }

        /// <summary>
        /// Order matters: base.Awake sets up the singleton, stats and settings load next, and the
        /// components are found last.
        /// </summary>
        public override void Awake()
        {
        	Debug.Log("PlayerManager:Awake()");
            base.Awake();
            AudioManager.PlaySoundEffectByName += PlaySoundEffectByName;
            
	        // Assigns the fields directly rather than through the properties, so loading neither
	        // saves the values again nor touches _socialProfileManager before it is found.
	        InitPlayerStats();
	        InitSettings();

	        if (!_balanceManager) _balanceManager = GetComponentInChildren<BalanceManager>();
            if (!_socialProfileManager) _socialProfileManager = GetComponentInChildren<SocialProfileManager>();
        }
		
        //SOCIALS
        public void SocialLogin()
        {
            Debug.Log("PlayerManager::SocialLogin");
            _socialProfileManager.Login(null, null);
        }

        public void SocialLogout()
        {
            Debug.Log("PlayerManager::SocialLogout");
            // The guest name is saved before the social logout call.
            UserName = GuestName;
            _socialProfileManager.Logout();
        }
        //END SOCIALS
        private void InitPlayerStats()
        {
            _userName = PlayerPrefsManager.GetString(PREFS_USERNAME_KEY, GuestName);
            _totalWins = PlayerPrefsManager.GetInt(PREFS_WINS_KEY, 0);
            _totalLosses = PlayerPrefsManager.GetInt(PREFS_LOSS_KEY, 0);
            _totalBonusJackpots = PlayerPrefsManager.GetInt(PREFS_JACKPOT_KEY, 0);
            _totalWinnings = PlayerPrefsManager.GetInt(PREFS_WINNINGS_KEY, 0);
	        _isFirstTimeUserOnline = false;
	        _isAcceptedTerms = PlayerPrefsManager.GetInt(PREFS_ACCEPTTERMS, 0)==1;
        }

        private void InitSettings()
        {
	        // Music and sound default to on, notifications to off. A missing key gets its default
	        // written, so later runs read it back.
	        if (PlayerPrefsManager.HasKey(PREFS_MUSIC_KEY))
	        {
		        IsMusicOn = PlayerPrefsManager.GetInt(PREFS_MUSIC_KEY, 0) == 1;
	        }
	        else
	        {
		        IsMusicOn = true;
		        // These writes go straight to Unity PlayerPrefs, so they bypass
		        // PlayerPrefsManager's session copies.
		        PlayerPrefs.SetInt(PREFS_MUSIC_KEY, IsMusicOn ? 1 : 0);
	        }
	        Debug.Log("IsMusicOn = " + IsMusicOn);
	        
	        if (PlayerPrefsManager.HasKey(PREFS_SOUND_KEY))
	        {
		        IsSoundOn = PlayerPrefsManager.GetInt(PREFS_SOUND_KEY, 0) == 1;
	        }
	        else
	        {
		        IsSoundOn = true;
		        PlayerPrefs.SetInt(PREFS_SOUND_KEY, IsSoundOn ? 1 : 0);
	        }
	        Debug.Log("IsSoundOn = " + IsSoundOn);
	        
	        if (PlayerPrefsManager.HasKey(PREFS_NOTIFS_KEY))
	        {
		        IsNotifsOn = PlayerPrefsManager.GetInt(PREFS_NOTIFS_KEY, 0) == 1;
	        }
	        else
	        {
		        IsNotifsOn = false;
		        PlayerPrefs.SetInt(PREFS_NOTIFS_KEY, IsNotifsOn ? 1 : 0);
	        }
	        Debug.Log("IsNotifsOn = " + IsNotifsOn);
        }
        
        /// <summary>
        /// Flips the flag, saves it and returns the new state to the caller.
        /// </summary>
        public bool ToggleMusic()
        {
	        IsMusicOn = !IsMusicOn;
	        PlayerPrefs.SetInt(PREFS_MUSIC_KEY, IsMusicOn ? 1 : 0);
	        return IsMusicOn;
        }

        public bool ToggleSound()
        {
	        IsSoundOn = !IsSoundOn;
	        PlayerPrefs.SetInt(PREFS_SOUND_KEY, IsSoundOn ? 1 : 0);
	        return IsSoundOn;
        }
        
        public bool ToggleNotifs()
        {
	        IsNotifsOn = !IsNotifsOn;
	        PlayerPrefs.SetInt(PREFS_NOTIFS_KEY, IsNotifsOn ? 1 : 0);
	        return IsNotifsOn;
        }
		
		public static int Gameplay_CurrVariant;
		
		public string GetMachineName()
		{
			// Values outside 0 to 4 keep this fallback name.
			string result = "Unknown Machine";
			
			switch (Gameplay_CurrVariant)
			{
				case 0:
					result="Jacks or Better";
					break;
				case 1:
					result="Deuces Wild";
					break;
				case 2:
					result="Double Bonus";
					break;
				case 3:
					result="Aces and Eights";
					break;
				case 4:
					result="Deuces and Jokers Wild";
					break;
			}

			return result;
		}
		
		
        //SOCIALS
		 public string[] ReturnStatisticsFieldsNames() {
			// The same six keys that GetStatisticsFieldByName and SetStatisticsFieldByName handle;
			// changing one list means changing all three.
			return new List<string>
			{
				PREFS_LOSS_KEY,
				PREFS_WINNINGS_KEY,
				PREFS_WINS_KEY,
				PREFS_JACKPOT_KEY,
				PREFS_FIRSTTIME,
				PREFS_ACCEPTTERMS
			}.ToArray();
		}
		 public object GetStatisticsFieldByName(string name) {
			 switch (name)
			 {
				 
				 case PREFS_LOSS_KEY:
					 return TotalLosses;
				 case PREFS_WINNINGS_KEY:
					 return TotalWinnings;
				 case PREFS_WINS_KEY:
					 return TotalWins;
				 case PREFS_JACKPOT_KEY:
					 return TotalBonusJackpot;
				 case PREFS_FIRSTTIME:
					 // Reads the saved flag, defaulting to 1 when it is absent, rather than the
					 // in-memory IsFirstTimeUserOnline.
					 return PlayerPrefsManager.GetInt(PREFS_FIRSTTIME, 1);
				 case PREFS_ACCEPTTERMS:
					 return PlayerPrefsManager.GetInt(PREFS_ACCEPTTERMS, 0);
				 default:
					 // Unknown names read as 0.
					 return 0;
			 }
        }
		 public void SetStatisticsFieldByName(string name, object value) {
			 // Values go through ToString and int.Parse, so text that is not an integer throws
			 // FormatException; for flags, 1 means true. Setting through the properties saves
			 // locally and pushes online again when logged in. Unknown names are ignored.
			 switch (name)
			 {
				 
				 case PREFS_LOSS_KEY:
					 TotalLosses = int.Parse(value.ToString());
					     break;
				 case PREFS_WINNINGS_KEY:
					 TotalWinnings = int.Parse(value.ToString());
					     break;
				 case PREFS_WINS_KEY:
					 TotalWins = int.Parse(value.ToString());
					     break;
				 case PREFS_JACKPOT_KEY:
					 TotalBonusJackpot = int.Parse(value.ToString());
					     break;
				 case PREFS_FIRSTTIME:
					 IsFirstTimeUserOnline = int.Parse(value.ToString()) == 1;
					     break;
				 case PREFS_ACCEPTTERMS:
					 IsAcceptedTerms = int.Parse(value.ToString()) == 1;
					     break;
				 default:
					     break;
			 }
		}
        //END SOCIALS

        protected void PlaySoundEffectByName(string name)
        {
            // Handler for AudioManager.PlaySoundEffectByName, subscribed in Awake; it passes the
            // name on to UIManager.PlaySound.
            UIManager.PlaySound(name);
        }
	}
}
