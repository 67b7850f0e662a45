/*
 * Lives on a spawned shark for one second. If the Player enters its trigger, the player is
 * parented to the shark's mesh, wastedmth runs, and its Rigidbody is removed. sharkAtackPs then
 * appears 0.3 s later.
 */
using UnityEngine;

public class sharkAttackCollisionCheck : MonoBehaviour
{
    public PlayerController player;
    public Vector3 instPos;
    public void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        Destroy(GetComponentInParent<Transform>().gameObject, 1);
        // Index 0 of GetComponentsInParent is this object's own Transform, so index 1 is its first
        // parent. That position, lowered to y -0.5, is where the effect spawns.
        instPos = gameObject.GetComponentsInParent<Transform>()[1].position;
        instPos.y = -0.5f;
        print(instPos);
    }


    public void delayFunk()
    {
        Instantiate(player.sharkAtackPs, instPos, Quaternion.identity);
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            player.transform.parent = GetComponentInChildren<MeshRenderer>().transform;
            player.noncollision = false;
            if (player.currentPlit != null)
            {
                player.currentPlit.playerGrounded = false;
                player.wastedmth();
            }
            Destroy(player.GetComponentInChildren<Rigidbody>());
            Invoke("delayFunk", 0.3f);
        }
    }
}
