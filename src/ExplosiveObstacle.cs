/*
 * An obstacle that blows up once: Explode hides it, turns off its collider, plays its sound when
 * the "sound" pref is on, and spawns an effect removed after 3 s. The obstacle itself is destroyed
 * after 5 s.
 */
using UnityEngine;

public class ExplosiveObstacle : MonoBehaviour {

	public GameObject explosionPrefab;
	public int damage = 20;

	public bool isActive = true;

	void Start() {

	}

	public void Explode() {
		isActive = false;

		GetComponent<Collider>().enabled = false;
		foreach (Renderer rend in GetComponentsInChildren<Renderer>()) {
			rend.enabled = false;
		}

		if(PlayerPrefs.GetInt("sound", 1) == 1) {
			GetComponent<AudioSource>().Play();
		}

		GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		Destroy(explosion, 3);
		Destroy(gameObject, 5);
	}

	public void DestroyObstacle() {
		// An exploded obstacle keeps its own 5 s destroy timer instead of this 1 s one.
		if(!isActive) {
			return;
		}
		Destroy(gameObject, 1);
	}
}
