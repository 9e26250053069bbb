/*
 * Static helpers around the Android notification plugin. They schedule one notification with
 * optional icons, picture and sound, cancel pending notifications whose message text matches, or
 * cancel all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalNotificationManager : MonoBehaviour {

	public static void ScheduleLocalNotification(string title, string message, int timeInSeconds, string smallIconName, string largeIconName, string soundName, Texture2D bigPicture, bool vibrate) {
		AndroidNotificationBuilder builder = new AndroidNotificationBuilder(SA_IdFactory.NextId, title, message, timeInSeconds);
		builder.SetVibration(vibrate);
		// Only an exact empty string means "none"; null is not equal to string.Empty, so null is
		// passed on to the setter.
		if(smallIconName != string.Empty) {
			builder.SetIconName(smallIconName);
		}
		if(largeIconName != string.Empty) {
			builder.SetLargeIcon(largeIconName);
		}
		// Unity object truthiness skips a null or destroyed texture.
		if(bigPicture) {
			builder.SetBigPicture(bigPicture);
		}
		if(soundName != string.Empty) {
			builder.SetSoundName(soundName);
		}
		SA_Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(builder);
	}

	public static void CancelLocalNotification(string message) {
		List<LocalNotificationTemplate> notifications = SA_Singleton<AndroidNotificationManager>.Instance.LoadPendingNotifications(true);
		// Every pending notification whose message matches exactly is cancelled, so duplicates all
		// go; no match does nothing.
		foreach(LocalNotificationTemplate notification in notifications) {
			if(notification.message == message) {
				SA_Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(notification.id, true);
			}
		}
	}

	public static void CancelAllLocalNotifications() {
		SA_Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
	}
}
