// Stand-in for the mobile-ads plugin's InterstitialAd: no ad is fetched or shown, each call prints
// a line; loaded after LoadAd, Show closes it at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private string adUnitId;
		private bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Engine.Print("Ads: interstitial " + adUnitId + " load, " + request.Describe());
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			Engine.Print("Ads: interstitial " + adUnitId + " shown");
			loaded = false;
			Engine.Print("Ads: interstitial " + adUnitId + " closed");
			if (OnAdClosed != null) {
				OnAdClosed(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			Engine.Print("Ads: interstitial " + adUnitId + " destroyed");
		}
	}
}
