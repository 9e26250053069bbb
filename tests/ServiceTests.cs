/*
 * Runs scene 0 under a test harness and checks ad, Google Play and local-notification behaviour.
 * It checks both the console text captured in output and the state recorded on singleton service
 * objects. Each test opens or loads the scene, edits components or preferences, then advances
 * frames or clicks named handlers before asserting. Field edits happen after Open but before
 * Frames advances the scene, so they are in place when the first frames run.
 */
using System;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest {
	/// <summary>
	/// These are expression-bodied, so each access reads the singleton Instance again rather than
	/// keeping one from an earlier scene.
	/// </summary>
	AndroidAdMobController admob => SA_Singleton<AndroidAdMobController>.Instance;
	GooglePlayManager play => SA_Singleton<GooglePlayManager>.Instance;
	AndroidNotificationManager notifications => SA_Singleton<AndroidNotificationManager>.Instance;

	/// <summary>
	/// Each row clears the IDs of the networks ahead of a given one, so the expected prefix names
	/// the first network with a non-empty ID. With all three IDs empty, the Chartboost interstitial
	/// is expected.
	/// </summary>
	[Theory]
	[InlineData("unity", "admob", "vungle", "Unity Ads")]
	[InlineData("", "admob", "vungle", "AdMob: interstitial")]
	[InlineData("", "", "vungle", "Vungle")]
	[InlineData("", "", "", "Chartboost: interstitial")]
	public void ShowAd_shows_only_the_first_ready_network(string unity, string admobUnit, string vungle, string shown) {
		Open(0);
		AdsManager ads = Find<AdsManager>();
		ads.unityAdID = unity;
		ads.admobInterstitialID = admobUnit;
		ads.vungleAppID = vungle;
		Frames(1);
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		// Exactly one line may contain ": " outside the Sound lines, which shows that only a
		// single network reported an ad.
		Assert.Single(lines, line => line.Contains(": ") && !line.StartsWith("Sound"));
		Assert.Contains(lines, line => line.StartsWith(shown));
	}

	[Fact]
	public void Each_network_shows_its_own_ad_and_loads_the_next() {
		Load(0);
		foreach (string show in new[] { "ShowUnityAd", "ShowAdmobInterstitial", "ShowAdmobInterstitial", "ShowVungleAd", "ShowChartboostInterstitial",
			"ShowChartboostInterstitial", "ShowChartboostRewardVideo" }) Click(show);
		string text = output.ToString();
		// Occurrences are counted by Split: two matches cut the text into three pieces, and 3 - 1
		// = 2.
		Assert.Equal(2, text.Split("Unity Ads").Length - 1);
		Assert.Equal(2, text.Split("AdMob: interstitial").Length - 1);
		Assert.Contains("Vungle: ad played", text);
		Assert.Equal(2, text.Split("Chartboost: interstitial").Length - 1);
		Assert.Contains("Chartboost: rewarded video", text);
	}

	[Fact]
	public void One_banner_at_a_time() {
		Load(0);
		Click("ShowAdmobBanner");
		Click("ShowAdmobBanner");
		// The second ShowAdmobBanner click must not add a banner, and the default anchor is
		// LowerCenter.
		Assert.Single(admob.banners);
		Assert.Equal(TextAnchor.LowerCenter, admob.banners[0].anchor);
		Click("DestroyAdmobBanner");
		Assert.Empty(admob.banners);
		Click("ShowAdmobBanner");
		Assert.Single(admob.banners);
	}

	[Fact]
	public void Banner_position_and_style_map_with_a_fallback() {
		// The defined positions must map to an anchor with the same name. (BannerPosition)42 is
		// not a defined member, so Enum.IsDefined is false and the expected anchor falls back to
		// LowerCenter.
		foreach (AdsManager.BannerPosition position in new[] { AdsManager.BannerPosition.UpperLeft, AdsManager.BannerPosition.MiddleRight, (AdsManager.BannerPosition)42 }) {
			Open(0);
			Find<AdsManager>().bannerPosition = position;
			Find<AdsManager>().bannerStyle = AdsManager.BannerStyle.Smart;
			Frames(1);
			AdsManager.ShowAdmobBanner();
			Assert.Equal(Enum.IsDefined(position) ? position.ToString() : "LowerCenter", admob.banners[0].anchor.ToString());
			Assert.Equal(GADBannerSize.SMART_BANNER, admob.banners[0].size);
		}
	}

	[Fact]
	public void Sign_in_shows_the_name_and_posts_the_best_scores() {
		Load(0, ("kills", 12), ("time", 80));
		Assert.Equal("NOT CONNECTED", Find<GPSScript>().userNameText.text);
		Frames(1);
		Assert.Equal(Environment.UserName, Find<GPSScript>().userNameText.text);
		Assert.Equal(12, play.scores["ANDROID_KILLS_LEADERBOARD_ID"]);
		Assert.Equal(80, play.scores["ANDROID_TIME_LEADERBOARD_ID"]);

		Open(0);
		// Clearing hasAccount before Frames makes sign-in fail, so the name stays NOT CONNECTED
		// and no scores are posted.
		SA_Singleton<GooglePlayConnection>.Instance.hasAccount = false;
		Frames(2);
		Assert.Equal("NOT CONNECTED", Find<GPSScript>().userNameText.text);
		Assert.Empty(play.scores);
	}

	[Fact]
	public void Records_post_and_show_the_leaderboards() {
		Load(0, ("kills", 3));
		Click("RecordsButtonEvent");
		// The second click must post the updated 9, not the 3 given to Load. Time was never given,
		// so it posts as 0.
		PlayerPrefs.SetInt("kills", 9);
		Click("RecordsButtonEvent");
		string text = output.ToString();
		Assert.Contains("Google Play leaderboards: ANDROID_KILLS_LEADERBOARD_ID 9, ANDROID_TIME_LEADERBOARD_ID 0", text);
		Assert.Contains("Sound: ClickSound", text);
	}

	[Fact]
	public void Achievements_show_once_connected() {
		Open(0);
		GPSScript.ShowAchievementUI();
		// Asking for achievements before connecting only moves the connection into the connecting
		// state.
		Assert.Equal(GPConnectionState.STATE_CONNECTING, GooglePlayConnection.State);
		Frames(1);
		play.UnlockAchievementById("first-kill");
		Click("ShowAchievementUI");
		Assert.Contains("Google Play achievements: first-kill", output.ToString());
	}

	[Fact]
	public void Notifications_are_scheduled_and_cancelled_by_message_or_all() {
		Load(0);
		Click("ScheduleLocalNotification", "Come back", "Zombies wait", "60", "", "", "horn", "", "true");
		Click("ScheduleLocalNotification", "Again", "Zombies wait", "120", "icon", "", "", "", "false");
		Click("ScheduleLocalNotification", "Hi", "Other", "30", "", "", "", "", "false");
		AndroidNotificationBuilder first = notifications.pending[0];
		// Empty strings passed for the icon and large icon are expected to arrive as null, and
		// "true" becomes vibration true.
		Assert.Equal(("Come back", 60, null, null, "horn", true), (first.title, first.time, first.iconName, first.largeIcon, first.soundName, first.vibration));
		Assert.Equal("icon", notifications.pending[1].iconName);
		// Cancelling by message removes both "Zombies wait" notifications, leaving only the
		// "Other" one.
		Click("CancelLocalNotification", "Zombies wait");
		Assert.Equal("Other", Assert.Single(notifications.pending).message);
		Click("CancelAllLocalNotifications");
		Assert.Empty(notifications.pending);
	}
}
