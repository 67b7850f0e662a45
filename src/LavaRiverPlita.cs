/*
 * Moves a river platform sideways at its velocity, wraps it between the edges at ±20, bobs it when
 * platformReaction is set and carries a grounded player. Type 0 moves its own transform. Type 1
 * belongs to a group whose parent is moved only by the member flagged first, while every member
 * carries the player. The LvlController line picked by rounded z gives the resting height.
 */
using UnityEngine;

public class LavaRiverPlita : MonoBehaviour
{
  public int typePlatform; //level
  public bool first; //only first plit(best scr)
  public Transform parentTransform;
  public LvlController lvlController;
  public Transform ownLineTransform;
  public Vector3 velocity;
  public Transform ownTransform;
  public PlayerController player;
  public bool playerGrounded;

    public bool platformReaction;
    public float platformReactionTime;
    public float platformReactionCurrentTime;
    public float platformReactionVelocity;
    public float platformReactionAcceleration;


    private void Start() {
        lvlController = GameObject.Find("LvlController").GetComponent<LvlController>();

        platformReaction = false;
        platformReactionCurrentTime = 0;
        platformReactionTime = 0;
        platformReactionVelocity = 0;


        ownTransform = GetComponent<Transform>();
        // lvlController.lines is indexed by rounded z, so the platform must start on a lane whose
        // z is a valid index.
        ownLineTransform = lvlController.lines[Mathf.RoundToInt(ownTransform.position.z)].GetComponent<Transform>();
        if(typePlatform == 1)
        {
            parentTransform = ownTransform.parent;
        }
    }

    private void Update() {
        if(typePlatform == 0)
        {
            if (platformReaction) {
                Vector3 newPos = ownTransform.position;
                // The depth below the line is v*t + a*t*t/2, and when it turns negative the
                // platform snaps back to the line and the bob ends. For example, with v 2 and a -8
                // the platform is 0.25 below at t 0.25 and returns after t 0.5.
                newPos.y = ownLineTransform.position.y - platformReactionVelocity*platformReactionCurrentTime - platformReactionAcceleration*platformReactionCurrentTime*platformReactionCurrentTime/2;
                if (newPos.y > ownLineTransform.position.y) {
                    newPos.y = ownLineTransform.position.y;
                    platformReaction = false;
                }
                ownTransform.position = newPos;
                platformReactionCurrentTime += Time.deltaTime;
            }

            
            Vector3 pos = ownTransform.position;
            pos += velocity * Time.deltaTime;

            // Once |x| exceeds 20, the platform jumps to the opposite edge; for example, x 20.1
            // becomes -20.
            if(Mathf.Abs(pos.x) > 20)
            {
            pos.x = (-20) * Mathf.Sign(pos.x);
            }

            ownTransform.position = pos;

            if(playerGrounded && player.groundedOnIsland)
            {
            // Places the player on top of the platform, at its x and its height plus its y scale,
            // keeping the player's z.
            player.ownTransform.position = new Vector3(ownTransform.position.x,ownTransform.position.y + ownTransform.localScale.y, player.ownTransform.position.z);
            }
        }
        else if(typePlatform == 1)
        {
            if (platformReaction) {
                Vector3 newPos = parentTransform.position;
                newPos.y = ownLineTransform.position.y - platformReactionVelocity*platformReactionCurrentTime - platformReactionAcceleration*platformReactionCurrentTime*platformReactionCurrentTime/2;
                if (newPos.y > ownLineTransform.position.y) {
                    newPos.y = ownLineTransform.position.y;
                    platformReaction = false;
                }
                parentTransform.position = newPos;
                platformReactionCurrentTime += Time.deltaTime;
            }


            // Only the first member moves the shared parent, so the group advances once per frame
            // rather than once per member.
            if(first)
            {
                Vector3 pos = parentTransform.position;
                pos += velocity * Time.deltaTime;

                if(Mathf.Abs(pos.x) > 20)
                {
                  pos.x = (-20) * Mathf.Sign(pos.x);
                }
                parentTransform.position = pos;
            }

            if(playerGrounded && player.groundedOnIsland)
            {
                // The player takes this member's x but the group's height.
                player.ownTransform.position = new Vector3(ownTransform.position.x,parentTransform.position.y + parentTransform.localScale.y, player.ownTransform.position.z);
            }

        }
    }
    

    public Vector3 nextPositionCalculation(float time)
    {
        // A straight-line prediction from the current position that ignores the wrap at ±20.
        return ownTransform.position + velocity*time;
    }
}
