/*
 * Restarts the current level. It clears that level's saved check flag and collected coin count in
 * PlayerPrefs, lifts the audio pause when the sound setting allows it, then reloads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartCurrentLvl : MonoBehaviour
{
    public LvlController lvlController;
    
    // Start is called before the first frame update
    public void Start()
    {
        // The component is found by object name, so the scene must contain an object called
        // LvlController that carries it.
        lvlController = GameObject.Find("LvlController").GetComponent<LvlController>();
    }

    public void RestartCurrent()
    {
        var currentlvl = lvlController.currentLvl;
        // Only levels 0 to 3 clear anything. For example, level 2 resets "waterCheck" and
        // "currentLvlCollectedCoins2", and level 3 also clears "final". Any other value skips the
        // resets and only reloads.
        switch (currentlvl)
        {
            case 0:
                {
                    PlayerPrefs.SetInt("lavaCheck", 0);
                    PlayerPrefs.SetInt("currentLvlCollectedCoins" + currentlvl, 0);
                }
                break;
            case 1:
                {
                    PlayerPrefs.SetInt("sandCheck", 0);
                    PlayerPrefs.SetInt("currentLvlCollectedCoins" + currentlvl, 0);
                }
                break;
            case 2:
                {
                    PlayerPrefs.SetInt("waterCheck", 0);
                    PlayerPrefs.SetInt("currentLvlCollectedCoins" + currentlvl, 0);
                }
                break;
            case 3:
                {
                    PlayerPrefs.SetInt("cityCheck", 0);
                    PlayerPrefs.SetInt("currentLvlCollectedCoins" + currentlvl, 0);
                    PlayerPrefs.SetInt("final", 0);
                }
                break;
        }
        // SoundOn reads as 0 when it was never saved, so in that case the audio listener is
        // unpaused as well.
        if (PlayerPrefs.GetInt("SoundOn", 0) == 0)
        {
            AudioListener.pause = false;
        }
        SceneManager.LoadScene(1);
    }
}
