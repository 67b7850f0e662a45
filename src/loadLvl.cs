/*
 * Loads the scene at build index scene, also unpausing audio and resetting Time.timeScale to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class loadLvl : MonoBehaviour
{
    public int scene;

    
    public void press() {
        AudioListener.pause = false;
        SceneManager.LoadScene(scene);
        Time.timeScale = 1f;
    }
}
