/*
 * Holds the player's chip balance in static state, clamps it at zero, saves it once initialized,
 * and tells listeners about changes through snap, roll or set events. The first Start loads the
 * saved balance.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace QuadeRex
{
	public class BalanceManager : MonoBehaviour
	{
		public const string BALANCE_PREFS_KEY = "Balance";
		
		public static System.Action<int> SnapUpdateBalance;
		public static System.Action<int> RollUpdateBalance;

		public static System.Action<int> BalanceSet;

		#region Private variables
		private static bool _balanceInitialized;

		private static int _currentBalance;

		public static int CurrentBalance
		{
			get { return _currentBalance; }
            // Negative values become 0. Before Start has run, the value is kept in memory only.
            private set
            {
                _currentBalance = value;

                if (_currentBalance < 0)
                {
                    _currentBalance = 0;
                }

                if (_balanceInitialized)
                    PlayerPrefsManager.SetInt(BALANCE_PREFS_KEY, _currentBalance);
            }
            
		}
		#endregion

		[SerializeField]
		private int StartingBalance;

		public static void ModifyBalance(int amount, bool NoRoll = false)
		{
			CurrentBalance += amount;

			// Debits, zero changes and NoRoll changes raise the snap event; positive changes raise
			// the roll event with the delta.
			if (NoRoll || amount <= 0)
			{
				SnapUpdateBalance?.Invoke(amount);
			}
			else
			{
				RollUpdateBalance?.Invoke(amount);
			}

			
		}

		public static void SetBalance(int amount)
		{
			CurrentBalance = amount;
			// Listeners receive amount as it was passed, before the zero clamp.
			BalanceSet?.Invoke(amount);
		}


		void Start()
		{
			if (!_balanceInitialized)
			{
				_balanceInitialized = true;
				// Adds any balance gained before initialization: a stored 1000 plus an earlier +50
				// becomes 1050. The flag is set first so this SetBalance gets saved.
				SetBalance(PlayerPrefsManager.GetInt(BALANCE_PREFS_KEY, StartingBalance) + CurrentBalance);
			}
		}
	}
}
