// Stand-in for the AppAdvisory ads SDK (AppAdvisory.Ads.AdsManager, interstitial ads):
// an ad is always ready, and showing one only logs what would be shown.
using UnityEngine;

namespace AppAdvisory.Ads
{
	public class AdsManager
	{
		public bool CanShowAds()
		{
			return true;
		}

		public void ShowAds()
		{
			Debug.Log("Ads: would show an interstitial ad");
		}

		public void ShowRandAds()
		{
			Debug.Log("Ads: would show an ad from a randomly chosen network");
		}
	}
}
