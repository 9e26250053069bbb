/*
 * Drives the main menu: three panels switched with animated fades, sound and music toggles saved
 * in PlayerPrefs, and a carousel of tank models. Tanks 1 to 5 unlock by stored kills or time
 * thresholds. Start restores the toggles, darkens locked tanks and strips their particles, then
 * shows an ad. currentTank is shared by the Next, Prev, Back and StartGame handlers, which keep
 * one tank active and its lock notice and start-button sprite in step. StartGame saves the chosen
 * index under "tank" and loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {

	private const string ANDROID_KILLS_LEADERBOARD_ID = "ANDROID_KILLS_LEADERBOARD_ID";
	private const string ANDROID_TIME_LEADERBOARD_ID = "ANDROID_TIME_LEADERBOARD_ID";
	private const string IOS_KILLS_LEADERBOARD_ID = "IOS_KILLS_LEADERBOARD_ID";
	private const string IOS_TIME_LEADERBOARD_ID = "IOS_TIME_LEADERBOARD_ID";

	public CanvasGroup mainPanel;
	public CanvasGroup optionsPanel;
	public CanvasGroup vehiclesPanel;
	public CanvasGroup loadingPanel;

	public UnityEngine.UI.Toggle soundButton;
	public UnityEngine.UI.Toggle musicButton;

	public GameObject[] tanks;
	public UnityEngine.UI.Text notification1;
	public UnityEngine.UI.Text notification2;
	public UnityEngine.UI.Text notification3;
	public UnityEngine.UI.Text notification4;
	public UnityEngine.UI.Text notification5;
	public UnityEngine.UI.Image startButtonImage;
	public Sprite startButtonUnlockedSprite;
	public Sprite startButtonLockedSprite;

	public AudioSource clickSound;
	public AudioSource clickLockedSound;

	/// <summary>
	/// Index into tanks; index 0 has no unlock flag, so it is always playable and is where the
	/// carousel starts and resets.
	/// </summary>
	private int currentTank = 0;
	private bool tank2Unlocked = true;
	private bool tank3Unlocked = true;
	private bool tank4Unlocked = true;
	private bool tank5Unlocked = true;
	private bool tank6Unlocked = true;

	void Start() {
		// The toggles are restored while the options panel is active, then the panel is hidden
		// again so the menu opens on the main panel. A missing pref defaults to 1, so sound and
		// music start on.
		optionsPanel.gameObject.SetActive(true);
		if(PlayerPrefs.GetInt("sound", 1) != 1) {
			soundButton.isOn = false;
		}
		if(PlayerPrefs.GetInt("music", 1) != 1) {
			musicButton.isOn = false;
		} else {
			GetComponent<AudioSource>().Play();
		}
		optionsPanel.gameObject.SetActive(false);

		// Thresholds by index: 1 needs 500 kills, 2 needs 10 time, 3 needs 1000 kills, 4 needs 20
		// time, 5 needs 1500 kills. For example, 700 kills and 15 time unlock 1 and 2 only.
		tank2Unlocked = (PlayerPrefs.GetInt("kills", 0) >= 500);
		tank3Unlocked = (PlayerPrefs.GetInt("time", 0) >= 10);
		tank4Unlocked = (PlayerPrefs.GetInt("kills", 0) >= 1000);
		tank5Unlocked = (PlayerPrefs.GetInt("time", 0) >= 20);
		tank6Unlocked = (PlayerPrefs.GetInt("kills", 0) >= 1500);

		// The tank is activated briefly because GetComponentsInChildren and GetComponentInChildren
		// skip inactive objects by default. Each locked tank must have a ParticleSystem child, or
		// the Destroy line throws.
		if(!tank2Unlocked) {
			tanks[1].SetActive(true);
			foreach (Renderer rend in tanks[1].GetComponentsInChildren<Renderer>()) {
				rend.material.color = Color.black;
			}
			Destroy(tanks[1].GetComponentInChildren<ParticleSystem>().gameObject);
			tanks[1].SetActive(false);
		}

		if(!tank3Unlocked) {
			tanks[2].SetActive(true);
			foreach (Renderer rend in tanks[2].GetComponentsInChildren<Renderer>()) {
				rend.material.color = Color.black;
			}
			Destroy(tanks[2].GetComponentInChildren<ParticleSystem>().gameObject);
			tanks[2].SetActive(false);
		}

		if(!tank4Unlocked) {
			tanks[3].SetActive(true);
			foreach (Renderer rend in tanks[3].GetComponentsInChildren<Renderer>()) {
				rend.material.color = Color.black;
			}
			Destroy(tanks[3].GetComponentInChildren<ParticleSystem>().gameObject);
			tanks[3].SetActive(false);
		}

		if(!tank5Unlocked) {
			tanks[4].SetActive(true);
			foreach (Renderer rend in tanks[4].GetComponentsInChildren<Renderer>()) {
				rend.material.color = Color.black;
			}
			Destroy(tanks[4].GetComponentInChildren<ParticleSystem>().gameObject);
			tanks[4].SetActive(false);
		}

		if(!tank6Unlocked) {
			tanks[5].SetActive(true);
			foreach (Renderer rend in tanks[5].GetComponentsInChildren<Renderer>()) {
				rend.material.color = Color.black;
			}
			Destroy(tanks[5].GetComponentInChildren<ParticleSystem>().gameObject);
			tanks[5].SetActive(false);
		}

		AdsManager.ShowAd();
	}

	void ChangePanel(CanvasGroup oldPanel, CanvasGroup newPanel) {
		StartCoroutine(ChangePanelSmooth(oldPanel, newPanel));
	}

	/// <summary>
	/// Input on the old panel stops at once, while the new panel stays unclickable until its show
	/// animation is half over. Both clips run at double speed, but AnimationState.length is the
	/// unscaled clip length. Example: a 1 s hide clip finishes in 0.5 s but the wait is about 0.67
	/// s; a 1 s show clip gets a 0.5 s wait before raycasts return.
	/// </summary>
	IEnumerator ChangePanelSmooth(CanvasGroup oldPanel, CanvasGroup newPanel) {
		oldPanel.blocksRaycasts = false;
		newPanel.gameObject.SetActive(true);
		newPanel.alpha = 0.0f;
		newPanel.blocksRaycasts = false;
		oldPanel.GetComponent<Animation>()["hide_panel"].speed = 2.0f;
		oldPanel.GetComponent<Animation>().Play("hide_panel");
		yield return new WaitForSeconds(oldPanel.GetComponent<Animation>()["hide_panel"].length / 1.5f);
		newPanel.GetComponent<Animation>()["show_panel"].speed = 2.0f;
		newPanel.GetComponent<Animation>().Play("show_panel");
		yield return new WaitForSeconds(newPanel.GetComponent<Animation>()["show_panel"].length / 2.0f);
		newPanel.blocksRaycasts = true;
	}


	public void PlayButtonEvent() {
		ChangePanel(mainPanel, vehiclesPanel);
		// Rewinding to time 0 plays the camera move forward from its start; the back handler plays
		// it reversed from the end.
		Camera.main.GetComponent<Animation>()["ShowVehicle"].speed = 1.0f;
		Camera.main.GetComponent<Animation>()["ShowVehicle"].time = 0.0f;
		Camera.main.GetComponent<Animation>().Play("ShowVehicle");
		PlaySound(clickSound);
	}

	public void OptionsButtonEvent() {
		ChangePanel(mainPanel, optionsPanel);
		PlaySound(clickSound);
	}

	public void RecordsButtonEvent() {
		FindObjectOfType<GPSScript>().CallLeaderboard();
		PlaySound(clickSound);
	}

	public void ExitButtonEvent() {
		Application.Quit();
	}

	public void SoundToggleButtonEvent() {
		if(soundButton.isOn) {
			PlayerPrefs.SetInt("sound", 1);
		} else {
			PlayerPrefs.SetInt("sound", 0);
		}
		PlayerPrefs.Save();
		PlaySound(clickSound);
	}

	public void MusicToggleButtonEvent() {
		if(musicButton.isOn) {
			PlayerPrefs.SetInt("music", 1);
			GetComponent<AudioSource>().Play();
		} else {
			PlayerPrefs.SetInt("music", 0);
			GetComponent<AudioSource>().Pause();
		}
		PlayerPrefs.Save();
		PlaySound(clickSound);
	}

	public void BackFromOptionsButtonEvent() {
		ChangePanel(optionsPanel, mainPanel);
		PlaySound(clickSound);
	}

	public void BackFromVehiclesMenuButtonEvent() {
		// Leaving the vehicle menu resets the selection to tank 0, hides any lock notice and
		// restores the unlocked start sprite.
		if(currentTank != 0) {
			tanks[currentTank].SetActive(false);
			if(currentTank == 1 && !tank2Unlocked) {
				notification1.enabled = false;
			} else if(currentTank == 2 && !tank3Unlocked) {
				notification2.enabled = false;
			} else if(currentTank == 3 && !tank4Unlocked) {
				notification3.enabled = false;
			} else if(currentTank == 4 && !tank5Unlocked) {
				notification4.enabled = false;
			} else if(currentTank == 5 && !tank6Unlocked) {
				notification5.enabled = false;
			}
			currentTank = 0;
			tanks[currentTank].SetActive(true);
			startButtonImage.sprite = startButtonUnlockedSprite;
		}
		ChangePanel(vehiclesPanel, mainPanel);
		Camera.main.GetComponent<Animation>()["ShowVehicle"].speed = -1.0f;
		Camera.main.GetComponent<Animation>()["ShowVehicle"].time = Camera.main.GetComponent<Animation>()["ShowVehicle"].length;
		Camera.main.GetComponent<Animation>().Play("ShowVehicle");
		PlaySound(clickSound);
	}

	public void NextButtonEvent() {
		tanks[currentTank].SetActive(false);
		// Only a locked tank shows a notice, so only that case needs hiding when leaving it.
		if(currentTank == 1 && !tank2Unlocked) {
			notification1.enabled = false;
		} else if(currentTank == 2 && !tank3Unlocked) {
			notification2.enabled = false;
		} else if(currentTank == 3 && !tank4Unlocked) {
			notification3.enabled = false;
		} else if(currentTank == 4 && !tank5Unlocked) {
			notification4.enabled = false;
		} else if(currentTank == 5 && !tank6Unlocked) {
			notification5.enabled = false;
		}
		// Wraps around; with 6 tanks, Next from 5 goes to 0.
		currentTank++;
		if(currentTank == tanks.Length) {
			currentTank = 0;
		}
		tanks[currentTank].SetActive(true);
		// A locked target shows its notice and the locked start sprite; any other target,
		// including tank 0, gets the unlocked sprite.
		if(currentTank == 1 && !tank2Unlocked) {
			notification1.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 2 && !tank3Unlocked) {
			notification2.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 3 && !tank4Unlocked) {
			notification3.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 4 && !tank5Unlocked) {
			notification4.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 5 && !tank6Unlocked) {
			notification5.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else {
			startButtonImage.sprite = startButtonUnlockedSprite;
		}
		PlaySound(clickSound);
	}

	public void PrevButtonEvent() {
		tanks[currentTank].SetActive(false);
		if(currentTank == 1 && !tank2Unlocked) {
			notification1.enabled = false;
		} else if(currentTank == 2 && !tank3Unlocked) {
			notification2.enabled = false;
		} else if(currentTank == 3 && !tank4Unlocked) {
			notification3.enabled = false;
		} else if(currentTank == 4 && !tank5Unlocked) {
			notification4.enabled = false;
		} else if(currentTank == 5 && !tank6Unlocked) {
			notification5.enabled = false;
		}
		currentTank--;
		// Wraps backward; Prev from 0 goes to the last tank.
		if(currentTank < 0) {
			currentTank = tanks.Length - 1;
		}
		tanks[currentTank].SetActive(true);
		if(currentTank == 1 && !tank2Unlocked) {
			notification1.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 2 && !tank3Unlocked) {
			notification2.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 3 && !tank4Unlocked) {
			notification3.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 4 && !tank5Unlocked) {
			notification4.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else if(currentTank == 5 && !tank6Unlocked) {
			notification5.enabled = true;
			startButtonImage.sprite = startButtonLockedSprite;
		} else {
			startButtonImage.sprite = startButtonUnlockedSprite;
		}
		PlaySound(clickSound);
	}

	public void StartGame() {
		// The non-short-circuit & on two bools gives the same result as && here.
		if(currentTank == 1 & !tank2Unlocked) {
			PlaySound(clickLockedSound);
			return;
		} else if(currentTank == 2 & !tank3Unlocked) {
			PlaySound(clickLockedSound);
			return;
		} else if(currentTank == 3 & !tank4Unlocked) {
			PlaySound(clickLockedSound);
			return;
		} else if(currentTank == 4 & !tank5Unlocked) {
			PlaySound(clickLockedSound);
			return;
		} else if(currentTank == 5 & !tank6Unlocked) {
			PlaySound(clickLockedSound);
			return;
		}
		// The chosen index is saved before loading build index 1.
		PlayerPrefs.SetInt("tank", currentTank);
		Application.LoadLevel(1);
	}

	/// <summary>
	/// Every click sound is gated by the "sound" pref, which defaults to on.
	/// </summary>
	void PlaySound(AudioSource sound) {
		if(PlayerPrefs.GetInt("sound", 1) == 1) {
			sound.Play();
		}
	}
}
