/*
 * Makes this object follow the player's path. Once the player's nextPosition reaches z 115, it
 * builds a route of unit steps along z 116 from its start toward the player's x. After that it
 * appends every new player position, and it cuts the route back whenever the player returns to a
 * point already on it. While run is set and either player.noncollision or playerCatched holds,
 * Update takes route points off on a timer, lerps between them and turns toward the next one.
 * Triggers knock "enemie" objects away with an explosion and mark the player as caught.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatZalupaScript : MonoBehaviour {
    public Animator anim;
    public PlayerController player;
    public Transform ownTransform;
    public List<Vector3> points = new List<Vector3>();
    public Vector3 nextPosition;
    public Vector3 currentPosition;
    public float time;
    public Vector3 playerNextPosition;
    public float playerMaxSpeedDeltaTime;
    float deltaTime;
    public bool seePlayer;
    public bool run;
    public float explosionForce;
    public float explosionRadios;
    public bool found;
    public float currentRotY;
    public float nextRotY;
    public float rotationSpeed;
    public bool playerCatched;

    // Use this for initialization
    void Start ()
    {
        playerCatched = false;
        found = false;
        anim = GetComponent<Animator>();
        run = false;
        seePlayer = false;
        time = 0;
        ownTransform = GetComponent<Transform>();
        currentPosition = ownTransform.position;
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        playerNextPosition = player.nextPosition;
        points.Add(new Vector3(-1f, 0, 116));
        nextPosition = points[0];
        playerMaxSpeedDeltaTime = 0.225f;
        // One route step takes a third of a second unless the route grows long, when Update
        // switches to playerMaxSpeedDeltaTime.
        deltaTime = 1f / 3f;
        currentRotY = Vector3.Angle(currentPosition, points[0]);
    }

    private void OnTriggerEnter(Collider other)
    {
        print(other.name);
        if (other.tag == "enemie")
        {
            Rigidbody rb = other.GetComponentInParent<Rigidbody>();
            rb.isKinematic = false;
            // The explosion origin is one unit below this object, so hit objects are pushed
            // upward. Turning off isKinematic and isTrigger hands them to physics, and their
            // objectMover stops moving and is flagged to destroy.
            rb.AddExplosionForce(explosionForce, ownTransform.position - Vector3.up, explosionRadios);
            rb.useGravity = true;
            other.isTrigger = false;
            other.GetComponentInParent<objectMover>().destroy=true;
            other.GetComponentInParent<objectMover>().enableMove = false;
        }
        if (other.tag == "Player")
        {
            playerCatched = true;
            anim.Play("idle");
        }
       
    }

    // Update is called once per frame
    void Update ()
    {
        // seePlayer makes this route setup run only once.
        if (player.nextPosition.z == 115 && !seePlayer)
        {
            anim.Play("seePlayer");
            seePlayer = true;
            // Example: with the player at x = 2, deltaPoints starts at -3 and shrinks by 1 each
            // pass, adding points at x = 0, 1 and 2 on z 116, then (2, 0, 115) below. The route
            // therefore starts at (-1, 0, 116).
            float deltaPoints = -1f-player.nextPosition.x;
            while (deltaPoints != 0)
            {
                deltaPoints -= 1f * Mathf.Sign(deltaPoints);
                points.Add(new Vector3(player.nextPosition.x + deltaPoints, 0, 116));
            }
            points.Add(new Vector3(player.nextPosition.x + deltaPoints, 0, 115));
            playerNextPosition = player.nextPosition;
        }
        if (seePlayer && playerNextPosition!=player.nextPosition)
        {
            for (int i = 0; i < points.Count; i++)
            {
                // If the player steps back onto a route point, everything from that point on is
                // dropped and found is set, so the loop is not retraced. The same position is then
                // appended again below.
                if (player.nextPosition==points[i])
                {
                    points.RemoveRange(i, points.Count - i);
                    found = true;
                }
            }
            points.Add(player.nextPosition);
            playerNextPosition = player.nextPosition;
        }
        if (run && (player.noncollision || playerCatched))
        {
            time += Time.deltaTime;
            // Keeping at least one point means the follower stops at the end of the route instead
            // of reading from an empty list.
            if (time > deltaTime && points.Count > 1)
            {
                points.RemoveAt(0);
                // Subtracting rather than zeroing keeps the leftover time, so the next step's lerp
                // carries on smoothly.
                time -= deltaTime;
                currentPosition = nextPosition;
                nextPosition = points[0];
                // More than ten pending points switches to the faster 0.225 s step so the follower
                // catches up.
                if (points.Count > 10)
                {
                    deltaTime = playerMaxSpeedDeltaTime;
                }
                else
                {
                    deltaTime = 1f / 3f;
                }
            }
            Vector3 targetDir = nextPosition - currentPosition;
            float step = rotationSpeed * Time.deltaTime;
            Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
            ownTransform.rotation = Quaternion.LookRotation(newDir);
            // time / deltaTime is the fraction of the current step that has passed.
            ownTransform.position = Vector3.Lerp(currentPosition, nextPosition, time / deltaTime);
        }
        else
        {
            // This branch runs when run is off or the player has lost both noncollision and caught
            // status. Setting playerCatched here also satisfies the movement condition on later
            // frames while run is true.
            if (!playerCatched && !player.noncollision)
            {
                playerCatched = true;
                anim.Play("idle");
            }
        }
	}
}
