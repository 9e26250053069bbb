/*
 * Leapfrogs two ground blocks along z to make an endless road. Each frame, once this block's far
 * end lies more than endOffset behind the player, the block jumps 2*halfLength past otherBlock.
 * Before the jump it can regenerate its decorations, and after it clears obstacles and zombies
 * left behind. The jump makes the pair continuous only when both blocks share the same halfLength.
 */
using UnityEngine;

public class GroundBlock : MonoBehaviour {

	public bool randomEnvironment = false;
	public Transform otherBlock;
	public float halfLength = 10.0f;
	private Transform player;
	private float endOffset = 10.0f;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update () {
		// Example: halfLength 10, endOffset 10, block centred at z=0; its far end is at 10, so it
		// moves once the player passes z=20.
		if(transform.position.z + halfLength < player.transform.position.z - endOffset) {
			if(randomEnvironment) {
				CreateEnvironment();
			}
			transform.position = new Vector3(otherBlock.position.x, otherBlock.position.y, otherBlock.position.z + halfLength * 2);
			DestroyMissedObjects("Obstacle");
			DestroyMissedObjects("Zombie");
		}
	}

	void DestroyMissedObjects(string tag) {
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
			if(go.transform.position.z < player.transform.position.z - endOffset) {
				// Obstacles go through DestroyObstacle, which skips exploded ones; obstacles
				// without ExplosiveObstacle are left alone, while zombies are destroyed at once.
				if(tag == "Obstacle") {
					if(go.GetComponent<ExplosiveObstacle>() != null) {
						go.GetComponent<ExplosiveObstacle>().DestroyObstacle();
					}
				} else {
					Destroy(go);
				}
			}
		}
	}

	public void GenerateGround() {
		Transform asphaltModel = transform.Find("AsphaltBlock");
		// Example: halfLength 10 and a model y-scale of 0.1 give fullLength 2 and modelLength 2,
		// so one copy is made, offset by -1 on local y. The int cast drops any fractional
		// remainder.
		float fullLength = 2.0f * halfLength / 10.0f;
		float modelLength = 20.0f * asphaltModel.localScale.y;
		int repeatCount = (int)( fullLength / modelLength );
		for (int i = 1; i <= repeatCount; i++) {
			GameObject copy = Instantiate(asphaltModel.gameObject);
			copy.transform.parent = transform;
			copy.transform.localPosition = new Vector3(asphaltModel.localPosition.x, asphaltModel.localPosition.y - modelLength / 2 * i, asphaltModel.localPosition.z);
			copy.transform.localRotation = asphaltModel.localRotation;
			copy.transform.localScale = asphaltModel.localScale;
		}
	}

	public void CreateEnvironment() {
		EnvironmentPosition[] positions = GetComponentsInChildren<EnvironmentPosition>();
		foreach (EnvironmentPosition pos in positions) {
			pos.GenerateObject();
		}
	}
}
