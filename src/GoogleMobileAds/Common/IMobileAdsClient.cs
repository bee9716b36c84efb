namespace GoogleMobileAds.Common
{
	// IMobileAdsClient is an interface for the global MobileAds object.
	public interface IMobileAdsClient
	{
		// Initialize the Google Mobile Ads SDK.
		void Initialize(string appId);

		// Sets the application's volume.
		void SetApplicationVolume(float volume);

		// Sets the mute state.
		void SetApplicationMuted(bool muted);

		// Sets the application pause on background for iOS.
		void SetiOSAppPauseOnBackground(bool pause);
	}
}
