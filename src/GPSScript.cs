/*
 * Connects to Google Play Games and posts the locally stored "kills" and "time" PlayerPrefs values
 * to two leaderboards. Start either begins a connection or, when already connected, posts scores
 * and shows the player name. The connection-result event, subscribed while enabled, repeats that
 * posting and name display on success. Score and achievement calls are silently dropped while
 * disconnected, and the UI methods connect instead of showing anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPSScript : MonoBehaviour {

	public string leaderboardID;
	public string leaderboardID2;
	public Text userNameText;

	void Start() {
		if(userNameText) {
			userNameText.text = string.Empty;
		}

		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
			if(userNameText) {
				userNameText.text = "NOT CONNECTED";
			}
		} else {
			PostLeaderboards();
			if(userNameText) {
				userNameText.text = SA_Singleton<GooglePlayManager>.Instance.player.name;
			}
		}

		// Calls CheckAchievements by name once a second, starting one second after Start; renaming
		// that method would silently stop the calls.
		InvokeRepeating("CheckAchievements", 1, 1);
	}

	public void CallLeaderboard() {
		PostLeaderboards();
		ShowLeaderboardUI();
	}

	void CheckAchievements() {
	}

	void PostLeaderboards() {
		// GetInt without a default returns 0 for a missing key, so a first run posts zero scores.
		postLBScore(leaderboardID, PlayerPrefs.GetInt("kills"));
		postLBScore(leaderboardID2, PlayerPrefs.GetInt("time"));
	}




	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps connection results from reaching a
	/// disabled or destroyed component.
	/// </summary>
	void OnEnable()
	{
		//Event will be raised when player is authenticated or authentication faild
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
	}

	void OnDisable()
	{
		//Remove event listeners
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
	}

	/// <summary>
	/// While disconnected, this call only starts connecting; the UI appears only on a later call
	/// after the connection succeeds.
	/// </summary>
	public static void ShowAchievementUI() {
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		} else {
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	public static void ShowLeaderboardUI() {
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
		} else {
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	void UnlockAchievement(string id) {
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
		}
	}

	/// <summary>
	/// The score parameter is long, so the int values read from PlayerPrefs widen without loss.
	/// </summary>
	void postLBScore(string id, long score) {
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(id, score);
		}
	}

	private void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		//Check to see if result is success
		if (result.IsSuccess) {
			if(userNameText) {
				userNameText.text = SA_Singleton<GooglePlayManager>.Instance.player.name;
			}
			PostLeaderboards();
		} else {
			if(userNameText) {
				userNameText.text = "NOT CONNECTED";
			}
		}
	}
}
