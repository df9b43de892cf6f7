// Stand-in for Google Mobile Ads 3.x (namespace GoogleMobileAds.Api: AdSize, AdPosition, AdRequest,
// BannerView, InterstitialAd and their events) as the game's ad code calls it. No network and
// nothing drawn; AdSize.LargeBanner (320x100) is included because the game uses it.
// Really does: LoadAd always succeeds and fires AdLoaded at once; a banner's Show/Hide/Destroy are
// logged. An interstitial is loaded until shown; Show logs it, fires AdOpened at once and AdClosed on
// the next frame (the player closing it), as the real SDK reports those later.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize LargeBanner = new AdSize(320, 100);
		public static readonly AdSize MediumRectangle = new AdSize(300, 250);
		public static readonly AdSize IABBanner = new AdSize(468, 60);
		public static readonly AdSize Leaderboard = new AdSize(728, 90);
		public static readonly AdSize SmartBanner = new AdSize(-1, -2);

		readonly int width, height;

		AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return width + "x" + height;
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class BannerView
	{
		readonly string adUnitId;
		readonly AdSize adSize;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("[AdMob] Banner " + adSize + " loaded (" + adUnitId + ")");
			if (AdLoaded != null)
				AdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			Debug.Log("[AdMob] Banner shown");
		}

		public void Hide()
		{
			Debug.Log("[AdMob] Banner hidden");
		}

		public void Destroy()
		{
			Debug.Log("[AdMob] Banner destroyed");
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("[AdMob] Interstitial loaded (" + adUnitId + ")");
			loaded = true;
			if (AdLoaded != null)
				AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("[AdMob] Interstitial shown");
			if (AdOpened != null)
				AdOpened(this, EventArgs.Empty);
			PluginCallbacks.Post(() =>
			{
				Debug.Log("[AdMob] Interstitial closed");
				if (AdClosed != null)
					AdClosed(this, EventArgs.Empty);
			});
		}

		public void Destroy()
		{
			loaded = false;
		}
	}
}
