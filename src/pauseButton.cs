/*
 * Pauses gameplay by stopping time, showing the pause panel and hiding this button.
 * continueGameMth undoes each step.
 */
using UnityEngine;

public class pauseButton : MonoBehaviour {

	public PlayerController player;

	public GameObject pausePanel;
	// Use this for initialization
	void Start () {
		player = GameObject.Find ("Player").GetComponent<PlayerController> ();
		// GameObject.Find only finds active objects, so the panel must start active and is hidden
		// here.
		pausePanel = GameObject.Find ("pausePanel");
		pausePanel.SetActive(false);
		Time.timeScale = 1;

	}
	
	public void PauseGameMth(){
		Time.timeScale = 0;
		pausePanel.SetActive (true);
		gameObject.SetActive (false);
		// Audio is paused only while sound is enabled, and a muted game stays muted.
		if (PlayerPrefs.GetInt ("SoundOn", 0) == 0) {
			AudioListener.pause = true;
		}
	}

	public void continueGameMth(){
		Time.timeScale = 1;
		pausePanel.SetActive (false);
		gameObject.SetActive (true);
		if (PlayerPrefs.GetInt ("SoundOn", 0) == 0) {
			AudioListener.pause = false;
		}
	}
}
