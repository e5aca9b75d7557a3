namespace AdColony
{
	/// <summary>
	///	Maps to the corresponding AdColonyZoneType in AdColony.h
	/// </summary>
	public enum AdZoneType
	{
		AdColonyZoneTypeInterstitial = 0,
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative
	}

	public enum AdOrientationType
	{
		AdColonyOrientationPortrait = 0,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll 
	}
	
	public enum AdsIAPEngagementType
	{
		AdColonyIAPEngagementEndCard = 0,
		AdColonyIAPEngagementOverlay
	}
}
