// Stand-ins for the Android Native plug-in: its singletons, AdMob, Google Play sign-in, leaderboards
// and achievements, local notifications and its id factory. No service is reached: each prints one
// line for what a user would see and keeps the state its callers read back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SA_Singleton<T> where T : class, new() {
	static T created;

	static SA_Singleton() {
		Engine.resets.Add(() => created = null);
	}

	public static T instance {
		get { return Instance; }
	}

	public static T Instance {
		get { return created ??= new T(); }
	}
}

public static class SA_IdFactory {
	static int lastId;

	public static int NextId {
		get { return ++lastId; }
	}
}

public enum GADBannerSize {
	BANNER,
	SMART_BANNER
}

public class GoogleMobileAdBanner {
	public int id;
	public TextAnchor anchor;
	public GADBannerSize size;
}

public class AndroidAdMobController {
	public event Action OnInterstitialLoaded = delegate { };
	public event Action OnInterstitialOpened = delegate { };

	// The banners on screen.
	public List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();

	string bannerUnitId;
	string interstitialUnitId;

	public void Init(string adUnitId) {
		bannerUnitId = adUnitId;
	}

	public void SetInterstisialsUnitID(string adUnitId) {
		interstitialUnitId = adUnitId;
	}

	// Loads at once when there is a unit id.
	public void LoadInterstitialAd() {
		if (!string.IsNullOrEmpty(interstitialUnitId)) OnInterstitialLoaded();
	}

	public void ShowInterstitialAd() {
		Console.WriteLine("AdMob: interstitial shown (" + interstitialUnitId + ")");
		OnInterstitialOpened();
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		var banner = new GoogleMobileAdBanner { id = SA_IdFactory.NextId, anchor = anchor, size = size };
		banners.Add(banner);
		Console.WriteLine("AdMob: banner " + banner.id + " (" + bannerUnitId + ") shown at " + anchor + ", " + size);
		return banner;
	}

	public void DestroyBanner(int id) {
		banners.RemoveAll(b => b.id == id);
		Console.WriteLine("AdMob: banner " + id + " destroyed");
	}
}

public enum GPConnectionState {
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult {
	public bool IsSuccess;
}

public class GooglePlayConnection {
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

	// Whether the device has an account to sign in with.
	public bool hasAccount = true;
	GPConnectionState state;

	public static GPConnectionState State {
		get { return SA_Singleton<GooglePlayConnection>.Instance.state; }
	}

	// The result comes on the next frame.
	public void Connect() {
		// No Google Play service is contacted in this stub: the result depends only on hasAccount
		// and arrives one frame later.
		if (state != GPConnectionState.STATE_DISCONNECTED) return;
		state = GPConnectionState.STATE_CONNECTING;
		Engine.nextFrame.Add(() => {
			state = hasAccount ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
			Console.WriteLine("Google Play: " + (hasAccount ? "signed in" : "sign-in failed"));
			ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = hasAccount });
		});
	}
}

public class GooglePlayerTemplate {
	public string name;
}

public class GooglePlayManager {
	public GooglePlayerTemplate player = new GooglePlayerTemplate { name = Environment.UserName };

	// The best score per leaderboard id, and the unlocked achievements.
	public Dictionary<string, long> scores = new Dictionary<string, long>();
	public List<string> achievements = new List<string>();

	public void SubmitScoreById(string leaderboardId, long score) {
		if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score;
	}

	public void ShowLeaderBoardsUI() {
		// Unlike the plug-in, this stub opens no leaderboard screen; it prints the best score kept
		// for each id.
		Console.WriteLine("Google Play leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
	}

	public void UnlockAchievementById(string achievementId) {
		if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
	}

	public void ShowAchievementsUI() {
		// This stub also opens no achievements screen; it prints the ids unlocked so far.
		Console.WriteLine("Google Play achievements: " + string.Join(", ", achievements));
	}
}

public class AndroidNotificationBuilder {
	public int id;
	public string title;
	public string message;
	public int time;
	public bool vibration;
	public string iconName;
	public string largeIcon;
	public string soundName;
	public Texture2D bigPicture;

	public AndroidNotificationBuilder(int id, string title, string message, int time) {
		this.id = id;
		this.title = title;
		this.message = message;
		this.time = time;
	}

	public void SetVibration(bool vibration) => this.vibration = vibration;
	public void SetIconName(string iconName) => this.iconName = iconName;
	public void SetLargeIcon(string largeIcon) => this.largeIcon = largeIcon;
	public void SetBigPicture(Texture2D bigPicture) => this.bigPicture = bigPicture;
	public void SetSoundName(string soundName) => this.soundName = soundName;
}

public class LocalNotificationTemplate {
	public int id;
	public string message;
}

public class AndroidNotificationManager {
	// What is scheduled and not yet cancelled.
	public List<AndroidNotificationBuilder> pending = new List<AndroidNotificationBuilder>();

	public void ScheduleLocalNotification(AndroidNotificationBuilder builder) {
		pending.Add(builder);
		Console.WriteLine("Notification " + builder.id + " in " + builder.time + " s: " + builder.title + " - " + builder.message);
	}

	public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll) {
		return pending.Select(b => new LocalNotificationTemplate { id = b.id, message = b.message }).ToList();
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs) {
		pending.RemoveAll(b => b.id == id);
		Console.WriteLine("Notification " + id + " cancelled");
	}

	public void CancelAllLocalNotifications() {
		pending.Clear();
		Console.WriteLine("All notifications cancelled");
	}
}
