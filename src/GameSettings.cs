/*
 * Loads the control type and the sound and music switches from PlayerPrefs in Awake; a missing key
 * counts as 1.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {
	public enum ControlType {
		OnScreen,
		Accelerometer
	}

	public ControlType controlType;
	public bool soundEnabled = true;
	public bool musicEnabled = true;

	void Awake() {
		// A stored 1 selects on-screen controls, and any other value selects the accelerometer.
		if (PlayerPrefs.GetInt("control_type", 1) == 1) {
			controlType = ControlType.OnScreen;
		} else {
			controlType = ControlType.Accelerometer;
		}

		soundEnabled = PlayerPrefs.GetInt("sound", 1) == 1;
		musicEnabled = PlayerPrefs.GetInt("music", 1) == 1;
	}
}
