/*
 * Drives a hopping player on a grid of lines: it places the player at a saved spawn, turns button
 * presses into hops, and animates each hop every frame. A release calls nextPositionCalculation,
 * which checks the target cell against the level controller's map and line tags. It then sets jump
 * and movement, which Update plays out as a horizontal lerp plus a vertical parabola, and it keeps
 * a window of active lines around the player. Landing can ride a moving river platform, drown in
 * an empty river cell, or flip into a salto. Collisions, leaving the lane bounds and sinking set
 * the lost state and show the controller's wasted panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using EZCameraShake;
using System;

/// <summary>
/// Keeps its hop state in public fields that Update, coroutines and Invoke callbacks share. The
/// input methods mouseDown and mouseUp must be wired from outside.
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The velocity of the platform the player was standing on when pushed off the lane; Update
    /// keeps moving the body with it after that.
    /// </summary>
    public Vector3 lastPlatformVelocity;
    public bool wastedOnIsland_Bool;

    public int currentLvl;
    public GameObject mainCamera;
    public GameObject cameraFollowPoint;
    public bool water;
    /// <summary>
    /// Set when a hop ends in a river cell with no platform. While set, Update keeps the fall arc
    /// going after collisions are turned off.
    /// </summary>
    public bool drowned;

    public bool groundedOnIsland;
    /// <summary>
    /// The river platform the player stands on or is flying to. Null when the player is on solid
    /// ground.
    /// </summary>
    public LavaRiverPlita currentPlit;
    public LavaRiverController currentLavaRiver;

    /// <summary>
    /// A child pivot that spins on the X axis during a salto, so the body's own yaw can stay at
    /// nextRotY.
    /// </summary>
    public Transform rotationPointPlayer;
    /// <summary>
    /// The direction from the last release that was stored during a hop. It is used again when the
    /// hop lands on a platform.
    /// </summary>
    public Vector3 additionVect;
    /// <summary>
    /// The yaw before and after the current hop. Update lerps between them while not in a salto.
    /// </summary>
    public float currentRotY;
    public float nextRotY;
    public bool salto;
    public bool twicesalto;

    public int collectedCoins;

    /// <summary>
    /// Stays true while the player is alive. Clearing it stops all input and normal hop animation
    /// in Update.
    /// </summary>
    public bool noncollision;
    public bool inputEnabled;
    /// <summary>
    /// Grid target of the last accepted hop. It is restored from a saved copy when a hop is
    /// rejected.
    /// </summary>
    public Vector3 playerCurrentMapPosition;
    public Vector3 playerNextMapPosition;
    public float movementCurrentTime;
    /// <summary>
    /// Seconds for the horizontal lerp of one hop. The landing code uses movementTime minus
    /// flightTime, so the lerp can outlast the vertical arc.
    /// </summary>
    public float movementTime;
    public float flightHeight;
    public float flightTime;
    public bool jumpAllowed;
    public float acceleration;

    public float playerHeight;
    public Transform ownTransform;
    public Vector3 currentPos;
    public float jumpDelay;
    /// <summary>
    /// Handle to the buffered-release countdown, so a landing on a platform can cancel it.
    /// </summary>
    Coroutine jumpDelayCountDown;
    public float currentJumpDelay;
    public float jumpTimeCurrent;
    public bool jumpButtonLock;
    /// <summary>
    /// True while a release made mid-hop is waiting to be acted on at landing.
    /// </summary>
    public bool jumpButtonUp;
    public bool jumpButtonDown;
    public Vector3 nextPosition;
    public Vector3 lastPosition;
    public float rotationOffset;
    public LvlController lvlController;
    /// <summary>
    /// Squash flags. growDown flattens the body while it waits to hop, growUp eases it back to unit
    /// scale, and growTime is the shared lerp factor that each phase resets to zero.
    /// </summary>
    public bool growDown;
    public bool growUp;
    public float growTime;

    Rigidbody rb;
    public float jumpForce = 100f;
    public float speed = 5f;
    public float speedRot = 100f;
    public float Magnitude = 2f;
    public float Roughness = 10f;
    public float FadeOutTime = 5f;

    public bool jump;
    /// <summary>
    /// Drives the separate yaw-reset arc in jumpOnce, independent of the main jump flag.
    /// </summary>
    public bool jump2;
    /// <summary>
    /// Start velocity of the arc, set together with acceleration by accelerationCalculation.
    /// </summary>
    public float jumpVel0;
    public bool waitForJump;
    public bool movement;

    public Vector3 curPosition;
    public int currentDirection;
    float step;
    public GameObject pointPrefab;

    /// <summary>
    /// Timing values for a platform dip on landing. The same numbers are copied to the platform.
    /// </summary>
    public bool platformReaction;
    public float platformReactionTime;
    public float platformReactionCurrentTime;
    public float platformReactionVelocity;
    public float platformReactionAcceleration;

    public bool firstTime;

    public GameObject lavaDrownedPs;
    public GameObject waterDrownedPs;
    public GameObject sharkAtackPs;
    public GameObject currentPs;
    public ParticleSystem firePs;
    public ParticleSystem rocketPs;
    public RocketEngine rocketEngine;
    public GameObject rocketEngineGo;

    Vector3 normalScale = Vector3.one;
    /// <summary>
    /// Counts accepted hops so that a fifth straight hop in one unchanged direction can trigger a
    /// salto.
    /// </summary>
    public int jumpTimes;
    /// <summary>
    /// Upper clamp for line indices when lines are switched on ahead of the player.
    /// </summary>
    public int lastLineId;

    public bool firstPlay;
    public GameObject tutorialPanel;
    public bool tutorialOn;
    public GameObject controllButton;
    public GameObject controllButtonTutorial;
    public ParticleSystem explodePs;
    public ParticleSystem ruinedPs;
    public AudioSource explodeSound;

    /// <summary>
    /// Makes a meteor hit count only once.
    /// </summary>
    public bool meteorCollide;
    /// <summary>
    /// Meshes hidden on death. The meteor path hides only the first two, so the array needs at
    /// least two entries.
    /// </summary>
    public GameObject[] meshObjectsToSetOff;
    public AudioSource jumpSound;
    public Animator anim;
    /// <summary>
    /// The last horn entered, so the same horn does not sound again until another horn is touched.
    /// </summary>
    public Collider lastHornCollider;

    public AudioSource splashSound;
    public AudioSource splashSound2;
    /// <summary>
    /// Persisted flag so the frame-rate analytics event is sent at most once per install.
    /// </summary>
    int sendFPS;

    private void Awake()
    {
        anim = GetComponentInChildren<Animator>();

        // Fixed clamp for line activation. It must be a valid index into lvlController.lines.
        lastLineId = 409;

        ownTransform = GetComponent<Transform>();
        collectedCoins = 0;

        mainCamera = GameObject.Find("Main Camera");
        cameraFollowPoint = GameObject.Find("cameraFollowPoint");


        // The saved level decides the spawn z below, and a per-level checkpoint key can move it
        // further forward. Level values other than 0 to 3 leave the scene's own placement and
        // camera untouched.
        currentLvl = PlayerPrefs.GetInt("currentLvl", 0);

        AnalyticsEvent.LevelStart(level: currentLvl);


        switch (currentLvl)
        {
            case 0:
                // FirstPlay defaults to 1, then is written as 0, so the tutorial start and
                // tutorial button show only on the very first launch.
                if (PlayerPrefs.GetInt("FirstPlay", 1) == 1)
                {
                    ownTransform.position = Vector3.forward * 5f;
                    firstPlay = true;
                    tutorialOn = true;
                    controllButton.SetActive(false);
                    controllButtonTutorial.SetActive(true);
                    PlayerPrefs.SetInt("FirstPlay", 0);
                }
                else
                {
                    ownTransform.position = Vector3.forward * 15f;
                    firstPlay = false;
                    tutorialOn = false;
                }
                // A saved lava checkpoint overrides the first-play spawn, even on the very first
                // launch.
                switch (PlayerPrefs.GetInt("lavaCheck", 0))
                {
                    case 0:
                        break;
                    case 1:
                        ownTransform.position = Vector3.forward * 50f;
                        break;
                    case 2:
                        ownTransform.position = Vector3.forward * 81f;
                        break;
                }
                // Camera and follow point are put 1.5 units behind the spawn z, so the first frame
                // does not sweep across the level.
                mainCamera.transform.position = new Vector3(2.45f, 5f, ownTransform.position.z - 1.5f);
                cameraFollowPoint.transform.position = new Vector3(2.45f, 5f, ownTransform.position.z - 1.5f);
                break;
            case 1:
                ownTransform.position = Vector3.forward * 113f;
                switch (PlayerPrefs.GetInt("sandCheck", 0))
                {
                    case 0:
                        break;
                    case 1:
                        ownTransform.position = Vector3.forward * 150f;
                        break;
                    case 2:
                        ownTransform.position = Vector3.forward * 180f;
                        break;
                }
                mainCamera.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
                cameraFollowPoint.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
                break;
            case 2:
                ownTransform.position = Vector3.forward * 220f;
                mainCamera.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
                cameraFollowPoint.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
                break;
            case 3:
                ownTransform.position = Vector3.forward * 315f;
                switch (PlayerPrefs.GetInt("cityCheck", 0))
                {
                    case 0:
                        break;
                    case 1:
                        ownTransform.position = Vector3.forward * 359f;
                        break;
                }
                // The final flag wins over the city checkpoint because it is applied after it.
                if (PlayerPrefs.GetInt("final", 0) == 1) 
                {
                    ownTransform.position = Vector3.forward * 415f;
                }
                mainCamera.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
                cameraFollowPoint.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
                break;
        }
        
    }

    void Start()
    {
        sendFPS = PlayerPrefs.GetInt("sendFPS", 0);

        lastPlatformVelocity = Vector3.zero;
        firstTime = true;
        platformReaction = false;
        platformReactionCurrentTime = 0f;
        platformReactionTime = 0f;
        platformReactionVelocity = 0f;
        currentRotY = 0f;
        nextRotY = 0f;

        groundedOnIsland = false;
        drowned = false;
        water = false;
        noncollision = true;
        inputEnabled = true;
        growTime = 0f;
        growDown = false;
        growUp = false;
        lvlController = GameObject.Find("LvlController").GetComponent<LvlController>();
        waitForJump = false;
        jumpButtonDown = false;
        jumpButtonLock = false;
        jumpButtonUp = false;
        jumpAllowed = false;
        currentJumpDelay = 0f;
        // Must run before any hop: acceleration and jumpVel0 come from the Inspector values
        // flightHeight and flightTime. With a flightTime of 0, acceleration becomes infinite.
        accelerationCalculation();
        jumpTimeCurrent = 0f;
        currentPos = Vector3.zero;
        wastedOnIsland_Bool = false;
        nextPosition = ownTransform.position;
        lastPosition = ownTransform.position;
        rb = GetComponent<Rigidbody>();
        currentDirection = 0;

        // Both grid positions start at the spawn, so the first hop is measured from where Awake
        // placed the player.
        currentPos = ownTransform.position;
        playerCurrentMapPosition = currentPos;
        playerNextMapPosition = currentPos;

        jump = false;
        jump2 = false;
        movement = false;
        step = 10f;
        salto = false;
        twicesalto = false;
        jumpTimes = 0;
        meteorCollide = false;
        lastHornCollider = null;
    }

    /// <summary>
    /// Water-level spawn, called with the controller rather than from Awake. A waterCheck of 1 or 2
    /// moves z to entry 4 or 5 of checkPointsFreeHallIDs, and any other value keeps the current
    /// position.
    /// </summary>
    public void waterlvlPositionUpdate(LvlController lvlcontrol)
    {

        int id = PlayerPrefs.GetInt("waterCheck", 0);

        lvlController = lvlcontrol;
        switch (id)
        {
            case 0:
                break;
            case 1:
                ownTransform.position = Vector3.forward * lvlController.checkPointsFreeHallIDs[4];
                break;
            case 2:
                ownTransform.position = Vector3.forward * lvlController.checkPointsFreeHallIDs[5];
                break;
        }
        mainCamera.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);
        cameraFollowPoint.transform.position = new Vector3(1f, 3f, ownTransform.position.z - 1.5f);

        // The integer cast truncates z to pick the line. That line must carry a
        // LavaRiverController, and the player's x is snapped onto one of its platforms.
        waterLvlStart((int)ownTransform.position.z);

        // Grid positions are synced after the snap, or the next hop would be measured from the old
        // spot.
        playerCurrentMapPosition = ownTransform.position;
        playerNextMapPosition = ownTransform.position;
        currentPos = ownTransform.position;
    }


    public void TutorialSetActive()
    {
        // The panel opens only for a first play of level 0, but input is turned back on whatever
        // the level is.
        if (currentLvl == 0 && firstPlay)
        {
            tutorialPanel.SetActive(true);
        }
        if (!inputEnabled)
        { inputEnabled = true; }
    }

    public void TutorialDisable()
    {
        tutorialPanel.SetActive(false);
    }

    /// <summary>
    /// Turns the player back to yaw 0 before the rocket start. After half a second it runs its own
    /// arc, using the same height formula as Update, but steps at fixed-update pace while lerping
    /// yaw from currentRotY to 0.
    /// </summary>
    IEnumerator jumpOnce()
    {
        yield return new WaitForSeconds(0.5f);


        // Any yaw that is not a multiple of 360 needs the turn. At yaw 0 no arc is run.
        if (nextRotY % 360f != 0)
        {

            jump2 = true;
        }

        jumpTimeCurrent = 0f;
        growDown = false;
        while (jump2)
        {

            if (ownTransform.localScale != Vector3.one)
            {
                Vector3 scale = ownTransform.localScale;
                growTime += Time.deltaTime * 3f;

                scale = Vector3.Lerp(scale, Vector3.one, growTime);
                ownTransform.localScale = scale;
            }

            currentPos = ownTransform.position;
            currentPos.y = playerHeight + jumpVel0 * jumpTimeCurrent - acceleration * jumpTimeCurrent * jumpTimeCurrent;
            ownTransform.position = currentPos;


            ownTransform.rotation = Quaternion.Euler(ownTransform.rotation.x, Mathf.Lerp(currentRotY, 0f, jumpTimeCurrent / flightTime), ownTransform.rotation.z);


            jumpTimeCurrent += Time.deltaTime;
            if (jumpTimeCurrent > flightTime)
            {
                // Past flightTime the formula always gives a height below playerHeight, so this
                // snaps to the ground on the first step after the arc ends.
                if (ownTransform.position.y < playerHeight)
                {
                    currentPos = ownTransform.position;
                    currentPos.y = playerHeight;
                    ownTransform.position = currentPos;
                    jump2 = false;
                    jumpTimeCurrent = 0f;

                    growDown = true;
                    growTime = 0f;
                    Invoke("growUpBack", 0.1f);

                }
            }

            yield return new WaitForFixedUpdate();
        }


    }
    /// <summary>
    /// Chooses the engine's target by the rounded z at launch: 207 gives 220, 415 gives 417, and
    /// any other z gives 315.
    /// </summary>
    void rocketEngineStart()
    {

        rocketEngineGo.SetActive(true);

        if (Mathf.RoundToInt(ownTransform.position.z) == 207)
        {
            rocketEngineGo.GetComponent<RocketEngine>().startEngine(220);
        }
        else if (Mathf.RoundToInt(ownTransform.position.z) == 415)
        {
            rocketEngineGo.GetComponent<RocketEngine>().startEngine(417);
        }
        else
        {

            rocketEngineGo.GetComponent<RocketEngine>().startEngine(315);
        }


        growDown = false;

    }

    /// <summary>
    /// Blocks input and drops any buffered release, then schedules the squash and the engine start.
    /// Beyond z 410 both delays grow by 10 seconds.
    /// </summary>
    public void rocketEngineOn()
    {
        inputEnabled = false;
        jumpButtonUp = false;

        int delta = 0;
        if (ownTransform.position.z > 410)
        {
            delta = 10;
        }

        // When the player faces forward it can squash and launch at once. Otherwise jumpOnce first
        // turns it back, so squash and launch each start half a second later.
        if (nextRotY == 0f)
        {
            Invoke("growDownMth", 0.5f + delta);
            Invoke("rocketEngineStart", 1f + delta);
        }
        else
        {
            Invoke("growDownMth", 1f + delta);
            Invoke("rocketEngineStart", 1.5f + delta);
            StartCoroutine(jumpOnce());
        }

    }

    public void waterLvlStart(int line)
    {
        currentLavaRiver = lvlController.lines[line].GetComponent<LavaRiverController>();
        // A river with exactly two platforms starts the player on the second one. Any other count
        // uses the first, so the array must not be empty.
        if (currentLavaRiver.plits.Length == 2)
        {
            currentPlit = currentLavaRiver.plits[1];
        }
        else
        {
            currentPlit = currentLavaRiver.plits[0];
        }
        Vector3 pos = ownTransform.position;
        pos.x = currentPlit.transform.position.x;
        ownTransform.position = pos;
    }

    public void groundOnIslandDelay()
    {
        groundedOnIsland = true;
    }

    /// <summary>
    /// Sets a = 2H/T² and v0 = 2H/T, with height given as playerHeight + v0·t − a·t². With H=1 and
    /// T=0.5 this gives a=8 and v0=4. The arc peaks at t=0.25 at 0.5 above ground, which is H/2,
    /// and lands at t=T.
    /// </summary>
    public void accelerationCalculation()
    {

        acceleration = flightHeight * 2f / (flightTime * flightTime);
        jumpVel0 = flightTime * acceleration;

    }

    /// <summary>
    /// Checks and starts one hop in the given direction. It may change the target, the river state,
    /// the salto flags and which lines are active. A rejected hop restores the saved target and
    /// sets growUp, so the body just unsquashes in place.
    /// </summary>
    public void nextPositionCalculation(Vector3 additionalVect)
    {

        // Saved so that any rejection below can restore the previous target.
        Vector3 buf = playerNextMapPosition;

        // From a platform the target drifts by how far the platform moves during flightTime, and x
        // is rounded to a column. A floor line ignores the drift and uses the player's rounded x
        // instead.
        if (currentPlit != null)
        {
            Vector3 posCalc = new Vector3(ownTransform.position.x, 0f, playerNextMapPosition.z) + currentPlit.velocity * flightTime + additionalVect;
            posCalc.x = Mathf.RoundToInt(posCalc.x);

            if (lvlController.lines[Mathf.RoundToInt(posCalc.z)].tag != "floor")
            {
                playerNextMapPosition = posCalc;
            }
            else
            {
                playerNextMapPosition.x = Mathf.RoundToInt(ownTransform.position.x);
                playerNextMapPosition = playerNextMapPosition + additionalVect;
            }
        }
        else
        {
            playerNextMapPosition = playerNextMapPosition + additionalVect;
        }

        int lineId = Mathf.RoundToInt(playerNextMapPosition.z);

        // Maps direction to yaw: forward (0,0,1) gives 0, back (0,0,−1) gives −90−90 = −180, right
        // gives 90 and left gives −90.
        nextRotY = additionalVect.x * 90f + (additionalVect.z * 90f - additionalVect.z * additionalVect.z * 90f);

        jumpTimes++;

        // Takes the short way round. With a current yaw of 90 and a next yaw of −180 the gap is
        // 270, so current becomes −270 and the lerp turns only 90 degrees.
        if (Mathf.Abs(nextRotY - currentRotY) > 180f)
        {
            currentRotY = currentRotY - 360f * Mathf.Sign(currentRotY);
        }

        // Turning from forward to back gives a flip instead of a turn and resets the hop counter.
        // The !salto check stops a second flip in a row, and any other hop clears both flags.
        if (nextRotY == -180f && currentRotY == 0f && !salto)
        {
            twicesalto = true;
            salto = true;
            jumpTimes = 0;
        }
        else
        {
            twicesalto = false;
            salto = false;
        }

        // On the fifth hop, a repeat of the same non-back yaw gives a salto. Otherwise the counter
        // steps back to 4, so the very next hop is tested again.
        if (jumpTimes == 5)
        {
            if (nextRotY == currentRotY && nextRotY != -180)
            {
                jumpTimes = 0;
                salto = true;
                twicesalto = true;
            }
            else
            {
                jumpTimes--;
            }
        }

        if (lineId > 0)
        {
            // These tags are checked against the walkable map. Any other tag is treated as a river
            // cell that needs a platform.
            if (lvlController.lines[lineId].tag == "road" || lvlController.lines[lineId].tag == "floor" || lvlController.lines[lineId].tag == "water3")
            {
                // Keeps the column i_visionShifts + x within 0 to i_Map−1, so the map index cannot
                // reach into another row.
                if (playerNextMapPosition.x > -1 - lvlController.i_visionShifts && playerNextMapPosition.x < lvlController.i_Map - lvlController.i_visionShifts)
                {
                    // Row-major index. With i_Map=10, i_visionShifts=3, j_visionShifts=0, x=1 and
                    // z=4 it is 3+1+40=44, and 44/10 gives row 4.
                    float id = lvlController.i_visionShifts + (playerNextMapPosition.x) + (playerNextMapPosition.z) * lvlController.i_Map - lvlController.j_visionShifts * lvlController.i_Map;
                    int id2 = Mathf.RoundToInt(id);
                    if (lvlController.map[id2])
                    {
                        // Landing on ground ends any ride: the platform is released and the
                        // river's delta is set to 100.
                        if (currentPlit != null)
                        {
                            currentPlit.playerGrounded = false;
                            currentLavaRiver.delta = 100f;
                            currentLavaRiver = null;
                            groundedOnIsland = false;
                        }
                        // Keeps a window of lines around the player. Going forward onto row 30
                        // turns on 49 and turns off 15. Stepping back to 29 turns off 49 and turns
                        // on 15 again, undoing it exactly.
                        if (additionalVect == Vector3.forward)
                        {
                            int lin = id2 / lvlController.i_Map;
                            lvlController.lines[Mathf.Min(lin + 19, lastLineId)].SetActive(true);
                            if (lin - 15 > -1)
                            {
                                lvlController.lines[lin - 15].SetActive(false);
                            }
                        }
                        else if (additionalVect == Vector3.back)
                        {
                            int lin = id2 / lvlController.i_Map;
                            // Near the last line, lines behind the window end are not switched off
                            // going back.
                            if (lastLineId - playerNextMapPosition.z > 20)
                            {
                                lvlController.lines[Mathf.Min(lin + 20, lastLineId)].SetActive(false);
                            }
                            if (lin - 14 > -1)
                            {
                                lvlController.lines[lin - 14].SetActive(true);
                            }
                        }
                        jump = true;

                        movement = true;

                        movementCurrentTime = 0f;
                        jumpTimeCurrent = 0f;
                        nextPosition = playerNextMapPosition;
                        lastPosition = ownTransform.position;
                        nextPosition.y = playerHeight;
                        jumpSound.Play();
                        anim.Play("jump001");
                        if (lvlController.lines[id2 / lvlController.i_Map].tag == "water3")
                        {
                            currentLavaRiver = lvlController.lines[id2 / lvlController.i_Map].GetComponent<LavaRiverController>();
                            currentLavaRiver.delta = 100f;
                            // A water3 line is walkable on the map but still needs a platform
                            // under the target. If there is one, the hop aims at where that
                            // platform will be after flightTime, at height 0.
                            LavaRiverPlita possiblePlit = currentLavaRiver.nearestPlitCheck(ownTransform.position, additionalVect);
                            if (possiblePlit != null)
                            {
                                currentPlit = possiblePlit;
                                nextPosition = currentPlit.nextPositionCalculation(flightTime);

                                nextPosition.y = 0f;
                                currentPlit.playerGrounded = true;
                                currentPlit.player = this;
                            }
                            else
                            {
                                // The particle choice is made here so it can be spawned at
                                // landing. It comes from the tag of the target line.
                                if (lvlController.lines[id2 / lvlController.i_Map].tag == "water")
                                {
                                    currentPs = lavaDrownedPs;
                                }
                                else
                                {
                                    currentPs = waterDrownedPs;
                                }
                                // No platform: the hop still happens, but Update turns it into a
                                // drowning when the arc ends.
                                water = true;
                                if (currentPlit != null)
                                {
                                    nextPosition = currentPlit.transform.position + currentPlit.velocity * flightTime + additionalVect;
                                }
                            }
                        }
                        else
                        {
                            currentPlit = null;
                            water = false;
                        }
                    }
                    else
                    {
                        growUp = true;

                        playerNextMapPosition = buf;

                        // A blocked cell that matches the magic box's map id starts the box
                        // animation instead of a hop.
                        if (id2 == lvlController.magicBoxMapId)
                        {
                            print("BoxFOUND");
                            lvlController.magicBox.GetComponent<MagicBox>().StartAnimation();
                        }

                    }
                }
                else
                {
                    growUp = true;

                    playerNextMapPosition = buf;

                }
            }
            else
            {
                // Any line with a tag outside the three above is a river: the hop always happens,
                // and only the platform check decides between riding and drowning.
                if (currentPlit != null)
                {
                    currentPlit.playerGrounded = false;
                    currentLavaRiver.delta = 100f;
                    currentLavaRiver = null;
                    groundedOnIsland = false;
                }
                if (additionalVect == Vector3.forward)
                {
                    lvlController.lines[Mathf.Min(lineId + 19, lastLineId)].SetActive(true);
                    if (lineId - 15 > -1)
                    {
                        lvlController.lines[lineId - 15].SetActive(false);
                    }
                }
                else if (additionalVect == Vector3.back)
                {
                    if (lastLineId - playerNextMapPosition.z > 20)
                    {
                        lvlController.lines[Mathf.Min(lineId + 20, lastLineId)].SetActive(false);
                    }
                    if (lineId - 14 > -1)
                    {
                        lvlController.lines[lineId - 14].SetActive(true);
                    }

                }
                jump = true;

                movement = true;

                movementCurrentTime = 0f;
                jumpTimeCurrent = 0f;
                nextPosition = playerNextMapPosition;
                lastPosition = ownTransform.position;
                nextPosition.y = playerHeight;
                jumpSound.Play();
                anim.Play("jump001");
                currentLavaRiver = lvlController.lines[lineId].GetComponent<LavaRiverController>();
                currentLavaRiver.delta = 100f;
                LavaRiverPlita possiblePlit = currentLavaRiver.nearestPlitCheck(ownTransform.position, additionalVect);
                if (possiblePlit != null)
                {
                    currentPlit = possiblePlit;
                    nextPosition = currentPlit.nextPositionCalculation(flightTime);

                    nextPosition.y = 0f;
                    currentPlit.playerGrounded = true;
                    currentPlit.player = this;
                }
                else
                {

                    // A line tagged water picks lavaDrownedPs for the drowning effect, and any
                    // other river tag picks waterDrownedPs.
                    if (lvlController.lines[lineId].tag == "water")
                    {
                        currentPs = lavaDrownedPs;
                    }
                    else
                    {
                        currentPs = waterDrownedPs;
                    }

                    water = true;
                    if (currentPlit != null)
                    {
                        nextPosition = currentPlit.transform.position + currentPlit.velocity * flightTime + additionalVect;
                    }
                }


            }
        }
        else
        {

            growUp = true;

            playerNextMapPosition = buf;

        }

    }

    /// <summary>
    /// After jumpDelay it allows hopping again. If a release is already waiting, it starts the jump
    /// at once, restoring scale and playing sound and animation.
    /// </summary>
    public IEnumerator jumpDelayCoroutine()
    {
        yield return new WaitForSeconds(jumpDelay);
        jumpAllowed = true;
        if (jumpButtonUp)
        {
            jump = true;
            jumpButtonUp = false;
            jumpAllowed = false;
            jumpButtonLock = false;
            scaleBack();
            jumpSound.Play();
            anim.Play("jump001");
        }
    }

    /// <summary>
    /// Acts on a release made mid-hop once the current arc has had time to finish. It waits for the
    /// flight time left, then checks that the release is still wanted and the player is not heading
    /// into water.
    /// </summary>
    public IEnumerator jumpDelayCoroutineCountDown(Vector3 additionalVect)
    {
        yield return new WaitForSeconds(flightTime - jumpTimeCurrent);
        if (jumpButtonUp && !water)
        {
            // If Update has not landed the hop yet, this snaps height and yaw and starts the
            // squash and unsquash itself, so the next hop starts clean.
            if (jump)
            {
                currentPos = ownTransform.position;
                currentPos.y = playerHeight;
                ownTransform.position = currentPos;
                if (!salto)
                {
                    currentRotY = nextRotY;
                }

                ownTransform.rotation = Quaternion.Euler(0, nextRotY, 0);
                rotationPointPlayer.localRotation = Quaternion.Euler(0, rotationPointPlayer.localRotation.y, rotationPointPlayer.localRotation.z);

                growDown = true;
                growTime = 0f;
                Invoke("growUpBack", 0.1f);
            }

            nextPositionCalculation(additionalVect);
            jumpButtonUp = false;
            platformReaction = false;
        }
    }

    /// <summary>
    /// Restores the scale captured from Vector3.one at construction.
    /// </summary>
    public void scaleBack()
    {

        ownTransform.localScale = normalScale;

    }

    public void growDownMth()
    {
        growUp = false;
        growTime = 0f;
        growDown = true;
    }

    /// <summary>
    /// When idle, a press starts the squash. During a hop it only records the press, so Update's
    /// growUp step can start the squash once the body has regrown.
    /// </summary>
    public void mouseDown()
    {
        if (noncollision && inputEnabled)
        {
            if (!movement)
            {
                growUp = false;
                growTime = 0f;
                growDown = true;
                jumpButtonDown = true;
            }
            else
            {
                jumpButtonDown = true;
            }
        }
    }

    /// <summary>
    /// A release while grounded hops at once. A release mid-hop is buffered once, since the
    /// jumpButtonUp check ignores more releases until the first one is used.
    /// </summary>
    public void mouseUp(Vector3 additionalVect)
    {
        jumpButtonDown = false;
        if (!jumpButtonUp && noncollision && inputEnabled)
        {
            if (!jump)
            {
                growDown = false;
                growTime = 0f;
                nextPositionCalculation(additionalVect);
            }
            else
            {
                jumpButtonUp = true;
                jumpDelayCountDown = StartCoroutine(jumpDelayCoroutineCountDown(additionalVect));
                additionVect = additionalVect;
            }
        }
    }

    /// <summary>
    /// Acts only while the player is actually riding a platform. It keeps the platform's velocity
    /// so Update can carry the body off the edge after collisions stop.
    /// </summary>
    public void wastedOnIsland()
    {
        if (currentPlit != null)
        {
            if (groundedOnIsland)
            {
                currentPlit.playerGrounded = false;
                lastPlatformVelocity = currentPlit.velocity;
                currentPlit = null;
                wastedOnIsland_Bool = true;
                noncollision = false;
            }

        }
    }

    /// <summary>
    /// Shows the panel after half a second, shakes, and swaps the fire effect for the ruined one.
    /// Only the first two meshes are hidden.
    /// </summary>
    public void wastedHitMeteor() {

        lvlController.wasted = true;
        Invoke("WastedPanelSetActive", 0.5f);
        CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
        inputEnabled = false;
        firePs.Stop();
        ruinedPs.Play();
        for (int i = 0; i < 2; i++)
        {
            meshObjectsToSetOff[i].SetActive(false);
        }
        
    }
    public void wastedmth()
    {
        // The panel check makes repeated calls, such as the per-frame bounds test, do nothing
        // after the first.
        if (!lvlController.wastedPanel.activeInHierarchy)
        {
            lvlController.wasted = true;
            lvlController.WastedDelay();
            CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
            inputEnabled = false;
        }
    }

    public void WastedPanelSetActive() {
        lvlController.wastedPanel.SetActive(true);
    }

    public void wastedDelay()
    {
        wastedHitMeteor();
    }

    /// <summary>
    /// Each tag is tested on its own, so a collider is handled by every matching block.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "enemie")
        {

            noncollision = false;
            CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
            lvlController.wasted = true;
            for (int i = 0; i < meshObjectsToSetOff.Length; i++)
            {
                meshObjectsToSetOff[i].SetActive(false);
            }
            Invoke("WastedPanelSetActive", 0.8f);
            explodePs.Play();
            explodeSound.Play();
        }

        if (collider.tag == "ring")
        {
            collider.GetComponent<AudioSource>().Play();
        }

        if (collider.tag == "horn" && lastHornCollider != collider)
        {
            // Plays one of the first three child audio sources at random (the integer Range
            // excludes 3), so a horn needs at least three.
            collider.GetComponentsInChildren<AudioSource>()[UnityEngine.Random.Range(0,3)].Play();
            lastHornCollider = collider;
        }

        // Plays fire at once and calls wastedHitMeteor three seconds later through wastedDelay.
        if (collider.tag == "meteor" && !meteorCollide)
        {
            meteorCollide = true;
            firePs.Play();
            collider.GetComponent<meteorScript>().explode();
            print("Meteor");
            Invoke("wastedDelay", 3f);
            
        }

        if (collider.tag == "shark")
        {
            sharkAtack shark = collider.GetComponent<sharkAtack>();
            shark.sharkPrefInstantiate();
        }
    }

    public void growUpBack()
    {
        growDown = false;
        growUp = true;
        growTime = 0f;
    }

    /// <summary>
    /// While alive, each frame runs: the lane bound test, unsquash, horizontal move, vertical arc
    /// with rotation and landing, then idle squash. After death it only plays the sink or the
    /// drift.
    /// </summary>
    void Update()
    {
        if (noncollision)
        {
            // Leaving |x| ≤ 5, such as by riding a platform out, ends the game. wastedOnIsland
            // acts only when riding a platform, and wastedmth acts only once.
            if (Mathf.Abs(ownTransform.position.x) > 5f)
            {
                wastedOnIsland();
                wastedmth();

            }

            if (growUp)
            {
                Vector3 scale = ownTransform.localScale;
                growTime += Time.deltaTime * 5f;
                scale = Vector3.Lerp(scale, Vector3.one, growTime);
                ownTransform.localScale = scale;

                // If the button is still held after regrowing, the squash for the next hop starts
                // at once.
                if (growTime > 1f)
                {
                    growUp = false;
                    growTime = 0f;
                    if (jumpButtonDown)
                    {
                        growDownMth();
                    }
                }
            }

            if (movement)
            {
                movementCurrentTime += Time.deltaTime;
                // Switches to level 1 once while a hop's lerp passes z between 112.5 and 115.
                // Setting currentLvl to 1 keeps it from firing again. It saves coins, clears the
                // counter, sends events and shows the story panel.
                if (ownTransform.position.z >= 112.5f && currentLvl != 1)
                {
                    if (ownTransform.position.z < 115)
                    {
                        inputEnabled = false;
                        jumpButtonUp = false;
                        PlayerPrefs.SetInt("currentLvlCollectedCoins0", lvlController.currentLvlCollectedCoins);
                        currentLvl = 1;
                        AppsFlyer.trackRichEvent("FinishLevel1", new Dictionary<string, string>());
                        lvlController.currentLvl = currentLvl;
                        PlayerPrefs.SetInt("currentLvl", 1);
                        lvlController.currentLvlCollectedCoins = 0;
                        mainCamera.GetComponent<CameraFollow>().StartCoroutine(mainCamera.GetComponent<CameraFollow>().sizeDown());
                        lvlController.stotyTellingPanels[1].SetActive(true);
                        Analytics.CustomEvent("endOfLvl", new Dictionary<string, object>
                    {
                            { "lvl", 0},
                            { "coins", lvlController.coins}
                    });
                    }
                }
                // Sends one frame-rate sample, taken from this frame's deltaTime, the first time a
                // hop aims at or past z 135.
                if (nextPosition.z >= 135 && sendFPS == 0) {
                    print("sendFPS");
                    sendFPS = 1;
                    PlayerPrefs.SetInt("sendFPS", 1);
                    Analytics.CustomEvent("fps", new Dictionary<string, object>
                    {
                        { "lvl", 1},
                        { "fps", 1/Time.deltaTime}
                    });
                }
                // Clamped so the final lerp factor is exactly 1 and the player ends on
                // nextPosition.
                if (movementCurrentTime > movementTime)
                {
                    movement = false;
                    movementCurrentTime = movementTime;
                }
                ownTransform.position = Vector3.Lerp(lastPosition, nextPosition, movementCurrentTime / movementTime);
            }
            else
            {
                // Between hops the current grid position catches up with the last accepted target.
                if (playerCurrentMapPosition != playerNextMapPosition)
                {
                    playerCurrentMapPosition = playerNextMapPosition;
                }
            }

            if (jump)
            {

                // Any leftover squash is eased out during flight.
                if (ownTransform.localScale != Vector3.one)
                {
                    Vector3 scale = ownTransform.localScale;
                    growTime += Time.deltaTime * 3f;

                    scale = Vector3.Lerp(scale, Vector3.one, growTime);
                    ownTransform.localScale = scale;
                }

                currentPos = ownTransform.position;
                currentPos.y = playerHeight + jumpVel0 * jumpTimeCurrent - acceleration * jumpTimeCurrent * jumpTimeCurrent;
                ownTransform.position = currentPos;

                if (salto)
                {

                    // A flip spins the pivot a full turn forward for yaw 0 or ±90, and a full turn
                    // the other way for a back flip. Other yaws do not spin.
                    switch (Mathf.RoundToInt(nextRotY))
                    {
                        case 0:
                            rotationPointPlayer.localRotation = Quaternion.Euler(Mathf.Lerp(0f, 360f, jumpTimeCurrent / flightTime), 0f, 0f);
                            break;
                        case 90:
                            rotationPointPlayer.localRotation = Quaternion.Euler(Mathf.Lerp(0f, 360f, jumpTimeCurrent / flightTime), 0f, 0f);
                            break;
                        case -90:
                            rotationPointPlayer.localRotation = Quaternion.Euler(Mathf.Lerp(0f, 360f, jumpTimeCurrent / flightTime), 0f, 0f);
                            break;
                        case -180:
                            rotationPointPlayer.localRotation = Quaternion.Euler(Mathf.Lerp(0f, -360f, jumpTimeCurrent / flightTime), 0f, 0f);
                            break;
                    }

                }
                else
                {
                    ownTransform.rotation = Quaternion.Euler(ownTransform.rotation.x, Mathf.Lerp(currentRotY, nextRotY, jumpTimeCurrent / flightTime), ownTransform.rotation.z);
                }

                jumpTimeCurrent += Time.deltaTime;
                // The first frame past flightTime is always below ground by the arc formula, so
                // this is the landing frame.
                if (jumpTimeCurrent > flightTime)
                {
                    if (ownTransform.position.y < playerHeight)
                    {

                        if (!water)
                        {

                            if (currentPlit != null)
                            {
                                groundedOnIsland = true;
                                // With movementTime 0.6 and flightTime 0.5 the dip lasts 0.1
                                // seconds, with velocity 1.96 and acceleration −19.6, so it slows
                                // to zero by the end.
                                platformReactionTime = (movementTime - flightTime + 0.1f) / 2f;
                                platformReactionCurrentTime = 0f;
                                platformReactionVelocity = 0.196f / platformReactionTime;
                                platformReactionAcceleration = -platformReactionVelocity / platformReactionTime;
                                rotationPointPlayer.localRotation = Quaternion.Euler(0, rotationPointPlayer.localRotation.y, rotationPointPlayer.localRotation.z);
                                currentPos = ownTransform.position;
                                currentPos.y = playerHeight;
                                ownTransform.position = currentPos;
                                jump = false;
                                jumpTimeCurrent = 0f;
                                if (!salto)
                                {
                                    ownTransform.rotation = Quaternion.Euler(0, nextRotY, 0);
                                    currentRotY = nextRotY;
                                }

                                growDown = true;
                                growTime = 0f;
                                Invoke("growUpBack", 0.1f);

                                if (currentPlit.tag == "sound")
                                {
                                    splashSound.Play();
                                }

                                currentPlit.platformReaction = true;
                                currentPlit.platformReactionTime = (movementTime - flightTime + 0.1f) / 2f;
                                currentPlit.platformReactionCurrentTime = 0f;
                                currentPlit.platformReactionVelocity = 0.196f / platformReactionTime;
                                currentPlit.platformReactionAcceleration = -platformReactionVelocity / platformReactionTime;
                                // A release buffered during the hop is used now from the platform.
                                // The countdown is stopped so it cannot fire a second hop.
                                if (!jumpButtonUp)
                                {
                                    platformReaction = true;
                                }
                                else
                                {
                                    StopCoroutine(jumpDelayCountDown);
                                    jumpButtonUp = false;
                                    nextPositionCalculation(additionVect);
                                }
                            }
                            else
                            {
                                currentPos = ownTransform.position;
                                currentPos.y = playerHeight;
                                ownTransform.position = currentPos;
                                jump = false;
                                jumpTimeCurrent = 0f;
                                if (!salto)
                                {
                                    currentRotY = nextRotY;
                                }

                                growDown = true;
                                growTime = 0f;
                                Invoke("growUpBack", 0.1f);
                            }
                        }
                        else
                        {
                            // Drowning turns off control and spawns the chosen effect at water
                            // height 0. The arc then goes on in the dead branch.
                            noncollision = false;
                            drowned = true;
                            if (currentLvl != 0)
                            {
                                splashSound2.Play();
                            }
                            else
                            {
                                explodeSound.Play();
                            }
                            Instantiate(currentPs, new Vector3(ownTransform.position.x, 0f, ownTransform.position.z), Quaternion.identity);
                            CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
                        }

                    }

                }


            }
            else
            {
                if (growDown)
                {
                    Vector3 scale = ownTransform.localScale;
                    growTime += Time.deltaTime * 3.5f;

                    // Idle squash toward a wider, shorter shape. Lerping from the current scale
                    // with a growing factor makes it settle within a few frames.
                    scale = Vector3.Lerp(scale, new Vector3(1.05f, 0.8f, 1f), growTime);
                    ownTransform.localScale = scale;
                }


            }
        }
        else
        {
            if (drowned)
            {
                currentPos = ownTransform.position;
                // The same arc formula with time still running puts the body below ground, so it
                // sinks. The panel is shown after a short delay, and the sinking stops after one
                // second.
                currentPos.y = playerHeight + jumpVel0 * jumpTimeCurrent - acceleration * jumpTimeCurrent * jumpTimeCurrent;
                ownTransform.position = currentPos;
                jumpTimeCurrent += Time.deltaTime;

                if (!lvlController.wastedPanel.activeInHierarchy)
                {
                    lvlController.wasted = true;
                    Invoke("WastedPanelSetActive", 0.55f);
                }
                
                if (jumpTimeCurrent > 1f)
                {
                    drowned = false;
                }
                
            }
            if (wastedOnIsland_Bool)
            {
                // After being pushed off a platform, the body keeps the platform's last velocity.
                ownTransform.position += lastPlatformVelocity * Time.deltaTime;
            }
        }
    }

    public void jumpDelayMth()
    {
        jump = true;
    }

    /// <summary>
    /// Pushes the rigidbody up by jumpForce. The hop movement above is done by setting the
    /// transform directly.
    /// </summary>
    void Move()
    {
        rb.AddForce(0f, jumpForce, 0f);
    }
}
