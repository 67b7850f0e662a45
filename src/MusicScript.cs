/*
 * Keeps one music player alive across scene loads, and switches the level music and the level's
 * ambient loop when the scene or LvlController's current level changes. Update compares the active
 * scene name with the cached one and calls ChangeMusic on a change. After that it watches
 * currentLvl and the ambientSoundPlay flag. audioSources[0] is the track started first, and slots
 * 1 to 4 hold the tracks for levels 0 to 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MusicScript : MonoBehaviour {
	public AudioSource[] audioSources;
	public Scene currentScene;
	public string currentSceneName;
	public LvlController lvlController;
	public int currentLvl;
	// Use this for initialization
	void Awake(){

		DontDestroyOnLoad (this);

		// A stored SoundOn of 1 means muted, the same meaning optionButtons uses.
		if (PlayerPrefs.GetInt ("SoundOn", 0) == 1) {
			AudioListener.volume = 0;
		}
		currentScene = SceneManager.GetActiveScene ();
		currentSceneName = currentScene.name;
	}
	public void Start () {
		audioSources[0].Play ();
	}
	
	public void ChangeMusic(){
		foreach (AudioSource s in audioSources) {
			s.Stop ();
		}
		currentScene = SceneManager.GetActiveScene();
		// On the start screen this persistent player is destroyed along with its tracks.
		if (currentScene.name == "startScreen") {
			Destroy (gameObject);
		} else {
			
			lvlController = GameObject.Find ("LvlController").GetComponent<LvlController> ();
			switch (lvlController.currentLvl) {
			case 0:
				audioSources [1].Play ();
				GameObject.Find ("Lava").GetComponent<AudioSource> ().Play ();
				break;
			case 1:
				audioSources [2].Play ();
				GameObject.Find ("Sand").GetComponent<AudioSource> ().Play ();
				break;
			case 2:
				audioSources [3].Play ();
				GameObject.Find ("Ocean").GetComponent<AudioSource> ().Play ();
				break;
			case 3:
				audioSources [4].Play ();
				GameObject.Find ("City").GetComponent<AudioSource> ().Play ();
				break;
			}
		}
	}
	private void Update(){
		
		if (SceneManager.GetActiveScene ().name != currentSceneName) {

			ChangeMusic ();
			currentScene = SceneManager.GetActiveScene ();
			currentSceneName = currentScene.name;
		}
		if (lvlController != null) {
			if (currentLvl != lvlController.currentLvl) {
				foreach (AudioSource s in audioSources) {
					s.Stop ();
				}
				// Each case also stops the ambient loop of the level before it. Level 0 stops City
				// because the order wraps from 3 to 0.
				switch (lvlController.currentLvl) {
				case 0:
					GameObject.Find ("Lava").GetComponent<AudioSource> ().Play ();
					GameObject.Find ("City").GetComponent<AudioSource> ().Stop ();
					audioSources [1].Play ();
					break;
				case 1:
					GameObject.Find ("Sand").GetComponent<AudioSource> ().Play ();
					GameObject.Find ("Lava").GetComponent<AudioSource> ().Stop ();
					audioSources [2].Play ();
					break;
				case 2:
					audioSources [3].Play ();
					GameObject.Find ("Ocean").GetComponent<AudioSource> ().Play ();
					GameObject.Find ("Sand").GetComponent<AudioSource> ().Stop ();
					break;
				case 3:
					GameObject.Find ("Ocean").GetComponent<AudioSource> ().Stop ();
					GameObject.Find ("City").GetComponent<AudioSource> ().Play ();
					audioSources [4].Play ();
					break;
				}
				currentLvl = lvlController.currentLvl;
				// Setting the flag stops the else branch below from restarting the ambient loop on
				// the next frame.
				lvlController.ambientSoundPlay = true;
			} else {
				// When LvlController's ambientSoundPlay is false, the current level's ambient loop
				// is started once without touching the music.
				if (!lvlController.ambientSoundPlay) {
					switch (lvlController.currentLvl) {
					case 0:
						GameObject.Find ("Lava").GetComponent<AudioSource> ().Play ();
						break;
					case 1:
						GameObject.Find ("Sand").GetComponent<AudioSource> ().Play ();
						break;
					case 2:
						GameObject.Find ("Ocean").GetComponent<AudioSource> ().Play ();
						break;
					case 3:
						GameObject.Find ("City").GetComponent<AudioSource> ().Play ();
						break;
					}
					lvlController.ambientSoundPlay = true;
				}
			}
		} else {
			// The controller is looked up only in the gameplay scene, where an object named
			// LvlController must exist.
			if (currentSceneName == "gameplay") {
				lvlController = GameObject.Find ("LvlController").GetComponent<LvlController> ();
			}
		}
	}
}
