/*
 * Saves checkpoint progress to PlayerPrefs when the player's z position enters narrow windows
 * along the track. Each checkpoint has a code in check: 1 and 2 for lava, 3 and 4 for sand, 5 and
 * 6 for water, and 7 for city. Entering a window writes that level's checkpoint key and the coins
 * collected so far. For a level's first checkpoint it also writes a storyTellingPanel flag.
 */
using UnityEngine;

public class PlayerCheckPointUpdate : MonoBehaviour {

	private Transform ownTransform;
	public int check;
	public LvlController lvlController;
	// Use this for initialization
	void Start () {
		ownTransform = transform;
		check = 0;
		lvlController = GameObject.Find ("LvlController").GetComponent<LvlController> ();
		// The tests run in checkpoint order, so when several keys are saved the latest checkpoint
		// wins. For example, with lavaCheck 2 and sandCheck 1, check ends at 3.
		if (PlayerPrefs.GetInt ("lavaCheck", 0) == 1) {
			check = 1;
		}
		if (PlayerPrefs.GetInt ("lavaCheck", 0) == 2) {
			check = 2;
		}
		if (PlayerPrefs.GetInt ("sandCheck", 0) == 1) {
			check = 3;
		}
		if (PlayerPrefs.GetInt ("sandCheck", 0) == 2) {
			check = 4;
		}
		if (PlayerPrefs.GetInt ("waterCheck", 0) == 1) {
			check = 5;
		}
		if (PlayerPrefs.GetInt ("waterCheck", 0) == 2) {
			check = 6;
		}
		if(PlayerPrefs.GetInt ("cityCheck", 0) == 1) {
			check = 7;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The windows are open ranges 1.5 units wide; for example, z = 50 lies inside 49.5 to 51.
		// The check guard writes once per entry rather than every frame.
		if (ownTransform.position.z > 49.5f) {
			if (ownTransform.position.z < 51f) {
				if (check != 1) {
					PlayerPrefs.SetInt ("lavaCheck", 1);
					PlayerPrefs.SetInt ("currentLvlCollectedCoins0", lvlController.currentLvlCollectedCoins);
					PlayerPrefs.SetInt ("storyTellingPanel0", 1);
					check = 1;
				}
			} else {
				if (ownTransform.position.z > 80.5f) {
					if (ownTransform.position.z < 82f) {
						if (check != 2) {
							PlayerPrefs.SetInt ("lavaCheck", 2);
							PlayerPrefs.SetInt ("currentLvlCollectedCoins0", lvlController.currentLvlCollectedCoins);
							check = 2;
						}
					}
				} 
			}
		} 

		if (ownTransform.position.z > 149.5f) {
			if (ownTransform.position.z < 151f) {
				if (check != 3) {
					PlayerPrefs.SetInt ("sandCheck", 1);
					PlayerPrefs.SetInt ("currentLvlCollectedCoins1", lvlController.currentLvlCollectedCoins);
					PlayerPrefs.SetInt ("storyTellingPanel1", 1);
					check = 3;
				}
			} else {
				if (ownTransform.position.z > 179.5f) {
					if (ownTransform.position.z < 181f) {
						if (check != 4) {
							PlayerPrefs.SetInt ("sandCheck", 2);
							PlayerPrefs.SetInt ("currentLvlCollectedCoins1", lvlController.currentLvlCollectedCoins);
							check = 4;
						}
					}
				} 
			}
		}

		// The water windows follow entries 4 and 5 of LvlController.checkPointsFreeHallIDs. Each
		// spans from 0.5 before the id to 1 after it.
		if (ownTransform.position.z > lvlController.checkPointsFreeHallIDs[4] - 0.5f && ownTransform.position.z < lvlController.checkPointsFreeHallIDs[4] +1) {
			if (check != 5) {
				PlayerPrefs.SetInt ("waterCheck", 1);
				PlayerPrefs.SetInt ("currentLvlCollectedCoins2", lvlController.currentLvlCollectedCoins);
				PlayerPrefs.SetInt ("storyTellingPanel2", 1);
				check = 5;
			}
		} else {
			if (ownTransform.position.z > lvlController.checkPointsFreeHallIDs[5] - 0.5f) {
				if (ownTransform.position.z < lvlController.checkPointsFreeHallIDs[5] +1) {
					if (check != 6) {
						PlayerPrefs.SetInt ("waterCheck", 2);
						PlayerPrefs.SetInt ("currentLvlCollectedCoins2", lvlController.currentLvlCollectedCoins);
						check = 6;
					}
				}
			} 
		}

		// The city checkpoint has one window and no second stage.
		if (ownTransform.position.z > 358.5f) {
			if (ownTransform.position.z < 360f) {
				if (check != 7) {
					PlayerPrefs.SetInt ("cityCheck", 1);
					PlayerPrefs.SetInt ("currentLvlCollectedCoins3", lvlController.currentLvlCollectedCoins);
					PlayerPrefs.SetInt ("storyTellingPanel3", 1);
					check = 7;
				}
			}
		} 
	}
}
