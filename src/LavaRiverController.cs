/*
 * Fills one lane of a river, 40 units wide and centred on x = 0, with moving platforms, and keeps
 * them in plits for the player's landing check. instantiatePlit chooses one of two layouts by
 * waterType and gives every platform the same velocity along direction. nearestPlitCheck predicts
 * each platform's x against a landing x and returns a platform that is closer than all earlier
 * ones and within 0.65. delta holds the best distance so far and is never reset inside the check.
 */
using UnityEngine;

public class LavaRiverController : MonoBehaviour
{
  public int waterType; //level

  public LavaRiverPlita[] plits;
  public LavaRiverPlita nearestPlit;
  public float delta;
  public GameObject plitPrefab;
  public Vector3 vel;
  public PlayerController player;

  public GameObject[] points;
  public int direction;
  public float startPosX;
  public LvlController lvlController;
  public GameObject sharkPrefab;
  public GameObject shark;


  private void Awake()
  {
    // PlayerController resets delta to 100 before each nearestPlitCheck.
    delta = 100f;
    player = GameObject.Find("Player").GetComponent<PlayerController>();
    lvlController = GameObject.Find("LvlController").GetComponent<LvlController>();
  }

  public void instantiatePlit() //level
  {
      if(waterType == 0)
      {
        // Type 0 spawns 15 to 24 single platforms (the integer maximum is exclusive) in even
        // slots. For example, 20 platforms give a slot width startPosX of 2.
        plits = new LavaRiverPlita[Random.Range(15,25)];
        vel  = direction * Vector3.right * Random.Range(0.75f, 1.5f);
        startPosX = 40f/plits.Length;
        Vector3 plitPos = transform.position;
        plitPos.x = startPosX;
        for(int i = 0; i < plits.Length; i++)
        {
          // Platform i sits at the right edge of slot i+1, counted from x = -20, and is jittered
          // by up to startPosX/3.5 either way. With startPosX at 2, platform 0 lands between about
          // -18.57 and -17.43.
          Vector3 tempNewPos = new Vector3(-20f+startPosX*(i+1) + Random.Range(-startPosX/3.5f, startPosX/3.5f), plitPos.y, plitPos.z);
          GameObject temp = Instantiate(plitPrefab, tempNewPos, Quaternion.identity);
          temp.transform.parent = transform;
          // Index 0 of GetComponentsInChildren is the root itself, so this gives the next
          // transform a random yaw of 0 to 179 degrees.
          temp.GetComponentsInChildren<Transform>()[1].localRotation = Quaternion.Euler(0, Random.Range(0,180), 0);
          plits[i] = temp.GetComponent<LavaRiverPlita>();
          plits[i].velocity = vel;
        }
      }
      else
      {
        // Other types lay groups of 1 to 3 platforms, separated by gaps of 1 to 3, from the left
        // until the 40 units are used up.
        int lengthRiver = 40;
        bool firstShark = true;
        LavaRiverPlita[] plits01 = new LavaRiverPlita[50]; //макс плит 50
        int lengthPlits01 = 0;
        while(lengthRiver > 0)
        {
          int randPlit = Random.Range(1, 4);
          // A group is placed only if it is shorter than the remaining length; otherwise the loop
          // ends, which can leave the right end empty.
          if(randPlit < lengthRiver)
          {
            lengthRiver -= randPlit;
            int addSpace = Random.Range(1, 4);
            if(addSpace > lengthRiver)
            {
              addSpace = lengthRiver;
            }
            lengthRiver -= addSpace;

            Vector3 plitPos01 = transform.position;
            // This is the group's centre. By this point lengthRiver has already lost the group and
            // its gap. For example, a first group of 2 with a gap of 1 leaves 37, so x = -20 + (40
            // - 37 - 1) = -18.
            Vector3 instPos = new Vector3(-20 + (40-lengthRiver-randPlit/2f), plitPos01.y, plitPos01.z);

            //акула
            int randShark = Random.Range(0, 15);
            // Each slot has a 1-in-15 chance of a shark instead of a platform group. There is at
            // most one shark per river, and none for waterType 2.
            if(randShark == 0 && firstShark && (waterType != 2))
            {
              shark = Instantiate(sharkPrefab, instPos, Quaternion.identity);
              shark.transform.parent = transform;
              firstShark = false;
            }
            //блок
            else//инстацирование и инициализации платформ
            {
              // The prefab at index 1+randPlit (2 to 4) must contain at least randPlit
              // LavaRiverPlita children; the first randPlit of them are recorded.
              GameObject tempPlitsGroup = Instantiate(lvlController.so_platformsPrefs[1+randPlit], instPos, Quaternion.identity);
              tempPlitsGroup.transform.parent = transform;
              LavaRiverPlita[] tempPlitsGr = tempPlitsGroup.GetComponentsInChildren<LavaRiverPlita>();
              for(int j = 0; j < randPlit; j++)
              {
                plits01[lengthPlits01] = tempPlitsGr[j];
                lengthPlits01++;
              }
            }
          }
          else
          {
            lengthRiver = 0;
          }
        }

        //обрезка ненужных ячеек
        int n = 0;
        // Counts the filled prefix of plits01. Setting i to the array length stops the loop at the
        // first null.
        for(int i = 0; i < plits01.Length; i++)
        {
          if (plits01[i] != null)
          {
            n++;
          }
          else
          {
            i = plits01.Length;
          }
        }

        // River types other than 0 move faster, at 1.5 to 2.5 units per second.
        vel  = direction * Vector3.right * Random.Range(1.5f, 2.5f);
        plits = new LavaRiverPlita[n];
        for (int i = 0; i < n; i++)
        {
          plits[i] = plits01[i];
          plits[i].velocity = vel;
        }

        if(shark != null)
        {
          // The shark gets the opposite of the river's x speed and is mirrored on x when the river
          // flows right.
          shark.GetComponent<sharkAtack>().direction = -vel.x;
          if(vel.x > 0)
          {
            shark.transform.localScale = new Vector3(-shark.transform.localScale.x, shark.transform.localScale.y, shark.transform.localScale.z);
          }
        }
      }
  }

  public LavaRiverPlita nearestPlitCheck(Vector3 playerPos, Vector3 additionalVect)
  { 
    nearestPlit = null;

    for (int i = 0; i < plits.Length; i++)
    {
        // Platforms within 0.5 of the player on both x and z are skipped, so a platform already
        // under the player is never returned.
        if (Mathf.Abs(plits[i].transform.position.x - player.ownTransform.position.x) > 0.5f || Mathf.Abs(plits[i].transform.position.z - player.ownTransform.position.z) > 0.5f)
        {
            float AddX = 0;
            if(player.currentPlit != null)
            {
                // While the player rides a platform, the landing x shifts by that platform's drift
                // over the flight time plus additionalVect.x.
                AddX = player.currentPlit.velocity.x * player.flightTime + additionalVect.x;
            }

            // For example, a platform at x 3 with vel.x 1 and flightTime 0.5 is predicted at 3.5.
            // Against a landing x of 2.8 that gives 0.7, which lowers delta but is not within
            // 0.65.
            float DiffX = plits[i].transform.position.x + vel.x * player.flightTime - (playerPos.x + AddX);
            DiffX = Mathf.Abs(DiffX);
            // delta only shrinks, so a platform is chosen only if it beats every earlier distance
            // and is under 0.65.
            if (delta > DiffX)
            {
                delta = DiffX;
                if (delta < 0.65f)
                {
                    nearestPlit = plits[i];

                }
            }
            // Fallback without prediction: compares the platform's current x with the landing x
            // plus additionalVect.x alone, whenever nothing has been chosen yet.
            if (nearestPlit == null)
            {
                AddX = additionalVect.x;
                float newDiffX = plits[i].transform.position.x - (playerPos.x + AddX);
                newDiffX = Mathf.Abs(newDiffX);
                if (delta > newDiffX)
                {
                    delta = newDiffX;
                    if (delta < 0.65f)
                    {
                        nearestPlit = plits[i];

                    }
                }
            }


        }
    }   
    return nearestPlit;
  }
}
