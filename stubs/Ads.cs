// Stands in for the ad services (Unity Ads, AdMob, Chartboost): they are not rebuilt. No ad is ready here,
// and an ad asked for is printed, not shown.
using UnityEngine;

namespace UnityEngine.Advertisements {

	public static class Advertisement {

		/// <summary>
		/// Always false here, unlike Unity Ads.
		/// </summary>
		public static bool IsReady() => false;
		public static void Show() => MonoBehaviour.print("Unity Ads: ad asked, none shown");
	}
}

namespace ChartboostSDK {

	public class CBLocation {

		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost {

		public static void showInterstitial(CBLocation location) => MonoBehaviour.print("Chartboost: interstitial asked, none shown");
	}
}

public class GoogleMobileAdsDemoScript : MonoBehaviour {

	public void ShowInterstitial()
	{
		print("AdMob: interstitial asked, none shown");
	}
}
