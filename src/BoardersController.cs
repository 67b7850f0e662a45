using UnityEngine;

public class BoardersController : MonoBehaviour
{

    public Transform playerTransfrom;
    public Transform ownTransform;

	// Use this for initialization
	void Start ()
	{
		ownTransform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (playerTransfrom != null)
		{
			Vector3 pos = ownTransform.position;
		    // Only z follows the player; x and y keep the border's own values.
		    pos.z = playerTransfrom.position.z;
		    ownTransform.position = pos;
		}
	}
}
