namespace QuadeRex
{
	/// <summary>
	/// Game-wide values. OnlineFeaturesOn is set by Preload's connection check, the machine minimums by
	/// MainMenu, BigWinTriggerAmount by WheelSpinner; the rest come from the constants config
	/// through GameConstantsController.
	/// </summary>
	public static class GameConstants
	{
		public static bool OnlineFeaturesOn;

		public static int minDeucesWild = 200;
		public static int minDoubleBonus = 200;
		public static int minAcesEights = 300;
		public static int minDeucesJokersWild = 300;

		public static int BigWinTriggerAmount;

		public static int StartingBalance;
		public static int BigSpinCost;
		public static int BustOutMinBalance;
		public static int BustOutFreeChips;
		public static string AdWarningText;
	}
}
