/*
 * Sends a zombie toward negative z at a constant speed from spawn. Die leaves a still, flattened
 * body: blood effect removed after 3 s, velocity zeroed, collider off, animation paused, laid flat
 * and squashed in z.
 */
using UnityEngine;

public class Zombie : MonoBehaviour {

	public GameObject bloodFXPrefab;
	public float speed = 1.0f;

	void Start () {
		GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -speed);
	}

	public void Die() {
		GameObject blood = Instantiate(bloodFXPrefab, transform.position, Quaternion.identity);
		Destroy(blood, 3);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Collider>().enabled = false;
		GetComponentInChildren<Animator>().speed = 0.0f;
		transform.rotation = Quaternion.Euler(90, 0, 0);
		transform.localScale = new Vector3(1, 1, 0.2f);
	}
}
