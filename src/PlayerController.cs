/*
 * Drives the player tank while the game is Playing: steering comes from tilt or on-screen input,
 * touches outside the UI aim the cannon within 60 degrees of the heading, and FixedUpdate moves
 * the body by speed. Firing spawns a bullet and blocks further shots until the energy bar
 * animation has run. Trigger contacts deal damage, score zombie kills or restore health, and
 * health reaching zero hides the tank and calls GamePlay.OnGameOver.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class PlayerController : BaseController {
	public float cannonRotationSpeed = 15f;
	public float reloadSpeed = 1f;

	public int health = 100;
	/// <summary>
	/// Float copy of the starting health, so health / maxHealth divides as floats.
	/// </summary>
	private float maxHealth;

	public Transform cannon;
	public ParticleSystem shootFX;

	public GameObject bulletPrefab;
	public GameObject explosionPrefab;
	public Transform bulletStartPoint;

	private Vector3 cannonDirection = Vector3.zero;
	private bool canFire = true;

	private SoundManager soundManager;

	void Start() {
		Init();

		soundManager = FindObjectOfType<SoundManager>();

		cannonDirection = transform.forward;
		maxHealth = health;
	}

	void Update() {
		if (gameplay.gameState != GamePlay.GameState.Playing) {
			return;
		}

		if (gameplay.gameSettings.controlType == GameSettings.ControlType.Accelerometer) {
			// Tilt size picks a sideways tier in the tilt's direction: below 0.1 none, above 0.1
			// and below 0.2 a quarter of xSpeed, below 0.8 half, below 1 full; e.g. x = -0.5 gives
			// -xSpeed / 2. Exactly 0.1 falls to the half tier, and 1 or more keeps the previous
			// speed.
			float acceleration = Mathf.Abs(Input.acceleration.x);
			if (acceleration < 0.1f) {
				speed = new Vector3(0, 0, speed.z);
			} else if (0.1f < acceleration && acceleration < 0.2f) {
				speed = new Vector3(xSpeed / 4 * Mathf.Sign(Input.acceleration.x), 0, speed.z);
			} else if (acceleration < 0.8f) {
				speed = new Vector3(xSpeed / 2 * Mathf.Sign(Input.acceleration.x), 0, speed.z);
			} else if (acceleration < 1f) {
				speed = new Vector3(xSpeed * Mathf.Sign(Input.acceleration.x), 0, speed.z);
			}

		    // The body yaws toward 2 * maxAngle times the tilt, easing by rotationSpeed each
		    // frame.
		    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 2 * maxAngle * Input.acceleration.x, 0),
				Time.deltaTime * rotationSpeed);

			CheckGUIButtons(false);
		} else if (gameplay.gameSettings.controlType == GameSettings.ControlType.OnScreen) {
			ChangeRotation();

			CheckGUIButtons(true);
		}

		// Cannon direction
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
					Vector3 direction = getCannonDirection(touch.position);
					
					// A new aim is taken only within 60 degrees of the tank's heading; otherwise
					// the previous direction stays.
					if (Vector3.Angle(transform.forward, direction) <= 60f) {
						cannonDirection = direction;
					}
				}
			}
		}

		RotateCannonToDirection();
	}
	
	public void OnFire() {
		// canFire stays false until Reload ends, so taps during reload do nothing.
		if (!canFire) {
			return;
		}

		canFire = false;

		shootFX.Play();
		soundManager.PlaySound(soundManager.shootSound);

		GameObject bullet = Instantiate(bulletPrefab, bulletStartPoint.position, bulletStartPoint.rotation);
		bullet.GetComponent<Bullet>().Move(2000);

		StartCoroutine(Reload());
	}

	IEnumerator Reload() {
		// Re-arm time is the clip length divided by reloadSpeed, matching the sped-up playback;
		// e.g. a 2 second clip at reloadSpeed 2 re-arms after 1 second.
		gameplay.energyBar["EnergyBar"].speed = reloadSpeed;
		gameplay.energyBar.Play("EnergyBar");
		yield return new WaitForSeconds(gameplay.energyBar["EnergyBar"].length / reloadSpeed);

		canFire = true;
	}

	private void ChangeRotation() {
		if (speed.x > 0) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, maxAngle, 0), 
				Time.deltaTime * rotationSpeed);
		} else if (speed.x < 0) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, -maxAngle, 0), 
				Time.deltaTime * rotationSpeed);
		} else {
			// With no sideways speed the tank eases back to heading 0.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0),
				Time.deltaTime * rotationSpeed);
		}
	}

	private Vector3 getCannonDirection(Vector3 target) {
		return getWorldPoint(target) - transform.position;
	}

	/// <summary>
	/// Projects the touch onto the horizontal plane through the tank, so the aim has no vertical
	/// part; if the ray misses the plane, the returned zero point makes the direction point from
	/// the tank to the world origin.
	/// </summary>
	private Vector3 getWorldPoint(Vector3 screenPoint) {
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		Plane plane = new Plane(Vector3.up, transform.position);
		float distance = 0;

		if (plane.Raycast(ray, out distance)) {
			return ray.GetPoint(distance);
		}

		return Vector3.zero;
	}

	private void RotateCannonToDirection() {
		// A zero direction is skipped since LookRotation needs a non-zero vector, and turning
		// stops within 0.5 degrees of the target.
		if (cannonDirection != Vector3.zero) {
			Quaternion targetRotation = Quaternion.LookRotation(cannonDirection);
			
			if (Quaternion.Angle(cannon.rotation, targetRotation) > 0.5f) {
				cannon.rotation = Quaternion.Slerp(cannon.rotation, targetRotation, rotationSpeed * Time.deltaTime);
			}
		}
	}

	void FixedUpdate() {
		if (gameplay.gameState == GamePlay.GameState.Playing) {
			// Moves only while Playing, so pause and game over freeze the tank; inside
			// FixedUpdate, Time.deltaTime is the fixed step.
			GetComponent<Rigidbody>().MovePosition(GetComponent<Rigidbody>().position + speed * Time.deltaTime);
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Obstacle") {
			// Explosive obstacles deal their own damage and are exploded; any other obstacle deals
			// 10 and plays the fire sound.
			if (other.GetComponent<ExplosiveObstacle>() != null) {
				Hurt(other.GetComponent<ExplosiveObstacle>().damage);
				other.GetComponent<ExplosiveObstacle>().Explode();
			} else {
				Hurt(10);
				soundManager.PlaySound(soundManager.fireSound);
			}
		} else if(other.tag == "Zombie")
		{
			other.GetComponent<Zombie>().Die();
			soundManager.PlaySound(soundManager.zombieSmashSounds[Random.Range(0, soundManager.zombieSmashSounds.Length)]);

			gameplay.AddScore(1);
		} else if (other.tag == "Heart") {
			Debug.Log("No");

			// Restores a fifth of max health, capped at max; e.g. max 100 and health 90 gives 110,
			// clipped to 100.
			health += (int)(maxHealth / 5);

			if (health >= maxHealth) {
				health = (int)maxHealth;
			}

			Destroy(other.gameObject);

			// Maps health to the bar's right offset: full health gives length -100, so offsetMax.x
			// is 100, and half health gives 62.5, so offsetMax.x is -62.5.
			float length = -100 + 325 * (1 - health / maxHealth);
			gameplay.lifeBar.offsetMax = new Vector2(-length, gameplay.lifeBar.offsetMax.y);
		}
	}

	void Hurt(int damage) {
		// Health may go negative; any value at or below 0 ends the game.
		health -= damage;

		if (health > 0) {
			float length = -100 + 325 * (1 - health / maxHealth);
			gameplay.lifeBar.offsetMax = new Vector2(-length, gameplay.lifeBar.offsetMax.y);

			Camera.main.GetComponent<Animation>().Play("CameraShake");
		} else {
			// The object is kept but its Rigidbody is removed and its collider, renderers and
			// particles are turned off, so its AudioSource can still play.
			Destroy(GetComponent<Rigidbody>());
			GetComponent<Collider>().enabled = false;

			foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) {
				renderer.enabled = false;
			}

			foreach (ParticleSystem particleSystem in GetComponentsInChildren<ParticleSystem>()) {
				particleSystem.Stop();
			}

			if (PlayerPrefs.GetInt("sound", 1) == 1) {
				GetComponent<AudioSource>().Play();
			}

			Instantiate(explosionPrefab, transform.position, Quaternion.identity);

			gameplay.lifeBar.offsetMax = new Vector2(-240, gameplay.lifeBar.offsetMax.y);
			gameplay.OnGameOver();
		}
	}
}
