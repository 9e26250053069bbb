/*
 * Pushes a bullet forward once through its Rigidbody and removes it when it enters an object
 * carrying ExplosiveObstacle, which it makes explode (removal only if destroyOnCollision is set),
 * or five seconds after Move, whichever comes first.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour {
	public bool destroyOnCollision = true;

	private bool isActive = true;

	void Start() {

	}

	/// <summary>
	/// Expected right after spawning; the single force push sets the travel, and the timer removes
	/// the bullet even if it hits nothing.
	/// </summary>
	public void Move(float speed) {
		GetComponent<Rigidbody>().AddForce(transform.forward.normalized * speed);

		StartCoroutine(DestroyAfterSeconds(5));
	}

	void OnTriggerEnter(Collider other) {
		if (other.GetComponent<ExplosiveObstacle>() != null) {
			other.GetComponent<ExplosiveObstacle>().Explode();

			if (destroyOnCollision) {
				DestroyBullet();
			}
		}
	}

	IEnumerator DestroyAfterSeconds(float seconds) {
		yield return new WaitForSeconds(seconds);

		if (isActive) {
			DestroyBullet();
		}
	}

	void DestroyBullet() {
		isActive = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		Destroy(gameObject);
	}
}
