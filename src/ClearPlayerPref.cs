/*
 * ClearAll deletes every saved PlayerPrefs key without changing the scene.
 */
using UnityEngine;

public class ClearPlayerPref : MonoBehaviour {

    public void ClearAll()
    {
        PlayerPrefs.DeleteAll();
    }

}
