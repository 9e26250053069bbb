/*
 * Plays a given AudioSource only when the sound PlayerPrefs key is 1 or unset; callers pass one of
 * its public sources.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioSource shootSound;
	public AudioSource[] zombieSmashSounds;
	public AudioSource explosionSound;
	public AudioSource fireSound;
	public AudioSource clickSound;

	void Start() {

	}

	public void PlaySound(AudioSource sound) {
		if (PlayerPrefs.GetInt("sound", 1) == 1) {
			sound.Play();
		}
	}
}
