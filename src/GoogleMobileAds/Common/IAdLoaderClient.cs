using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	// IAdLoaderClient is an interface for loading native ads.
	public interface IAdLoaderClient
	{
		/// <summary>
		/// LoadAd returns nothing, so the result of a load reaches callers only through these
		/// events.
		/// </summary>
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		// Starts loading an ad using the specified request.
		void LoadAd(AdRequest request);
	}
}
