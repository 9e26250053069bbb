/*
 * Fills a spot with a random decoration: the first call instantiates one hidden child per prefab,
 * then each call hides the previous choice and shows one at random, or none when canBeEmpty allows
 * it.
 */
using UnityEngine;

public class EnvironmentPosition : MonoBehaviour {
	public bool canBeEmpty;
	public GameObject[] objectPrefabs;
		
	private GameObject[] objects;

	private bool isInited;
	private int activeID = -1;

	public void GenerateObject() {
		if (!isInited) {
			objects = new GameObject[objectPrefabs.Length];

			for (int i = 0; i < objects.Length; i++) {
				objects[i] = Instantiate(objectPrefabs[i]);
				objects[i].transform.position = transform.position;
				objects[i].transform.parent = transform;
				objects[i].SetActive(false);
			}

			isInited = true;
		}
		
		if (activeID >= 0) {
			objects[activeID].SetActive(false);
		}

		int choose = 0;

		if (canBeEmpty) {
			// Doubling the range leaves half the draws empty; e.g. with 3 prefabs choose is 0..5,
			// and 3..5 hit the return below with nothing shown.
			choose = Random.Range(0, objectPrefabs.Length * 2);
		} else {
			choose = Random.Range(0, objectPrefabs.Length);
		}

		if (choose > objectPrefabs.Length - 1) {
			return;
		}

		objects[choose].SetActive(true);
		activeID = choose;
	}
}
