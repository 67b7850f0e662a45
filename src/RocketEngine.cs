/*
 * Flies the player in a timed arc to line nextline along z and lands there. startEngine resets the
 * flight and schedules stupen1, stupen2 and stupen3 with Invoke. Those three switch the vertical
 * acceleration and the spin phase. Meanwhile Update blends z, integrates height from the current
 * phase, plays the squash and stretch, and streams level lines in and out around the player.
 * Touchdown calls stupen4, which can also advance the saved level.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketEngine : MonoBehaviour
{
    public PlayerController player;
    bool growDown;
    bool growUp;
    bool growUp2;
    float growTime;
    public bool moveY;
    public Vector3 lastPos;
    public Transform ownTransform;
    public Transform rotationPoint;
    public ParticleSystem rocketPs;
    public Vector3 nextposition;
    public float flightTime;
    public float flightHeight;
    public float flightCurrentTime;
    public float flightCurrentTime2;
    Vector3 currentPos;
    public float acceleration1;
    public float acceleration2;
    public float jumpVel0;
    public float additionalTime;
    public bool checkPoint1;
    public bool checkPoint2;
    public float additionalY;
    public float currentVel;
    public bool rotationOn;
    public bool rotationOn2;
    public bool rotationOn3;
    public float rotationTime;
    public float rotationCurrentTime;
    public int nextLineId;
    public bool startMoving;
    public bool lastLine;

    public void Start()
    {
        startMoving = true;
    }

    /// <summary>
    /// Hides the player's meshes and skinned meshes rather than deactivating the player, then opens
    /// the final panel 1.5 s later.
    /// </summary>
    public void SetActiveFalse()
    {
        foreach (MeshRenderer rend in player.GetComponentsInChildren<MeshRenderer>())
        {
            rend.enabled = false;
        }
        foreach (SkinnedMeshRenderer rend in player.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            rend.enabled = false;
        }
        Invoke("FinalPanelSetOn", 1.5f);
    }

    public void FinalPanelSetOn()
    {
        GameObject.Find("LvlController").GetComponent<LvlController>().finalPanelSetOn();
    }

    /// <summary>
    /// Net vertical acceleration starts at acceleration1 + acceleration2 = +10. nextline 417 is the
    /// final one: its target sits 0.5 higher, and lastLine keeps the thrust effect off during
    /// braking.
    /// </summary>
    public void startEngine(int nextline)
    {
        acceleration1 = -10;
        acceleration2 = 20;
        moveY = true;
        currentPos = ownTransform.position;

        if(nextline != 417)
            nextposition = Vector3.forward * nextline;
        else
        {
            nextposition = Vector3.forward * nextline + Vector3.up*0.5f;
            lastLine = true;
        }

        flightCurrentTime = 0;
        flightCurrentTime2 = 0;
        lastPos = ownTransform.position;
        jumpVel0 = 0;
        checkPoint1 = true;
        checkPoint2 = true;
        additionalY = 0;
        rocketPs.Play();
        // The delays are timed from this call, so with flightTime 2 the phases switch at 0.5, 1.5
        // and 1.8 s.
        Invoke("stupen1", flightTime * 0.25f);
        Invoke("stupen2", flightTime * 0.75f);
        Invoke("stupen3", flightTime * 0.9f);
        rotationOn = false;
        rotationOn2 = false;
        rotationOn3 = false;
        rotationCurrentTime = 0;
        growUp = false;
        growDown = false;
        growTime = 0;
        growUp2 = true;
        nextLineId = nextline;
    }

    void growDownMth()
    {
        growTime = 0;
        growDown = true;
        Invoke("growUpBack", 0.1f);
    }

    public void growUpBack()
    {
        growDown = false;
        growUp = true;
        growTime = 0;
    }

    /// <summary>
    /// Ends the climb. With flightTime 2, 0.5 s at +10 gives jumpVel0 5 and additionalY 1.25.
    /// Dropping acceleration2 leaves -10, and resetting flightCurrentTime2 makes Update's height
    /// formula continue from this point.
    /// </summary>
    public void stupen1()
    {
        jumpVel0 = (acceleration2 + acceleration1) * flightTime * 0.25f;
        additionalY = (acceleration2 + acceleration1) * (flightTime * 0.25f) * (flightTime * 0.25f) / 2;
        acceleration2 = 0;
        print(jumpVel0);
        flightCurrentTime2 = 0;
        flightCurrentTime = 0.25f * flightTime;
        print(additionalY);
        rocketPs.Stop();
        rotationOn = true;
    }

    /// <summary>
    /// After 0.5·flightTime at -10, the speed in the example becomes 5 - 10 = -5. acceleration2
    /// then returns to 20, giving a +10 braking burn.
    /// </summary>
    public void stupen2()
    {
        jumpVel0 = (acceleration2 + acceleration1) * flightTime * 0.5f + jumpVel0;
        print(jumpVel0);
        acceleration2 = 20;
        flightCurrentTime2 = 0;
        print(additionalY);
        if(!lastLine)
            rocketPs.Play();
        rotationOn = false;
        rotationOn2 = true;
        rotationCurrentTime = 0;
    }

    public void psSetOff()
    {
        rocketPs.Stop();
    }

    /// <summary>
    /// Folds the 0.15·flightTime burn into the starting values before cutting thrust. In the
    /// example that 0.3 s adds -1.5 + 0.45 to additionalY and brings jumpVel0 to -2.
    /// </summary>
    public void stupen3()
    {
        additionalY = additionalY + jumpVel0* 0.15f * flightTime + (acceleration2 + acceleration1) * (flightTime * 0.15f) * (flightTime * 0.15f) / 2;
        jumpVel0 = (acceleration2 + acceleration1) * flightTime * 0.15f + jumpVel0;
        acceleration2 = 0;
        print(additionalY);
        rocketPs.Stop();
        rotationOn2 = false;
        rotationOn3 = true;
        rotationCurrentTime = 0;
        flightCurrentTime2 = 0;
    }

    /// <summary>
    /// Touchdown stops vertical motion and starts the squash. nextLineId 220 stores the coins under
    /// key 1 and makes level 2 current; 315 stores them under key 2 and makes level 3 current. Both
    /// reset the coin counter, zoom the camera with sizeDown, report an AppsFlyer finish event and
    /// show that level's story panel.
    /// </summary>
    public void stupen4()
    {
        additionalY = 0;
        jumpVel0 = 0;
        acceleration2 = 0;
        acceleration1 = 0;
        growDownMth();
        moveY = false;
        rotationOn3 = false;
        LvlController lvlcontroller = GameObject.Find("LvlController").GetComponent<LvlController>();
        if (nextLineId == 220)
        {
            PlayerPrefs.SetInt("currentLvlCollectedCoins1", lvlcontroller.currentLvlCollectedCoins);
            player.waterLvlStart(220);
            player.currentLvl = 2;
            AppsFlyer.trackRichEvent("FinishLevel2", new Dictionary<string, string>());
            lvlcontroller.currentLvl = 2;
            PlayerPrefs.SetInt("currentLvl", 2);
            lvlcontroller.currentLvlCollectedCoins = 0;
            player.mainCamera.GetComponent<CameraFollow>().StartCoroutine(player.mainCamera.GetComponent<CameraFollow>().sizeDown());
            lvlcontroller.stotyTellingPanels[2].SetActive(true);
        }
        else
            if (nextLineId == 315)
        {
            PlayerPrefs.SetInt("currentLvlCollectedCoins2", lvlcontroller.currentLvlCollectedCoins);
            player.currentLvl = 3;
            AppsFlyer.trackRichEvent("FinishLevel3", new Dictionary<string, string>());
            lvlcontroller.currentLvl = 3;
            PlayerPrefs.SetInt("currentLvl", 3);
            lvlcontroller.currentLvlCollectedCoins = 0;
            player.mainCamera.GetComponent<CameraFollow>().StartCoroutine(player.mainCamera.GetComponent<CameraFollow>().sizeDown());
            lvlcontroller.stotyTellingPanels[3].SetActive(true);
        }
    }

    void Update()
    {
        if (startMoving)
        {
            // Keeps a window of lines live around the rounded player z. For player z 100,
            // lines[119] is enabled and lines[85] is disabled.
            int playerPos = Mathf.RoundToInt(player.ownTransform.position.z);

            if (playerPos + 19 < player.lvlController.lines.Length)
            {
                if (player.lvlController.lines[playerPos + 19] != null)
                {
                    if (!player.lvlController.lines[playerPos + 19].activeInHierarchy)
                    {
                        player.lvlController.lines[Mathf.Min(playerPos + 19, 349)].SetActive(true);
                    }
                }
            }
            if (playerPos - 15 > -1)
            {
                player.lvlController.lines[playerPos - 15].SetActive(false);
            }


            // Each scale step lerps from the current scale with a growing t, so it eases in and
            // reaches its target once growTime passes 1.
            if (growDown)
            {
                Vector3 scalePt = ownTransform.localScale;
                growTime += Time.deltaTime * 3.5f;
                scalePt = Vector3.Lerp(scalePt, new Vector3(1.05f, 0.8f, 1), growTime);
                ownTransform.localScale = scalePt;
            }
            else
            {
                if (growUp)
                {
                    Vector3 scalePt = ownTransform.localScale;
                    growTime += Time.deltaTime * 5;
                    scalePt = Vector3.Lerp(scalePt, Vector3.one, growTime);
                    ownTransform.localScale = scalePt;
                    // The landing stretch is done: the rocket deactivates, and the player takes
                    // over at nextposition with zero rotation.
                    if (growTime > 1)
                    {
                        growUp = false;
                        growTime = 0;
                        gameObject.SetActive(false);
                        player.noncollision = true;
                        player.nextPosition = nextposition;
                        player.playerNextMapPosition = nextposition;
                        player.nextRotY = 0;
                        player.currentRotY = 0;
                    }
                }
                else
                {
                    if (growUp2)
                    {
                        Vector3 scalePt = ownTransform.localScale;
                        growTime += Time.deltaTime * 5;
                        scalePt = Vector3.Lerp(scalePt, Vector3.one, growTime);
                        ownTransform.localScale = scalePt;
                        if (growTime > 1)
                        {
                            growUp = false;
                            growTime = 0;
                        }
                    }
                }
            }
            // Ease-out blend: t = 1 - (1 - c/T)², so at half the time the rocket has already
            // covered 0.75 of the distance. The clamp below lands it exactly on nextposition.
            ownTransform.position = Vector3.Lerp(lastPos, nextposition, 1 - (flightTime - flightCurrentTime) / (flightTime) * ((flightTime - flightCurrentTime) / (flightTime)));

            flightCurrentTime += Time.deltaTime;
            flightCurrentTime2 += Time.deltaTime;
            if (flightCurrentTime > flightTime)
            {
                flightCurrentTime = flightTime;
                ownTransform.position = nextposition;
            }
            currentVel = jumpVel0 + (acceleration1 + acceleration2) * (flightCurrentTime2);

            currentPos = ownTransform.position;
            // On the final line, touchdown triggers below y 0.5 (the raised target) during the
            // last tilt. stupen4 clears rotationOn3, so this runs only once, and SetActiveFalse
            // follows 2.25 s later.
            if (currentPos.y < 0.5f && nextLineId == 417 && rotationOn3)
            {
                stupen4();
                Invoke("SetActiveFalse", 2.25f);
            }
            if (moveY)
            {
                // Height is additionalY + jumpVel0·t + a·t²/2, with t counted from the last phase
                // switch. Dropping below 0 clamps the height to the ground and lands.
                currentPos.y = additionalY + jumpVel0 * flightCurrentTime2 + (acceleration1 + acceleration2) * (flightCurrentTime2 * flightCurrentTime2) / 2;
                if (currentPos.y < 0)
                {
                    currentPos.y = 0;
                    stupen4();
                }
                ownTransform.position = currentPos;
            }

            // Spin phases: 0 to 630 degrees over rotationTime while coasting, 270 to 335 during
            // braking, then -25 to 0 over a tenth of rotationTime. Mathf.Lerp clamps t, so each
            // phase holds its end angle.
            if (rotationOn)
            {
                rotationCurrentTime += Time.deltaTime;
                rotationPoint.rotation = Quaternion.Euler(Mathf.Lerp(0, 630, rotationCurrentTime / rotationTime), 0, 0);
            }
            else
            {
                if (rotationOn2)
                {
                    rotationCurrentTime += Time.deltaTime;
                    rotationPoint.rotation = Quaternion.Euler(Mathf.Lerp(270, 335, rotationCurrentTime / (flightTime * 0.15f)), 0, 0);
                }
                else
                {
                    if (rotationOn3)
                    {
                        rotationCurrentTime += Time.deltaTime;
                        rotationPoint.rotation = Quaternion.Euler(Mathf.Lerp(-25, 0, rotationCurrentTime / (rotationTime * 0.1f)), 0, 0);
                    }
                }
            }
        }
    }
}
