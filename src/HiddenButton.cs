/*
 * Declares a MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HiddenButton : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
		
	}

    // Update is called once per frame
    void Update()
    {

    }
}
