// Stand-in for the mobile-ads plugin's BannerView: no ad is fetched or shown, each call prints a line.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Engine.Print("Ads: banner " + adUnitId + " created, " + adSize.Width + "x" + adSize.Height + " at " + position);
		}

		public void LoadAd(AdRequest request)
		{
			Engine.Print("Ads: banner " + adUnitId + " load, " + request.Describe());
		}

		public void Destroy()
		{
			Engine.Print("Ads: banner " + adUnitId + " destroyed");
		}
	}
}
