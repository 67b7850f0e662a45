/*
 * Reloads the scene at build index 0 whenever R is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjectsController : MonoBehaviour {

	public GameObject floorPiece00,floorPiece01,floorPiece02;
	private int floorLength = 9;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.R)) {
			SceneManager.LoadScene (0);
		}
	}

}
