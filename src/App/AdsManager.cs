using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace App {
	/// <summary>
	/// What a rewarded ad is watched for
	/// </summary>
	public enum AdType {
		Rewind,
		Diamonds,
		PerfectTargetMission,
		SizeUpMission,
		GameScoreCountMission
	}

	/// <summary>
	/// Loads and shows the interstitial and the rewarded ad. The ad network may call back on
	/// another thread, so rewards reach the game through <see cref="DoOnMainThread"/>.
	/// </summary>
	public class AdsManager : MonoBehaviour {

		/// <summary>
		/// Ad unit of the interstitial
		/// </summary>
		[SerializeField]
		private string interstitialAdUnitId = "interstitial";

		/// <summary>
		/// Ad unit of the rewarded ad
		/// </summary>
		[SerializeField]
		private string rewardedAdUnitId = "rewarded";

		private InterstitialAd interstitialAd;

		private RewardedAd rewardedAd;

		/// <summary>
		/// What the last rewarded ad shown was for
		/// </summary>
		private AdType adType;

		/// <summary>
		/// Sets up both ads on the first call; loads whichever is not loaded
		/// </summary>
		public void InitAds () {
			if (interstitialAd == null) {
				interstitialAd = new InterstitialAd (interstitialAdUnitId);
				interstitialAd.OnAdFailedToLoad += HandleAdFailedToLoad;
				interstitialAd.OnAdClosed += (sender, args) => OnMainThread (() => interstitialAd.LoadAd (new AdRequest.Builder ().Build ()));
				rewardedAd = new RewardedAd (rewardedAdUnitId);
				rewardedAd.OnAdFailedToLoad += HandleAdFailedToLoad;
				rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
				rewardedAd.OnAdClosed += (sender, args) => OnMainThread (() => rewardedAd.LoadAd (new AdRequest.Builder ().Build ()));
			}
			if (!interstitialAd.IsLoaded ()) {
				interstitialAd.LoadAd (new AdRequest.Builder ().Build ());
			}
			if (!rewardedAd.IsLoaded ()) {
				rewardedAd.LoadAd (new AdRequest.Builder ().Build ());
			}
		}

		public bool IsRewardedAdAvailable () {
			return rewardedAd != null && rewardedAd.IsLoaded ();
		}

		public bool IsInterstitialAdAvailable () {
			return interstitialAd != null && interstitialAd.IsLoaded ();
		}

		/// <summary>
		/// Shows the interstitial if one is loaded
		/// </summary>
		public void ShowGameplayAd () {
			if (IsInterstitialAdAvailable ()) {
				interstitialAd.Show ();
			}
		}

		/// <summary>
		/// Shows the rewarded ad, if one is loaded, for the given purpose
		/// </summary>
		/// <param name="type">What the reward is for</param>
		public void ShowRewardedAd (AdType type) {
			if (IsRewardedAdAvailable ()) {
				adType = type;
				rewardedAd.Show ();
			}
		}

		public AdType GetAdType () {
			return adType;
		}

		/// <summary>
		/// Rewinds and diamonds are paid on "RewardedAdFinished", missions unlocked on "MissionUnlocked"
		/// </summary>
		private void HandleUserEarnedReward (object sender, Reward args) {
			string eventName = adType == AdType.Rewind || adType == AdType.Diamonds ? "RewardedAdFinished" : "MissionUnlocked";
			OnMainThread (() => EventManager.TriggerEvent (eventName));
		}

		private void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
			OnMainThread (() => Debug.Log ("Ad failed to load: " + args.Message));
		}

		private void OnMainThread (Action action) {
			GetComponent<DoOnMainThread> ().Enqueue (action);
		}
	}
}
