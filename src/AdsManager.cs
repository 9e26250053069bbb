/*
 * Wraps four ad networks (AdMob through an Android plugin controller, Unity Ads, Chartboost and
 * Vungle) behind static calls, so any scene can ask for an ad without holding a reference. Start
 * on the scene instance copies the inspector IDs and banner settings into static state,
 * initialises each SDK, pre-caches Chartboost content and begins the first AdMob interstitial
 * load, so the static methods depend on Start having run. The admobAdLoaded flag links the AdMob
 * load/open callbacks to the show methods. The static banner reference keeps at most one AdMob
 * banner alive until DestroyAdmobBanner clears it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {

	public enum BannerPosition
	{
		UpperLeft,        //< AdMob banner will be placed at upper left corner on screen
		UpperCenter,      //< AdMob banner will be placed at upper center on screen
		UpperRight,       //< AdMob banner will be placed at upper right corner on screen
		MiddleLeft,       //< AdMob banner will be placed at middle left on screen
		MiddleCenter,     //< AdMob banner will be placed at middle center on screen
		MiddleRight,      //< AdMob banner will be placed at middle right corner on screen
		LowerLeft,        //< AdMob banner will be placed at lower left corner on screen
		LowerCenter,      //< AdMob banner will be placed at lower center on screen
		LowerRight        //< AdMob banner will be placed at lower right corner on screen
	}

	public enum BannerStyle {
		Normal,
		Smart
	}

	public string admobInterstitialID;
	public string admobBannerID;
	public string unityAdID;
	public string vungleAppID;

	public BannerStyle bannerStyle = BannerStyle.Normal;
	public BannerPosition bannerPosition = BannerPosition.LowerCenter;

	/// <summary>
	/// Static so the banner reference outlives scene changes; null means no banner has been created
	/// yet.
	/// </summary>
	private static GoogleMobileAdBanner banner = null;

	/// <summary>
	/// Static copies of the inspector fields, set in Start, because the static ShowAdmobBanner
	/// cannot read instance fields.
	/// </summary>
	private static BannerStyle admobBannerStyle = BannerStyle.Normal;
	private static BannerPosition admobBannerPosition = BannerPosition.LowerCenter;

	/// <summary>
	/// True from the interstitial-loaded callback until the interstitial-opened callback; guards
	/// every AdMob interstitial show.
	/// </summary>
	private static bool admobAdLoaded = false;

	void Start () {
		// Keeps this object across scene loads, so the AdMob event subscriptions below stay live.
		DontDestroyOnLoad(gameObject);

		SA_Singleton<AndroidAdMobController>.instance.OnInterstitialLoaded += OnInterstisialsLoaded;
		SA_Singleton<AndroidAdMobController>.instance.OnInterstitialOpened += OnInterstisialsOpen;

		// Drops any static reference left from before, so the next ShowAdmobBanner call creates a
		// fresh banner.
		banner = null;

		admobBannerStyle = bannerStyle;
		admobBannerPosition = bannerPosition;

		ChartboostSDK.Chartboost.cacheInterstitial (ChartboostSDK.CBLocation.Default);
		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);

		SA_Singleton<AndroidAdMobController>.Instance.Init(admobBannerID);
		SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(admobInterstitialID);
		Advertisement.Initialize(unityAdID, false);
		Vungle.init(vungleAppID, "Test_iOS", "Test_Windows");

		// Cleared before loading, so show calls wait until OnInterstisialsLoaded reports a loaded
		// ad.
		admobAdLoaded = false;
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}

	static public void ShowUnityAd() {
		// Shows only when an ad is ready and none is already playing, so repeated calls do not
		// stack ads.
		if(Advertisement.IsReady() && !Advertisement.isShowing) {
			Advertisement.Show();
		}
	}

	static public void ShowAdmobInterstitial() {
		if(admobAdLoaded) {
			SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
		}
	}

	static public void ShowAdmobBanner() {
		// Creation happens only while banner is null, so repeated calls keep a single banner;
		// position and style are fixed when it is created.
		if(banner == null) {
			// Maps each BannerPosition value to the TextAnchor of the same name; for example,
			// UpperRight becomes TextAnchor.UpperRight.
			TextAnchor position = TextAnchor.LowerCenter;
			if(admobBannerPosition == BannerPosition.LowerCenter) {
				position = TextAnchor.LowerCenter;
			} else if(admobBannerPosition == BannerPosition.LowerLeft) {
				position = TextAnchor.LowerLeft;
			} else if(admobBannerPosition == BannerPosition.LowerRight) {
				position = TextAnchor.LowerRight;
			} else if(admobBannerPosition == BannerPosition.MiddleCenter) {
				position = TextAnchor.MiddleCenter;
			} else if(admobBannerPosition == BannerPosition.MiddleLeft) {
				position = TextAnchor.MiddleLeft;
			} else if(admobBannerPosition == BannerPosition.MiddleRight) {
				position = TextAnchor.MiddleRight;
			} else if(admobBannerPosition == BannerPosition.UpperCenter) {
				position = TextAnchor.UpperCenter;
			} else if(admobBannerPosition == BannerPosition.UpperLeft) {
				position = TextAnchor.UpperLeft;
			} else if(admobBannerPosition == BannerPosition.UpperRight) {
				position = TextAnchor.UpperRight;
			}

			// Normal maps to BANNER and Smart to SMART_BANNER; these are the only two BannerStyle
			// values, so banner is always assigned here.
			if(admobBannerStyle == BannerStyle.Normal) {
				banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(position, GADBannerSize.BANNER);
			} else if(admobBannerStyle == BannerStyle.Smart) {
				banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(position, GADBannerSize.SMART_BANNER);
			}
		}
	}

	static public void DestroyAdmobBanner() {
		if(banner != null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner.id);
		}
		// Cleared even when nothing was destroyed, so the next show call builds a new banner.
		banner = null;
	}

	static public void ShowChartboostInterstitial() {
		// Caching right after showing queues the next interstitial; when none is ready, the call
		// only caches so a later attempt can succeed.
		if(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default)) {
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
			ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
		} else {
			ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}

	static public void ShowChartboostRewardVideo() {
		if(ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default)) {
			ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
			ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
		} else {
			ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
		}
	}

	static public void ShowVungleAd() {
		if(Vungle.isAdvertAvailable()) {
			Vungle.playAd(false, string.Empty, 6);
		}
	}

	/// <summary>
	/// Tries Unity Ads, then the AdMob interstitial, then Vungle, then Chartboost, and returns
	/// after the first one shown, so at most one ad plays per call. Unlike
	/// ShowChartboostInterstitial, nothing is cached when Chartboost has no interstitial.
	/// </summary>
	static public void ShowAd() {
		if(Advertisement.IsReady() && !Advertisement.isShowing) {
			Advertisement.Show();
			return;
		}
		if(admobAdLoaded) {
			SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
			return;
		}
		if(Vungle.isAdvertAvailable()) {
			Vungle.playAd(false, string.Empty, 6);
			return;
		}
		if(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default)) {
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
			ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}

	/// <summary>
	/// Subscribed in Start; marks the AdMob interstitial as showable.
	/// </summary>
	void OnInterstisialsLoaded() {
		admobAdLoaded = true;
	}

	/// <summary>
	/// The shown ad is used up, so the flag is cleared and the next interstitial is requested for
	/// later calls.
	/// </summary>
	void OnInterstisialsOpen() {
		admobAdLoaded = false;
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}
}
