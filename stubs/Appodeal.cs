// Stand-in for the ad SDK: initialize makes an ad type loaded, isLoaded says so, show prints
// which ad it showed. No ad network is reached.
using System;

namespace AppodealAds.Unity.Api {
	public static class Appodeal {
		public const int INTERSTITIAL = 1;
		public const int REWARDED_VIDEO = 2;
		static int loaded;

		public static void setTesting(bool testing) {
		}

		public static void initialize(string appKey, int adTypes, bool hasConsent) { loaded |= adTypes; }

		public static bool isLoaded(int adTypes) { return (loaded & adTypes) == adTypes; }

		public static void show(int adTypes) {
			Console.WriteLine(adTypes == INTERSTITIAL ? "[ad] interstitial shown" : "[ad] rewarded video shown");
		}
	}
}
