/*
 * Runs one game session: Awake spawns the selected player tank, builds two ground blocks that
 * reference each other and scatters traffic ahead, then Start launches a coroutine that keeps
 * adding obstacles and zombies one block length ahead of the player while the state is Playing.
 * SetPaused freezes time, sound and spawning and later restores them. ShowGameOver records best
 * kills and best time in PlayerPrefs before revealing the game-over panel. Other scripts report
 * back through AddScore, OnGameOver and FireButtonEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GamePlay : MonoBehaviour {
	public enum GameState {
		Playing,
		Paused,
		GameOver,
		Loading
	}

	private const float distanceZ = 25f;
	private const float playerY = 0.1f;

	// ZOMBIE GAME
	private const string ANDROID_INTERSTITIAL_ID = "ANDROID_INTERSTITIAL_AD_UNIT_ID";
	private const string IOS_INTERSTITIAL_ID = "IOS_INTERSTITIAL_AD_UNIT_ID";

	public Transform[] lanes = new Transform[4];
	private float endOffset = 10f;

	public GameObject groundBlockObject;
	public GameObject[] playerPrefabs;
	public GameObject[] obstaclePrefabs;
	public GameObject[] zombiePrefabs;

	public float minTrafficDelay = 30f;
	public float maxTrafficDelay = 60f;

	private GameObject groundBlockObjectCopy;
	public Transform player;
	private float halfGroundSize;

	public bool hasMagnet;

	private int score;
	public Text scoreLabel;

	public Text scoreResult;
	public Text timeResult;

	public RectTransform lifeBar;
	public Animation energyBar;

	public GameState gameState;

	public CanvasGroup ingamePanel;
	public CanvasGroup gameoverPanel;
	public CanvasGroup pausePanel;

	public GameSettings gameSettings;
	private float startTime;
	private SoundManager soundManager;

	/// <summary>
	/// -1 means no reload animation was interrupted by a pause; otherwise it holds the playback
	/// time to resume from.
	/// </summary>
	private float animTime = -1;

	void Awake() {
		// Player spawn
		GameObject playerObject = Instantiate(playerPrefabs[PlayerPrefs.GetInt("tank", 0)]);
		playerObject.transform.position = new Vector3(0, playerY, 0);
		player = playerObject.transform;
		Camera.main.GetComponent<SmoothFollow>().target = player;

		gameSettings = GetComponent<GameSettings>();

		groundBlockObject.GetComponent<GroundBlock>().GenerateGround();

		halfGroundSize = groundBlockObject.GetComponent<GroundBlock>().halfLength;
		groundBlockObjectCopy = Instantiate(groundBlockObject, groundBlockObject.transform.position, 
			groundBlockObject.transform.rotation);
		// The copy sits one full block length (2 * halfLength) ahead, so the blocks lie end to
		// end, and each is given the other as otherBlock.
		groundBlockObjectCopy.transform.position = groundBlockObject.transform.position + new Vector3(0, 0,
			halfGroundSize * 2);

		groundBlockObject.GetComponent<GroundBlock>().otherBlock = groundBlockObjectCopy.transform;
		groundBlockObjectCopy.GetComponent<GroundBlock>().otherBlock = groundBlockObject.transform;

		groundBlockObject.GetComponent<GroundBlock>().CreateEnvironment();
		groundBlockObjectCopy.GetComponent<GroundBlock>().CreateEnvironment();

		// Initial rows start 50 units ahead of the player and follow at random gaps up to the far
		// end of the first block; e.g. with the block at z 0, halfLength 100 and default delays,
		// rows fall at 50 and then at 80..110, the second only if it is at most 100.
		float z = player.position.z + 50;
		float maxZ = groundBlockObject.transform.position.z + halfGroundSize;
		
		while (z <= maxZ) {
			AddTrafficObjects(z);
			
			z += Random.Range(minTrafficDelay, maxTrafficDelay);
		}
	}
	
	void Start() {
		soundManager = FindObjectOfType<SoundManager>();
		startTime = Time.time;

		// Started by name so SetPaused can stop it with the same string.
		StartCoroutine("GenerateTrafficObjects");
	}

	public void SetPaused(bool paused) {
		// A running reload animation is stopped and its time saved, and resuming replays it from
		// that point.
		if (energyBar.GetComponent<Animation>().IsPlaying("EnergyBar")) {
			animTime = energyBar.GetComponent<Animation>()["EnergyBar"].time;
			energyBar.GetComponent<Animation>().Stop("EnergyBar");
		}

		ingamePanel.gameObject.SetActive(!paused);
		pausePanel.gameObject.SetActive(paused);

		if (paused) {
			gameState = GameState.Paused;

			// Resuming starts a fresh coroutine, so the one in progress is stopped here rather
			// than left in its wait.
			StopCoroutine("GenerateTrafficObjects");

			if (gameSettings.soundEnabled) {
				player.GetComponent<AudioSource>().Pause();
			}

			if (gameSettings.musicEnabled) {
				FindObjectOfType<MusicManager>().GetComponent<AudioSource>().Pause();
			}

			// A time scale of 0 halts physics, scaled timers and WaitForSeconds until it is set
			// back to 1.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
			gameState = GameState.Playing;

			// Each resume call starts another spawning coroutine, so this branch expects a prior
			// pause.
			StartCoroutine("GenerateTrafficObjects");

			if (gameSettings.soundEnabled) {
				player.GetComponent<AudioSource>().Play();
			}

			if (gameSettings.musicEnabled) {
				FindObjectOfType<MusicManager>().GetComponent<AudioSource>().Play();
			}

			if (animTime >= 0) {
				energyBar.GetComponent<Animation>()["EnergyBar"].time = animTime;
				energyBar.GetComponent<Animation>().Play("EnergyBar");
				animTime = -1;
			}
		}

		soundManager.PlaySound(soundManager.clickSound);
	}

	IEnumerator GenerateTrafficObjects() {
		while (gameState == GameState.Playing) {
			// Converts a random distance gap into a wait by dividing by the player's forward
			// speed; e.g. a gap of 45 at speed.z 15 waits 3 seconds.
			float sec = Random.Range(minTrafficDelay, maxTrafficDelay) / player.GetComponent<BaseController>().speed.z;
			yield return new WaitForSeconds(sec);

			AddTrafficObjects(player.transform.position.z + halfGroundSize * 2);
		}
	}

	private void AddTrafficObjects(float zPos) {
		// Draws 0..9: values 0..6 (70%) place one obstacle with zombies in another lane, 7..9
		// (30%) fill every lane.
		int choose = Random.Range(0, 10);

		// Obstacle (+ zombies)
		if (0 <= choose && choose < 7) {
			int lane = Random.Range(0, lanes.Length);

			AddObstacle(new Vector3(lanes[lane].transform.position.x, 0, zPos), Random.Range(0, obstaclePrefabs.Length));

			// Zombies take one of the other two of lanes 0..2; for lane 3 or above no branch
			// matches, so they use lane 0.
			int zombieLane = 0;
			if (lane == 0) {
				zombieLane = Random.Range(0, 2) == 1 ? 1 : 2;
			} else if (lane == 1) {
				zombieLane = Random.Range(0, 2) == 1 ? 0 : 2;
			} else if (lane == 2) {
				zombieLane = Random.Range(0, 2) == 1 ? 0 : 1;
			}

			AddZombies(new Vector3(lanes[zombieLane].transform.position.x, playerY + 0.05f, zPos));
		}
		// Zombies in every lane
		else if (choose >= 7) {
			// Once a lane gets zombies every later lane is forced to an obstacle, so a row has at
			// most one zombie lane, and each lane before it has a 50% chance.
			int lastZombieLane = -1;
			int maxObstaclesInARow = lanes.Length - 1;

			for (int lane = 0; lane < lanes.Length; lane++) {
				int prefObstacle = Random.Range(0, 2);

				if (lastZombieLane >= 0) {
					prefObstacle = 0;
				}

				if (prefObstacle == 0) {
					int number = 0;

					if (maxObstaclesInARow > 0) {
						// With seven prefabs this draws 0..5, and each draw of 4 or 5 uses up one
						// of lanes.Length - 1 allowances; after that only 0..3 are drawn.
						number = Random.Range(0, obstaclePrefabs.Length - 1); // - 1 - moving zombie

						if (number > 3) {
							maxObstaclesInARow--;
						}
					} else {
						number = Random.Range(0, obstaclePrefabs.Length - 3); // - 3 - extra zombies
					}

					AddObstacle(new Vector3(lanes[lane].transform.position.x, 0, zPos), number);
				} else {
					AddZombies(new Vector3(lanes[lane].transform.position.x, playerY + 0.05f, zPos));
					lastZombieLane = lane;
				}
			}
		}
	}

	void AddObstacle(Vector3 position, int type) {
		GameObject obstacle = Instantiate(obstaclePrefabs[type], position, Quaternion.identity);

		// One coin flip picks the mirror or yaw side for whichever type is spawned.
		bool choose = Random.Range(0, 2) == 1;

		switch (type) {
		case 0: // tank
			obstacle.transform.rotation = Quaternion.Euler(0, choose ? -20 : 20, 0);
			break;
		case 1: // heart
			obstacle.transform.rotation = Quaternion.Euler(0, choose ? -20 : 20, 0);
			break;
		case 2: // Police car - right
			obstacle.transform.localScale = new Vector3(choose ? -1 : 1, 1, 1);
			break;
		case 3: // exploded stone
			obstacle.transform.rotation = Quaternion.Euler(0, choose ? -170 : 170, 0);
			break;
		case 4: // cactus
			obstacle.transform.localScale = new Vector3(choose ? -1 : 1, 1, 1);
			break;
		case 5: // obstacle 5
			obstacle.transform.localScale = new Vector3(choose ? -1 : 1, 1, 1);
			break;
		case 6: // moving zombie
			obstacle.transform.localScale = new Vector3(1, 1, 1);
			// The moving type is centred at x 0 regardless of the lane passed in.
			position.x = 0;
			obstacle.transform.position = position;
			break;
		}

		// Set last so the x override for type 6 survives while every other type keeps its lane
		// position.
		obstacle.transform.position = position;
	}

	void AddZombies(Vector3 position) {
		// Spawns 1 to 3 zombies; zombie i is pushed along z by a random 1..10 times i, so the
		// first sits at the given z and the others trail further along with a small x jitter.
		int zombieAmount = Random.Range(0, 3) + 1;

		for (int i = 0; i < zombieAmount; i++) {
			Vector3 shift = new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(1f, 10f) * i);
			
			Instantiate(zombiePrefabs[Random.Range(0, zombiePrefabs.Length)],
				position + shift, Quaternion.Euler(0, 0, 0));
		}
	}

	public void AddScore(int s) {
		score += s;
		scoreLabel.text = score.ToString();
	}

	public void ShowGameOverWindow() {
		// Panels are switched through alpha and raycast blocking rather than by deactivating them.
		ingamePanel.alpha = 0;
		ingamePanel.blocksRaycasts = false;

		gameoverPanel.alpha = 1;
		gameoverPanel.blocksRaycasts = true;
	}

	public void RestartGame() {
		// A restart from the pause menu resumes first, so time and the kept music run again.
		if (gameState == GameState.Paused) {
			SetPaused(false);
		}

		Application.LoadLevel(Application.loadedLevel);

		// Count levels
		PlayerPrefs.SetInt("LevelNumber", (PlayerPrefs.GetInt("LevelNumber") + 1) % 6);
	}

	public void ExitGame() {
		// The time scale is reset first because a pause leaves it at 0 and the value carries into
		// the next scene.
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}

	IEnumerator ShowGameOver(float delay) {
		// GameOver is set at once, which ends the spawning loop after its current wait and lets
		// other scripts react before the panel appears.
		gameState = GameState.GameOver;

		scoreResult.text = "Killed: " + score.ToString();

		float time = Time.time - startTime;
		// Minutes and zero-padded seconds; e.g. 125.7 seconds shows as 2:05.
		timeResult.text = "Time: " + Mathf.FloorToInt(time / 60) + ":" + Mathf.FloorToInt(time % 60).ToString("00");

		// Best kills and best time are stored separately, and time is rounded to whole seconds
		// before comparing.
		if (PlayerPrefs.GetInt("kills", 0) < score) {
			PlayerPrefs.SetInt("kills", score);
		}

		if (PlayerPrefs.GetInt("time", 0) < Mathf.RoundToInt(time)) {
			PlayerPrefs.SetInt("time", Mathf.RoundToInt(time));
		}

		yield return new WaitForSeconds(delay);

		ingamePanel.GetComponent<Animation>().Play("hide_panel");
		gameoverPanel.gameObject.SetActive(true);
		gameoverPanel.GetComponent<Animation>().Play("show_panel");

		// The panel only blocks raycasts after its show animation has run its full length.
		yield return new WaitForSeconds(gameoverPanel.GetComponent<Animation>()["show_panel"].length);
		gameoverPanel.blocksRaycasts = true;
		
		// ADS
		AdsManager.ShowAd();
	}

	public void OnGameOver() {
		StartCoroutine(ShowGameOver(2f));
	}

	public void FireButtonEvent() {
		player.GetComponent<PlayerController>().OnFire();
	}
}
