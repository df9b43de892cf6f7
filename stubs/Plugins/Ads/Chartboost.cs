// Stand-in for the Chartboost SDK (namespace ChartboostSDK: Chartboost, CBLocation and its events) as
// the game's ad code calls it. No network and nothing drawn.
// Really does: caching an interstitial or a rewarded video makes it available at once; showing one
// logs the show, uses up the cached ad (cached again at once when auto-caching is on) and fires the
// callbacks the real SDK fires when the player watches to the end and closes: a rewarded video gives
// didCompleteRewardedVideo(location, 300), the reward that the game names for its video, and then
// didCloseRewardedVideo; an interstitial gives didCloseInterstitial. Callbacks fire synchronously, inside
// the show call. Nothing is ever clicked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		/// <summary>Coins the rewarded video gives (set in the Chartboost dashboard for the real SDK): the 300 that
		/// the game's slot machine shows for its video (the shop's video offer names no amount).</summary>
		const int RewardedVideoReward = 300;

		static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
		static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();
		static bool autoCache = true;

		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		// Host interface: a fresh start of the app has no listeners left from the last one.
		internal static void Reset()
		{
			didCloseInterstitial = didClickInterstitial = didCloseRewardedVideo = didClickRewardedVideo = null;
			didCompleteRewardedVideo = null;
		}

		public static void setAutoCacheAds(bool autoCacheAds)
		{
			autoCache = autoCacheAds;
		}

		/// <summary>Always false: an ad is over by the time its show call returns.</summary>
		public static bool isImpressionVisible()
		{
			return false;
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return interstitials.Contains(location);
		}

		public static void cacheInterstitial(CBLocation location)
		{
			Debug.Log("[Chartboost] Interstitial cached at " + location);
			interstitials.Add(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!interstitials.Remove(location))
			{
				Debug.Log("[Chartboost] No interstitial cached at " + location);
				return;
			}
			Debug.Log("[Chartboost] Interstitial shown at " + location);
			if (autoCache)
				interstitials.Add(location);
			if (didCloseInterstitial != null)
				didCloseInterstitial(location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return rewardedVideos.Contains(location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			Debug.Log("[Chartboost] Rewarded video cached at " + location);
			rewardedVideos.Add(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!rewardedVideos.Remove(location))
			{
				Debug.Log("[Chartboost] No rewarded video cached at " + location);
				return;
			}
			Debug.Log("[Chartboost] Rewarded video shown at " + location + ", reward " + RewardedVideoReward);
			if (autoCache)
				rewardedVideos.Add(location);
			if (didCompleteRewardedVideo != null)
				didCompleteRewardedVideo(location, RewardedVideoReward);
			if (didCloseRewardedVideo != null)
				didCloseRewardedVideo(location);
		}
	}
}
