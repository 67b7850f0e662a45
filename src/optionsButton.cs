/*
 * Each press() call flips pressedOn and swaps which objects are shown: when on, sound, shadows and
 * wipe are active and startCompany hidden; when off, the reverse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class optionsButton : MonoBehaviour {

	// Booleans
	public bool pressedOn;

    //game objects
    public GameObject sound;
    public GameObject shadows;
    public GameObject wipe;
    public GameObject startCompany;
	
	// Use this for initialization
	public void Awake () {
		// Resetting here means the first press() call always shows the three option objects and
		// hides startCompany.
		pressedOn = false;
	}

	public void press () {
		pressedOn = !pressedOn;
		if (pressedOn) {
			shadows.SetActive(true);
			sound.SetActive(true);
			wipe.SetActive(true);
			startCompany.SetActive(false);
		}
		else {
			shadows.SetActive(false);
			sound.SetActive(false);
			wipe.SetActive(false);
			startCompany.SetActive(true);

		}
	}
}
