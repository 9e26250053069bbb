// Stand-ins for the ad networks: Unity Ads (UnityEngine.Advertisements), Chartboost (ChartboostSDK)
// and Vungle. No ad is fetched: each prints one line for the ad a user would see.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		static string gameId;

		static Advertisement() {
			Engine.resets.Add(() => gameId = null);
		}

		// An ad here closes as soon as it is shown.
		public static bool isShowing {
			get { return false; }
		}

		public static void Initialize(string appId, bool testMode) {
			gameId = appId;
		}

		// Ready when the id is not empty.
		public static bool IsReady() {
			return !string.IsNullOrEmpty(gameId);
		}

		public static void Show() {
			Console.WriteLine("Unity Ads: video ad shown (" + gameId + ")");
		}
	}
}

namespace ChartboostSDK {
	public enum CBLocation {
		Default
	}

	// Caching makes an ad of that kind available; showing uses the cache up.
	public static class Chartboost {
		static HashSet<string> cache = new HashSet<string>();

		static Chartboost() {
			UnityEngine.Engine.resets.Add(cache.Clear);
		}

		public static void cacheInterstitial(CBLocation location) => cache.Add("interstitial " + location);
		public static void cacheRewardedVideo(CBLocation location) => cache.Add("rewarded video " + location);
		public static bool hasInterstitial(CBLocation location) => cache.Contains("interstitial " + location);
		public static bool hasRewardedVideo(CBLocation location) => cache.Contains("rewarded video " + location);
		public static void showInterstitial(CBLocation location) => Show("interstitial " + location);
		public static void showRewardedVideo(CBLocation location) => Show("rewarded video " + location);

		static void Show(string ad) {
			if (cache.Remove(ad)) Console.WriteLine("Chartboost: " + ad + " shown");
		}
	}
}

// An advert is available once init has an app id.
public static class Vungle {
	static string appId;

	static Vungle() {
		UnityEngine.Engine.resets.Add(() => appId = null);
	}

	public static void init(string androidAppId, string iosAppId, string winAppId) {
		appId = androidAppId;
	}

	public static bool isAdvertAvailable() {
		return !string.IsNullOrEmpty(appId);
	}

	public static void playAd(bool incentivized, string user, int orientation) {
		Console.WriteLine("Vungle: ad played (" + appId + ")");
	}
}
