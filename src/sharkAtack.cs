/*
 * Slides a marker along x. When sharkPrefInstantiate is called, it spawns the shark prefab at the
 * marker's position, lined up with the player's x.
 */
using UnityEngine;

public class sharkAtack : MonoBehaviour
{
    public GameObject sharkPref;
    public Transform owntransform;
    public Vector3 startPos;
    Vector3 newPosition;
    public float direction;

    void Start()
    {
        owntransform = GetComponent<Transform>();
        newPosition = owntransform.position;
        startPos = newPosition;
    }

    public void sharkPrefInstantiate()
    {
        GameObject player = GameObject.Find("Player");
        GetComponentInChildren<ParticleSystem>().Stop();
        Vector3 playerpos = owntransform.position;
        playerpos.x = player.transform.position.x;
        GameObject newShark = Instantiate(sharkPref, playerpos, Quaternion.identity);
        // The new shark turns 180 degrees when the player is behind it in z.
        if (player.transform.position.z < newShark.transform.position.z)
        {
            newShark.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        GetComponent<BoxCollider>().enabled = false;
        GetComponentInChildren<MeshRenderer>().enabled = false;
    }

    public void Update()
    {
        // Wraps rather than bouncing: passing -20 jumps to 20, and passing 20 jumps to -20. y and
        // z keep their Start values, and a direction of 5 moves 5 units per second toward negative
        // x.
        if (owntransform.position.x < -20)
        {
            newPosition.x = 20;
        }
        else
            if (owntransform.position.x > 20)
        {
            newPosition.x = -20;
        }
        newPosition.x -= direction * Time.deltaTime;
        owntransform.position = newPosition;
    }
}
