// Stand-in of the Google Mobile Ads plug-in's InterstitialAd, a service stand-in without network.
// A load is ready at once; Show prints, and the ad reports closed on the next frame.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (destroyed) return;
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		/// <summary>A shown ad is used up; a new one must be loaded.</summary>
		public void Show()
		{
			if (!IsLoaded()) return;
			loaded = false;
			Engine.Print("admob interstitial " + adUnitId + " shown");
			Plugins.NextFrame.Run("AdMobInterstitial", () =>
			{
				if (destroyed) return;
				Engine.Print("admob interstitial " + adUnitId + " closed");
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Destroy()
		{
			destroyed = true;
		}
	}
}
