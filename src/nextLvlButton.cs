/*
 * Advances to the next level after more than ten presses, or at once when endOfGame is set, then
 * loads scene 1.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
public class nextLvlButton : MonoBehaviour {

	public int presses;
	public bool endOfGame;
	public void Start () {
		presses = 0;
	}
	
	public void press () {
		print ("press");
		presses++;
		if (presses > 10 || endOfGame) {
			AudioListener.pause = false;
			int i = PlayerPrefs.GetInt("currentLvl",0);
			i++;

			// Levels wrap, so after level 3 the next is 0.
			i %= 4;
			PlayerPrefs.SetInt ("currentLvl", i);
			SceneManager.LoadScene (1);
		}
	}
}
