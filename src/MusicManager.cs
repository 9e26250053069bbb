/*
 * Plays background music when the music setting is on. Without stopOnGameOver it survives scene
 * loads as a single instance, destroying later copies, and removes itself when scene 0 loads; with
 * stopOnGameOver it stays in its scene and stops once GamePlay reports GameOver.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	public bool stopOnGameOver;

	private GamePlay gameplay;

	void Awake() {
		// Looked up in Awake, so Start needs a GamePlay in the scene to read the music setting.
		gameplay = FindObjectOfType<GamePlay>();
	}

	void Start() {
		if (!stopOnGameOver) {    
	    	if (instance != null && instance != this) {                
	        	Destroy(this.gameObject);                
	        	return;            
	    	}
	    
	    	instance = this;      
	    	DontDestroyOnLoad(this.gameObject);
		}

		if (gameplay.gameSettings.musicEnabled) {
			GetComponent<AudioSource>().Play();
		}
	}

	void OnLevelWasLoaded(int level) {
        if (level == 0) {
        	Destroy(gameObject);
    	}
    }

	void Update() {
		if (stopOnGameOver && gameplay.gameState == GamePlay.GameState.GameOver && GetComponent<AudioSource>().isPlaying) {
			GetComponent<AudioSource>().Stop();
		}
	}

    private static MusicManager instance = null;                            
    public static MusicManager Instance {
		get {
            return instance; 
        }
    }
}
