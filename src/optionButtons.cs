/*
 * Shows and toggles the sound or shadow setting stored in PlayerPrefs. buttonType 1 selects sound,
 * and any other value selects shadows.
 */
using UnityEngine.UI;
using UnityEngine;

public class optionButtons : MonoBehaviour {

	public int soundOn, shadowsOn;
	public Sprite setOn,setOff;
	public Image ownImage;
	public int buttonType;
	// Use this for initialization
	public void Start () {
		ownImage = GetComponent<Image> ();
		if (buttonType == 1) {
			// For SoundOn, 0 means sound on and is the default. For shadowsOn, 1 means on and is
			// the default.
			soundOn = PlayerPrefs.GetInt ("SoundOn", 0);
			if (soundOn == 0) {
				ownImage.sprite = setOn;
			} else {
				ownImage.sprite = setOff;
			}
		} else {
			shadowsOn = PlayerPrefs.GetInt ("shadowsOn", 1);
			if (shadowsOn == 1) {
				ownImage.sprite = setOn;
			} else {
				ownImage.sprite = setOff;
			}
		}
	}
	

	public void soundPress () {
		// Adding 1 mod 2 flips between 0 and 1, so each press toggles the stored value.
		soundOn += 1;
		soundOn %= 2;
		PlayerPrefs.SetInt ("SoundOn", soundOn);
		if (soundOn == 0) {
			ownImage.sprite = setOn;
			AudioListener.volume = 1;

		
		} else {
			ownImage.sprite = setOff;
			AudioListener.volume = 0;
		}
	}

	public void shadowsOnPress () {
		shadowsOn += 1;
		shadowsOn %= 2;
		PlayerPrefs.SetInt ("shadowsOn", shadowsOn);
		if (shadowsOn == 1) {
			ownImage.sprite = setOn;
		} else {
			ownImage.sprite = setOff;
		}
	}
}
