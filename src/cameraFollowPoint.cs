/*
 * Keeps this point at a fixed offset from the player, with its x held between -2 and 5.
 */
using UnityEngine;

public class cameraFollowPoint : MonoBehaviour {
	public Transform playerTransform;
	private Transform ownTransform;
	Vector3 startPosition;


	// Use this for initialization
	void Start () {
		playerTransform = GameObject.Find("Player").GetComponent<Transform>();
		ownTransform = GetComponent<Transform>();
		startPosition = new Vector3(2.2f, 5, -5);
	}
	
	// Update is called once per frame
	void Update () {

		if (playerTransform != null)
		{
			ownTransform.position = startPosition + playerTransform.position;
			// Player x of 4 gives 6.2, which is clamped to 5. Player x of -5 gives -2.8, which
			// becomes -2.
			if (ownTransform.position.x > 5f)
			{
				ownTransform.position = new Vector3(5f, ownTransform.position.y, ownTransform.position.z);
			}
			else if (ownTransform.position.x < -2f)
			{
				ownTransform.position = new Vector3(-2f, ownTransform.position.y, ownTransform.position.z);
			}
		}
	}
}
