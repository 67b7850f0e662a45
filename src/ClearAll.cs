/*
 * Clear deletes every saved PlayerPrefs key and reloads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearAll : MonoBehaviour {

    public void Clear()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }
}
