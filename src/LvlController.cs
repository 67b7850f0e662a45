/*
 * Generates every row of a four-part level when the scene loads, and runs ambient effects during
 * play. Awake allocates a row array indexed by world z and two 9-by-500 cell grids, then runs the
 * lava, water, sand and city generators in that order. Each generator lays floor, river or road
 * prefabs over its rows and places obstacles, walls or platforms while keeping one open column per
 * stretch of ground. It also marks spots on that column for coins and seeds coins per checkpoint
 * section according to saved PlayerPrefs. The generators share the grids, the row array,
 * freeHallID and the coin counters, resetting or overwriting them in turn, so their order and the
 * Inspector row ranges must stay consistent. Start then totals saved coins, shows the current
 * level's story panel, starts meteors on level 0 and hides rows far from the player, while Update
 * scrolls the lava and water textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// Awake looks up SandLvl, LavaLvl, WaterLvl, CityLvl, Player, Zalupa_anim and coinText by name and
/// dereferences them, so each of those scene objects must exist when the scene loads.
/// </summary>
public class LvlController : MonoBehaviour
{
    public SleekRender.SleekRenderSettings sleekSettings;
    /// <summary>
    /// Coins picked up on the current level. Start reloads it from the PlayerPrefs key
    /// currentLvlCollectedCoins followed by the level number, e.g. currentLvlCollectedCoins2 on
    /// level 2.
    /// </summary>
    public int currentLvlCollectedCoins;
    /// <summary>
    /// Row bounds of each level are set in the Inspector and index straight into lines. The city
    /// tail writes up to 29 rows past cityLvlEndId, and that must stay below j_Map (500).
    /// </summary>
    public int lavaLvlStartId;
    public int lavaLvlEndId;
    public int waterLvlStartId;
    public int waterLvlEndId;
    public int sandLvlStartId;
    public int sandLvlEndLvlId;
    public int cityLvlStartId;
    public int cityLvlEndId;
    public GameObject[] stotyTellingPanels;
    /// <summary>
    /// Prefab spanning two city rows, placed once midway through the city level; the 2x2 cells
    /// under it are blocked in map.
    /// </summary>
    public GameObject broken_cabel_Line;
    public GameObject waterEndLine;        
    public int currentLvl;
    public Light mainLight;
    /// <summary>
    /// Start takes element 2 as mainLight, so the array needs at least three entries.
    /// </summary>
    public Light[] lights_Array;
    public GameObject[] lvls;
    /// <summary>
    /// Prefab for the platforms the water generator adds along the open column of each stretch.
    /// </summary>
    public LavaRiverPlita waterPlatform;
    public bool waterLvlOn;
    /// <summary>
    /// Seconds between water animation frames. It is also the wait before the first frame is shown.
    /// </summary>
    public float textureChangeDelay;
    public Material waterMaterial;
    public Texture[] waterTextures;
    public string waterName;
    public GameObject sandLvl;
    public GameObject lavaLvl;
    public GameObject WaterLvl;
    public GameObject CityLvl;
    public Material lavaTextureMaterial;
    public Material waterTextureMaterial;
    /// <summary>
    /// Scroll offset shared by the lava and water materials; Update grows it by one texture unit
    /// per second.
    /// </summary>
    Vector2 textureLavaOffset;
    /// <summary>
    /// The sand generator feeds typeDetermination in steps of step_generetion rows.
    /// currentline_generetion counts rows inside a step, and currentStepIteration_generation picks
    /// the column of the generation tables.
    /// </summary>
    public int step_generetion;
    public int currentline_generetion;
    public int currentStepIteration_generation;
    public int coins;
    public GameObject coinPref;
    public GameObject qiwiCoin;
    public GameObject[] so_floor;
    public GameObject[] so_roads;
    public GameObject[] so_enemies;
    public GameObject[] so_environment;
    public GameObject[] so_platformsPrefs;
    /// <summary>
    /// One slot per row, indexed by world z. Generators fill it, Start deactivates far rows and
    /// meteorRain reads tags from it. A double road or the cable line stores the same object in two
    /// consecutive slots.
    /// </summary>
    public GameObject[] lines;
    public int HalflenghtMax;
    public int cuurentLineToCreate;
    public int groundTogether;
    public GameObject[] sqrs;
    public float currentPoint_map;
    /// <summary>
    /// Grid size is i_Map columns by j_Map rows. Cell (column, row) lives at index column + row *
    /// i_Map, e.g. column 4 of row 30 is index 274.
    /// </summary>
    public int i_Map;
    public int j_Map;
    /// <summary>
    /// Columns map to world x as column - i_visionShifts, so with a shift of 4, columns 0..8 span x
    /// -4..4 and column 4 is the centre.
    /// </summary>
    public int j_visionShifts;
    public int i_visionShifts;
    /// <summary>
    /// A cell is true while free. Obstacles, walls and edge rows set it false, and later passes
    /// read it to avoid stacking walls, to place coin spots and to aim meteors.
    /// </summary>
    public bool[] map;
    /// <summary>
    /// A cell is true when chosen as a coin spot: first on the open column, then spread sideways
    /// through free cells of the same row.
    /// </summary>
    public bool[] map2;
    /// <summary>
    /// World x of the column kept clear of walls on the current stretch of ground; generators keep
    /// it within -4..4.
    /// </summary>
    public int freeHallID;
    public Vector3 PlayerStartPoint;
    public PlayerController Player;
    GameObject CameraPoint;
    GameObject MainCamera;
    /// <summary>
    /// Per-step quotas of floor rows, road rows and empty blocks. In each column, clearLines plus
    /// roadLines sums to 15, matching step_generetion; e.g. step 0 gives 10 floor and 5 road rows.
    /// </summary>
    public int[] clearLines_generation;
    public int[] roadLines_generation;
    public int[] emptyblocks_generation;
    public coinTextColler coinText;
    public GameObject wastedPanel;
    public Text wastedPanelText;
    public GameObject testSceneEnd;
    public GameObject[] startLines;
    public GameObject[] cubesPrefab;
    /// <summary>
    /// lavaLvlCoinSpots counts marked spots, lavaLvlCoinSpotsArray lists their map indexes (water:
    /// row indexes) in row order, and lavaLvlCoinsCount is the number of coins still to place in a
    /// section. Every generator reuses all three.
    /// </summary>
    public int lavaLvlCoinSpots;
    public int[] lavaLvlCoinSpotsArray;
    public int lavaLvlCoinsCount;
    public GameObject meteor;
    public int possibleLinesId;
    /// <summary>
    /// Floor rows of the lava level in ascending order, filled by LavaLvlInstantiate with
    /// possibleLinesId as the next free slot. meteorRain snaps its targets to these rows.
    /// </summary>
    public int[] possibleLines;
    public float meteorDeltaTime;
    public int currentLineToCreate;
    public int startDirection;
    public GameObject finalPanel;
    public Text coinFinalText;
    public Text coinFinalText2;
    public CriptoScript cript;
    public GameObject magicBoxPrefab;
    /// <summary>
    /// Map index of a cell under the magic box; 0 means no box has been placed yet.
    /// </summary>
    public int magicBoxMapId;
    public GameObject magicBox;
    public bool ambientSoundPlay;
    public CatZalupaScript catZalupa;
    public GameObject checkPointLine;
    /// <summary>
    /// Rows just after each checkpoint line. Entries 0..3 are fixed in Awake, entries 4..5 are
    /// written by WaterLvlInstantiate, and the rest stay 0.
    /// </summary>
    public int[] checkPointsFreeHallIDs;

    /// <summary>
    /// Shows the final panel, prints the coin total twice with different fixed suffixes, and hands
    /// the total to cript as a string.
    /// </summary>
    public void finalPanelSetOn() {
        finalPanel.SetActive(true);
        coinFinalText.text = coins.ToString() + "Р₽"; 
        coinFinalText2.text = coins.ToString() + "+500";
        cript.coins = coins.ToString();
    }

    public void Awake()
    {        
        checkPointsFreeHallIDs = new int[8];
        checkPointsFreeHallIDs[0] = 50;
        checkPointsFreeHallIDs[1] = 81;
        checkPointsFreeHallIDs[2] = 150;
        checkPointsFreeHallIDs[3] = 180;
        ambientSoundPlay = false;                
        magicBox = null;
        currentLvlCollectedCoins = 0;        
        possibleLinesId = 0;        
        // Capacity for the lava level's floor rows, which number fewer than 100 since the level
        // spans rows 0..109.
        possibleLines = new int[100];
        // While this stays true, the frame coroutine keeps looping.
        waterLvlOn = true;
        // 81 animation frames; waterTextureChanger wraps its index at this length.
        waterTextures = new Texture[81];  
        // The coroutine starts before the frames load. This works because it first waits
        // textureChangeDelay, and this loop finishes inside Awake before that wait ends.
        StartCoroutine(waterTextureChanger());      
        for (int i = 0; i < waterTextures.Length; i++) {            
            string number;
            // Every third frame is loaded, with the number zero-padded to four digits. For
            // example, i 5 gives k 15 and tile_0015, and i 80 gives tile_0240. A missing resource
            // leaves that slot null.
            int k = i*3;            
            if (k < 10) {
                number = "000";
            }
            else if (k < 100) {
                number = "00";
            }
            else number = "0";
            waterTextures[i] = Resources.Load<Texture>("tile_" + number + k.ToString());
        }        
        
        currentLineToCreate = 0;
        lavaLvlCoinsCount = 15;
        lavaLvlCoinSpots = 0;
        freeHallID = 0;
        textureLavaOffset = Vector2.zero;
        // The generators parent their rows under these scene objects, so each must be found by
        // name.
        sandLvl = GameObject.Find("SandLvl");
        lavaLvl = GameObject.Find("LavaLvl");
        WaterLvl = GameObject.Find("WaterLvl");
        CityLvl = GameObject.Find("CityLvl");

        // Columns are indexed by currentStepIteration_generation. With 17 columns of 15 rows, the
        // tables cover up to 255 drawn rows. typeDetermination decrements them in place.
        clearLines_generation = new int[] { 10,		10,		10,		10,		9,		9,		9,		8,		7,		6,		5,		5,		5,		4,		3,		3,		2};
        roadLines_generation = new int[] {   5,	    5,		5,		5,		6,		6,		6,		7,		8,		9,		10,		10,		10,		11,		12,		12,		13};
        emptyblocks_generation = new int[] { 7,		7,		7,		7,		7,		7,		7,		7,		7,		6,		6,		5,		5,		5,		5,		5,		5 };
        groundTogether = 0;
        step_generetion = 15;
        currentline_generetion = 0;
        currentStepIteration_generation = 0;
        j_visionShifts = 0;
        // A column offset of 4 centres the 9 columns on x 0.
        i_visionShifts = 4;
        HalflenghtMax = 10;

        j_Map = 500;
        i_Map = 9;
        // The row array and both grids are allocated here, before any generator runs, because
        // every generator indexes them.
        lines = new GameObject[j_Map];
        startLines = new GameObject[40];

           cuurentLineToCreate = j_Map;

        CameraPoint = GameObject.Find("CameraPoint");
        MainCamera = GameObject.Find("Main Camera");
        Player = GameObject.Find("Player").GetComponent<PlayerController>();
        // Integer division puts the start at grid column 4, row 4. currentPoint_map then becomes 4
        // + 4 * 9 = 40.
        PlayerStartPoint = new Vector3(i_Map / 2, Player.playerHeight, i_Map / 2);
        coins = 0;
        currentPoint_map = PlayerStartPoint.x + PlayerStartPoint.z * i_Map;
        map = new bool[i_Map * j_Map];
        map2 = new bool[i_Map * j_Map];
        // Every cell starts free and unmarked.
        for(int j = 0; j < j_Map; j++) {
            
            for(int i = 0; i < i_Map; i++) {                
                map[i + j * i_Map] = true;
                map2[i + j * i_Map] = false;
            }
        }       
                   
        catZalupa = GameObject.Find("Zalupa_anim").GetComponent<CatZalupaScript>();
        // The object held by catZalupa stays hidden until the magicBoxCollected pref is 1.
        if (PlayerPrefs.GetInt("magicBoxCollected", 0) == 0) {
            catZalupa.gameObject.SetActive(false);
        }
        // currentLvl is read before the generators run, because they gate coin seeding on it.
        currentLvl = PlayerPrefs.GetInt("currentLvl", 0);       
        // Order matters. The generators share freeHallID, the coin counters and both grids, and
        // later ones overwrite lavaLvlCoinSpotsArray. Lava also fills possibleLines, and water
        // writes checkpoint entries 4 and 5.
        LavaLvlInstantiate();
        WaterLvlInstantiate();
        SandLvlInstantiate();
        CityLvlInstantiate();
        coinText = GameObject.Find("coinText").GetComponent<coinTextColler>();
    }

    [HideInInspector]
    public bool wasted;

    void Start()
    {
        wasted = false;
        meteorDeltaTime = 0.5f;
        // The total is the sum of the saved per-level counts for levels 0 through currentLvl, plus
        // 10 once the magic box was collected. For example, level 2 with 5, 7 and 3 saved gives
        // 15, or 25 with the box.
        for (int i = 0; i < currentLvl+1; i++) {
            coins += PlayerPrefs.GetInt("currentLvlCollectedCoins" + i.ToString(), 0);
        }
        if (PlayerPrefs.GetInt("magicBoxCollected", 0) == 1) {
            coins += 10;
        }
        currentLvlCollectedCoins = PlayerPrefs.GetInt("currentLvlCollectedCoins" + currentLvl.ToString(), 0);
        coinTextUpdate();
        // Shadows on this light are turned off when the shadowsOn pref is 0; the pref defaults to
        // on.
        mainLight = lights_Array[2];
        if (PlayerPrefs.GetInt("shadowsOn", 1) == 0) {
            mainLight.shadows = LightShadows.None;
        }
        // Each level shows its story panel until its storyTellingPanel pref is non-zero, and only
        // level 0 starts the meteor schedule.
        switch (currentLvl) {
            case 0:
                // Invoke finds meteorRain by name, so renaming the method silently stops the
                // schedule.
                Invoke("meteorRain", meteorDeltaTime);
                if (PlayerPrefs.GetInt("storyTellingPanel0", 0) == 0) {
                    stotyTellingPanels[0].SetActive(true);
                }
                break;
            case 1:
                if (PlayerPrefs.GetInt("storyTellingPanel1", 0) == 0) {
                    stotyTellingPanels[1].SetActive(true);
                }
                break;
            case 2:
                if (PlayerPrefs.GetInt("storyTellingPanel2", 0) == 0) {
                    stotyTellingPanels[2].SetActive(true);
                }
                break;
        
            case 3:
                if (PlayerPrefs.GetInt("storyTellingPanel3", 0) == 0) {
                    stotyTellingPanels[3].SetActive(true);
                }
                break;
        }
        if (currentLvl == 2) {
            Player.waterlvlPositionUpdate(this);
        }
        // Rows from 20 ahead of the player up to 409, and from 15 behind down to 0, are
        // deactivated. For example, at z 4, rows 24..409 go off and none behind. Every slot in
        // those ranges must already hold an object.
        for (int i = Mathf.RoundToInt(Player.transform.position.z) + 20;i < 410; i++) {
            lines[i].SetActive(false);
        }
        if (Player.transform.position.z - 15  > -1) {
            for (int i = Mathf.RoundToInt(Player.transform.position.z) - 15; i > -1; i--) {
                lines[i].SetActive(false);
            }
        }
    }

    public void meteorRain() {               
        // Random.Range gets int bounds here, so a is a whole row from max(next z - 4, 30) up to
        // min(next z + 10, 100) minus 1. For example, a next z of 40 gives rows 36..49.
        float a = Random.Range(Mathf.Max(Mathf.RoundToInt(Player.playerNextMapPosition.z)-4,30), Mathf.Min( Mathf.RoundToInt(Player.playerNextMapPosition.z +10f),100));        
        // Column 0..8, turned into world x b - 4 when the meteor spawns.
        float b = Random.Range(0, i_Map);    
        // A target on a non-floor row or on checkpoint row 50 or 81 moves back to the largest
        // listed floor row below it. This relies on possibleLines being ascending; e.g. with 45
        // and 46 listed, a river at 47 becomes 46.
        if (lines[(int)a].tag != "floor" || a == 50 || a == 81) {
            int i = 0;
            while (possibleLines[i] < a) {
                i++;
            }
            a = possibleLines[i - 1];            
        }        
        // Meteors land only on cells still free in map, so obstacle and wall cells never get one.
        if (map[(int)b + (int)a * i_Map]) {
            Instantiate(meteor, new Vector3(b - i_visionShifts, 0.01f, a), Quaternion.identity);
        }
        // The next meteor falls after 0.5 to 1.5 seconds, and scheduling stops once the player
        // passes z 100.
        meteorDeltaTime = Random.Range(0.5f, 1.5f);
        if (Player.ownTransform.position.z<100f){
            Invoke("meteorRain", meteorDeltaTime);
        }
    }
    
    public void coinTextUpdate() {        
        coinText.coinTextUpdate();
    }  

    /// <summary>
    /// Draws a row type without replacement from the current step. GenId ranges over the rows left
    /// in the step. The first clear-count values give 0 (floor) and the next road-count values give
    /// 1 (road), and the chosen quota is decremented. Because the two quotas sum to the rows left,
    /// a full step yields exactly its quota; e.g. step 0 gives 10 floors and 5 roads in random
    /// order.
    /// </summary>
    public int typeDetermination() {
        int GenId = Random.Range(0, step_generetion - currentline_generetion);        
        int pt = 0;                    
        if (GenId < clearLines_generation[currentStepIteration_generation]) {            
            clearLines_generation[currentStepIteration_generation]--;
        }
        else if (GenId < clearLines_generation[currentStepIteration_generation] + roadLines_generation[currentStepIteration_generation]) {
            roadLines_generation[currentStepIteration_generation]--;
            pt = 1;
        }
        return pt;        
    }

    /// <summary>
    /// Turns the wasted panel on. WastedDelay reaches this method by name through Invoke after 0.8
    /// seconds, so the name string must match.
    /// </summary>
    void WastedPanelSetOff() {
        wastedPanel.SetActive(true);
    }

    public void WastedDelay() {
        Invoke("WastedPanelSetOff",0.8f);
    }

    public void LavaLvlInstantiate() {
        bool magicBoxWait = false;
        bool magicBoxCollected = false;
        if (PlayerPrefs.GetInt("magicBoxCollected", 0) == 1) {
            magicBoxCollected = true;
        }

        // Rows 0..14 are always floor, giving a start area with no rivers.
        for (int i = 0; i < 15; i++) {
            lines[i] = Instantiate(so_floor[2], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
            lines[i].transform.parent = lavaLvl.transform;
        }
        // First section: five rivers, one in each five-row block starting at 25. Each sits 1..3
        // rows into its block (rows 26..28, 31..33 and so on), and direction alternates by
        // rotating 90 or -90 degrees.
        int pos = 25;
        int lastLine = 1;
        startDirection = lastLine;
        for (int i = 0; i < 5; i++) {
            int rndLenght = Random.Range(1, 4);
            if (lastLine == 1) {
                lines[pos + rndLenght] = Instantiate(so_roads[2], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, 90, 0));
            }
            else lines[pos + rndLenght] = Instantiate(so_roads[2], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, -90, 0));
            // Each river's direction matches its rotation, and lastLine flips after every river,
            // so neighbouring rivers run opposite ways across all three sections.
            lines[pos + rndLenght].GetComponent<LavaRiverController>().direction = lastLine;
            lines[pos + rndLenght].transform.parent = lavaLvl.transform;
            lastLine *= -1;
            pos += 5;
        }
        // Decorations behind the start go on row 0 from x -10 to 8 every 2 units, plus twelve
        // floor tiles at z -12..-1. All are parented to row 0, so they share its active state.
        for (int i = -10; i < 10; i+=2) {
            GameObject env = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(i, 0, -0.5f), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
            env.transform.parent = lines[0].transform;            
        }
        for (int i = -12; i < 0; i++) {            
            GameObject env = Instantiate(so_floor[2], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
            env.transform.parent = lines[0].transform;            
        }
        // After the first section, pos is 50. This line therefore sits at z 49.5, and row 50 is
        // the first row after it, which is why rows 50 and 81 get special handling below.
        Instantiate(checkPointLine, new Vector3(0, 0, pos - 0.5f), Quaternion.identity);
        pos += 1;
        // Second section: ten rivers every 3 rows from 51, each offset 0 or 1. It ends with pos at
        // 81 and a checkpoint line at 80.5.
        for (int i = 0; i < 10; i++) {
            int rndLenght = Random.Range(0, 2);
            if (lastLine == 1) {
                lines[pos + rndLenght] = Instantiate(so_roads[2], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, 90, 0));
            }
            else lines[pos + rndLenght] = Instantiate(so_roads[2], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, -90, 0));
            lines[pos + rndLenght].GetComponent<LavaRiverController>().direction = lastLine;
            lines[pos + rndLenght].transform.parent = lavaLvl.transform;
            lastLine *= -1;
            pos += 3;
        }
        Instantiate(checkPointLine, new Vector3(0, 0, pos - 0.5f), Quaternion.identity);
        pos += 1;
        // Third section: ten rivers every 2 rows from 82, so two rivers can touch, e.g. at 83 and
        // 84. It ends at pos 102.
        for (int i = 0; i < 10; i++) {
            int rndLenght = Random.Range(0, 2);
            if (lastLine == 1) {
                lines[pos + rndLenght] = Instantiate(so_roads[2], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, 90, 0));
            }
            else lines[pos + rndLenght] = Instantiate(so_roads[2], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, -90, 0));
            lines[pos + rndLenght].GetComponent<LavaRiverController>().direction = lastLine;
            lines[pos + rndLenght].transform.parent = lavaLvl.transform;
            lastLine *= -1;
            pos += 2;
        }        
        // The lava level covers rows 0..109. Every slot still empty becomes floor, and all of
        // those except the two checkpoint rows are listed in possibleLines in ascending order.
        pos = 110;
        currentLineToCreate = pos;
        for (int i = 15; i < pos; i++) {
            if (lines[i] == null) {                
                lines[i] = Instantiate(so_floor[2], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                if (i != 50 && i != 81) {
                    possibleLines[possibleLinesId] = i;                    
                    possibleLinesId++;
                }                                
            }
            else {
                // Filled slots are rivers, which get their platforms now.
                lines[i].GetComponent<LavaRiverController>().instantiatePlit();
            }
            lines[i].transform.parent = lavaLvl.transform;
        }       
        // Closing decorations on both sides of the last row, 109.
        GameObject rightEnd = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(5.5f, 0, pos - 1 + 0.5f), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
        rightEnd.transform.parent = lines[pos - 1].transform;
        GameObject leftEnd = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(-5.5f, 0, pos - 1 + 0.5f), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
        leftEnd.transform.parent = lines[pos - 1].transform;
        // Side decorations run along rows 1..108. Two floor rows in a row share one piece at z i +
        // 0.5 on x ±5.5, and the second row is skipped. A floor row just before a river gets edge
        // pieces at x ±5 instead.
        for (int i = 1; i < pos - 1; i++) {
            if (lines[i].tag != "water") {
                if (lines[i + 1].tag != "water") {
                    GameObject rightSide = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(5.5f, 0, i + 0.5f), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                    rightSide.transform.parent = lines[i].transform;
                    GameObject leftSide = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(-5.5f, 0, i + 0.5f), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                    leftSide.transform.parent = lines[i].transform;
                    i++;
                }
                else {
                    GameObject rightEdge = Instantiate(so_environment[Random.Range(4, 6)], new Vector3(5f, 0 , i), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                    GameObject leftEdge = Instantiate(so_environment[Random.Range(4, 6)], new Vector3(-5f, 0, i), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                    rightEdge.transform.parent = lines[i].transform;
                    leftEdge.transform.parent = lines[i].transform;
                }
            }
        }

        // hallsCount counts the rivers in rows 0..84 and sets the odds for the magic box below.
        int hallsCount = 0;
        int groundTogether = 0;
        for (int i = 0; i < pos - 25; i++) {
            if (lines[i].tag == "water") { 
                hallsCount++;                
            }
        }
        // hallCreated starting true makes the first stretch keep freeHallID at 0. direction
        // alternates per stretch, choosing the side where the obstacle goes.
        bool hallCreated = true;
        bool justCreated = false;
        bool magicBoxChecked = false;
        freeHallID = 0;
        int direction = -1;        
        int jump = 0;

        // Walks the level one ground stretch at a time. The inner while advances i to the next
        // river, counting floor rows in groundTogether, and crossing row 50 or 81 resets the open
        // column to x 0 for that stretch.
        for (int i = 10; i < pos; i++) {            
            if (!justCreated) {
                while (lines[i].tag != "water" && i < pos - 1) {   
                    if (i == 50 || i == 81) {
                        hallCreated = true;
                        freeHallID = 0;
                    }
                    i++;
                    groundTogether++;
                }
                justCreated = true;
                jump++;
            }
            // Away from checkpoints, the open column is 0 or one step toward the current
            // direction: 0 or 1 when direction is 1, and 0 or -1 when it is -1.
            if (!hallCreated) {                
                freeHallID = Random.Range(0, 2) * direction;
            }   
            else hallCreated = false;
            
            // Only stretches of at least two floor rows get a 2x2 obstacle.
            if (groundTogether > 1) {
                float pt = 0;
                float pt2 = 0;
                    // toHall is 0 with a chance of 1 in (hallsCount - jump), which rises as
                    // stretches pass. Once set, magicBoxChecked stays true for the rest of the
                    // level, and it is never set when the box was already collected.
                    int toHall = Random.Range(0, hallsCount - jump);
                    if (toHall < 1 && !magicBoxChecked && !magicBoxCollected) {
                        magicBoxChecked = true;
                    }
                    // With direction 1, the obstacle centre lies left of the open column at -3.5
                    // up to freeHallID - 1.5; otherwise it lies right of it at freeHallID + 1.5 up
                    // to 3.5. Either way its two columns never include freeHallID.
                    if (direction == 1) {
                        pt = Random.Range(-3, freeHallID) - 0.5f;
                        if (magicBoxChecked) {
                            // The box sits right beside the open column, covering columns
                            // freeHallID - 2 and freeHallID - 1.
                            pt = freeHallID - 1.5f;
                        }
                    }
                    else {
                        pt = Random.Range(freeHallID + 1, 4) + 0.5f;
                    }
                                
                // The obstacle spans two rows and is centred between whole rows inside the
                // stretch. For example, i 40 after four floor rows gives centres 38.5, 37.5 or
                // 36.5.
                pt2 = i - Random.Range(0, groundTogether - 1) - 1.5f;                            
                // Nothing is placed with a centre at 105 or beyond.
                if (pt2 < 105) {
                    GameObject hallObject = null;

                    if (magicBoxChecked) {
                        // Only a direction-1 stretch places the box, and only once, since
                        // magicBoxMapId is non-zero afterwards.
                        if (direction == 1 && magicBoxMapId == 0) {
                            hallObject = Instantiate(magicBoxPrefab, new Vector3(pt, 0f, pt2), Quaternion.Euler(-90, 90, 0));
                            // Stores the index of the covered cell with the larger column and row.
                            // For example, pt -1.5 and pt2 60.5 give column 3, row 61 and index
                            // 552.
                            magicBoxMapId = Mathf.RoundToInt(pt + 0.5f + i_visionShifts + (pt2 + 0.5f) * i_Map);
                            magicBox = hallObject;
                        } else {
                            hallObject = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(pt, 0, pt2), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                        }
                    } else {
                        hallObject = Instantiate(so_environment[Random.Range(6, 8)], new Vector3(pt, 0, pt2), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                    }                    

                    // Parented to the row under its centre. Mathf.RoundToInt sends .5 to the even
                    // number, so 38.5 goes to row 38 and 37.5 also to 38.
                    hallObject.transform.parent = lines[Mathf.RoundToInt(pt2)].transform;
                    // Marks the four covered cells as blocked. For example, pt -2.5 and pt2 30.5
                    // block columns 1 and 2 of rows 30 and 31.
                    for(int k = 0; k < 2; k++) {
                        for (int j = 0; j < 2; j++) {
                            map[Mathf.RoundToInt(pt + k - 0.5f + i_visionShifts + (pt2 + j - 0.5f) * i_Map)] = false;
                        }
                    }
                }
            }
            
            // Each floor row of the stretch gets scattered cubes, random walls and coin spots.
            for (int j = i - groundTogether; j < i; j++) {                                
                // pt1 counts blocked cells in the row, skipping the cell after each hit so that a
                // two-wide obstacle counts once.
                int pt1 = 0;
                for (int k = 0; k < i_Map; k++) {
                    if (!map[k+j*i_Map]) {
                        k++;
                        pt1++;
                    }
                }
                // Walls wanted in this row: 2..4 minus pt1, e.g. 2..3 when an obstacle crosses the
                // row.
                int toWall = Random.Range(2, 5 - pt1);
                for (int k = 0; k < i_Map; k++) {                    
                    for (int l = 0; l < 2; l++) {
                        for (int m = 0; m < 2; m++) {
                            // Each cell gets up to four cubes, one per quarter, each with a 1 in 3
                            // chance and an offset of 0.3..0.45 from the cell centre.
                            if (Random.Range(0,3) < 1) {
                                float shift = Random.Range(0.3f, 0.45f);
                                GameObject cube = Instantiate(cubesPrefab[Random.Range(0, 3)], new Vector3(k - i_visionShifts + (-shift + shift*2*l), 0, j + (-shift + shift*2*m)), Quaternion.Euler(0, 90 * Random.Range(-1, 4), 0));
                                cube.transform.parent = lines[j].transform;
                            }
                        }
                    }
                    // Walls are picked by selection sampling across columns, and the chance grows
                    // as columns run out. At the last column, Random.Range(0, 0) returns 0, so a
                    // wall still owed is tried there. toWall drops even when the cell is taken, so
                    // that pick is lost. Rows from 105 on get no walls.
                    if (Random.Range(0, i_Map - 1 - k) < toWall && j < 105) {
                        toWall--;
                        // A wall never lands on a blocked cell or on the open column, which keeps
                        // a path through every stretch.
                        if (map[k + j * i_Map] && k - i_visionShifts != freeHallID) {                            
                            GameObject wall = Instantiate(so_environment[Random.Range(4,6)], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                            wall.transform.parent = lines[j].transform;                            
                            map[k + j * i_Map] = false;
                        }
                    }
                    // Free cells on the open column between rows 26 and pos - 6, except the
                    // checkpoint rows, become coin spots.
                    if (map[k + j * i_Map] && k - i_visionShifts == freeHallID && j > 25 && j < pos-5 && j != 50 && j != 81) {
                        map2[k + j * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }

                }                
            }
            // Reset for the next stretch. i sits on the river row, so the loop's increment moves
            // past it.
            groundTogether = 0;
            justCreated = false;
            direction *= -1;
        }

        // Spreads coin spots sideways through free cells, first rightward from the rightmost
        // marked column and then leftward from it. Each cell needs to be free and have a marked
        // neighbour on the side it is reached from, so a blocked cell stops that direction.
        for(int i = 25; i < pos-5; i++) {
            int last = 0;
            if (lines[i].tag != "water") {
                for (int k = 0; k < i_Map; k++) {
                    if (map2[k + i * i_Map]) last = k;
                }
            }
            if (last != i_Map) {
                for (int k = last + 1; k < i_Map; k++) {
                    if (map[k + i * i_Map] && map2[k - 1 + i * i_Map]) {
                        map2[k + i * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                }
            }
            if (last != 0) {
                for (int k = last - 1; k > -1; k--) {
                    if (map[k + i * i_Map] && map2[k + 1 + i * i_Map]) {
                        map2[k + i * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                }
            }
        }
        // Lists every spot in row order and remembers where rows 50 and 81 begin, so coins can be
        // seeded per checkpoint section.
        lavaLvlCoinSpotsArray = new int[lavaLvlCoinSpots];
        int lavaLvlSpotsId = 0;
        int check1 = 0;
        int check2 = 0;
        for(int i = 25; i < pos - 5; i++) {
            if (i == 50) {
                check1 = lavaLvlSpotsId;
            }
            if (i == 81) {
                check2 = lavaLvlSpotsId;
            }
            for (int j = 0; j < i_Map; j++) {
                if (map2[j + i * i_Map]) {                    
                    lavaLvlCoinSpotsArray[lavaLvlSpotsId] = j + i * i_Map;
                    lavaLvlSpotsId++;
                }
            }
        }
        // Coins are seeded only on level 0. Each section uses selection sampling: spot i is taken
        // with chance remaining / (spots left), which picks exactly five spots uniformly when at
        // least five exist. For example, with 20 spots the first is taken with chance 5 in 20.
        if (currentLvl == 0) {            
            // The lavaCheck pref chooses the sections: 0 seeds all three, 1 skips the first, and 2
            // or more seeds only the last.
            if (PlayerPrefs.GetInt("lavaCheck", 0) == 0) {
                lavaLvlCoinsCount = 5;
                for (int i = 0; i < check1; i++) {

                    if (Random.Range(i, check1) >= check1 - lavaLvlCoinsCount) {
                        // A map index converts back to a world position as x = index % 9 - 4 and z
                        // = index / 9. For example, index 274 gives x 0, z 30.
                        GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                        lavaLvlCoinsCount--;
                        coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                    }
                }
            }

            if (PlayerPrefs.GetInt("lavaCheck", 0)<2) {
                lavaLvlCoinsCount = 5;
                for (int i = check1+1; i < check2 ; i++) {

                    if (Random.Range(i, check2) >= check2 - lavaLvlCoinsCount) {
                        GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                        lavaLvlCoinsCount--;
                        coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                    }
                }
            }
            
            lavaLvlCoinsCount = 5;
            for (int i = check2+1; i < lavaLvlCoinSpotsArray.Length; i++) {
                
                if (Random.Range(i, lavaLvlCoinSpotsArray.Length) >= lavaLvlCoinSpotsArray.Length - lavaLvlCoinsCount) {
                    GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                    lavaLvlCoinsCount--;
                    coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                }
            }
        }

        // Scatters cubes over rows 0..9, since the stretch loop starts at row 10.
        for(int i= 0;i< 10; i++) {
            for (int j = 0; j < i_Map; j++) {                
                for (int k = 0; k < 2; k++) {
                    for (int l = 0; l < 2; l++) {
                        if (Random.Range(0,3) < 1) {
                            float shift = Random.Range(0.3f, 0.45f);
                            GameObject cube = Instantiate(cubesPrefab[Random.Range(0, 3)], new Vector3(j - i_visionShifts + (-shift + shift*2*k), 0, i + (-shift + shift*2*l)), Quaternion.Euler(0, 90 * Random.Range(-1, 4), 0));
                            cube.transform.parent = lines[i].transform;
                        }
                    }
                }
            }
        }
    }

    public void WaterLvlInstantiate() {
        // Rivers start 15 rows into the water level, and slots left empty become floor later.
        int pos = waterLvlStartId + 15;
        int lastLine = -1;
        
        int firstCheckPos = 0;        
        // Five rivers spaced 2..4 rows apart, each nudged by 0 or 1 row. The row of the last one
        // sets where the first checkpoint goes.
        for (int i = 0; i < 5; i++) {
            int rndLenght = Random.Range(0, 2);
            lines[pos + rndLenght] = Instantiate(so_roads[3], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, -90, 0));            
            lines[pos + rndLenght].GetComponent<LavaRiverController>().direction = lastLine;
            lines[pos + rndLenght].transform.parent = WaterLvl.transform;
            lastLine *= -1;
            if (i == 4) {
                firstCheckPos = pos + rndLenght;
            }
            else pos += Random.Range(2, 5);
        }
        // The checkpoint line sits 1.5 rows past the last river, and the row after it, pos - 2, is
        // recorded for coin sections. For example, a last river at 40 gives pos 44, a line at 41.5
        // and row 42.
        pos = firstCheckPos + 4;
        Instantiate(checkPointLine, Vector3.forward * (pos - 2.5f), Quaternion.identity);
        checkPointsFreeHallIDs[4] = pos - 2;
        // Five blocks of four adjacent rivers, each followed by two free rows, with direction
        // alternating across all of them.
        for (int j = 0; j < 5; j++) {
            for (int i = 0; i < 4; i++) {
                lines[pos] = Instantiate(so_roads[3], new Vector3(0, -0.1f, pos), Quaternion.Euler(0, -90, 0));
                lines[pos].GetComponent<LavaRiverController>().direction = lastLine;
                lines[pos].transform.parent = WaterLvl.transform;
                lastLine *= -1;
                pos++;
            }
            pos += 2;
        }
        // The extra row leaves three free rows after the last block, with the second checkpoint
        // line at pos - 2.5 and row pos - 2 recorded.
        pos++;
        Instantiate(checkPointLine, Vector3.forward * (pos - 2.5f), Quaternion.identity);
        checkPointsFreeHallIDs[5] = pos - 2;
        for (int i = 0; i < 5; i++) {
            int rndLenght = Random.Range(0, 2);
            lines[pos + rndLenght] = Instantiate(so_roads[3], new Vector3(0, -0.1f, pos + rndLenght), Quaternion.Euler(0, -90, 0));
            lines[pos + rndLenght].GetComponent<LavaRiverController>().direction = lastLine;
            lines[pos + rndLenght].transform.parent = WaterLvl.transform;
            lastLine *= -1;
            pos += Random.Range(2, 5);
        }
        
        // Repeats blocks of four rivers with two-row gaps until 20 rows before the level end; the
        // break cuts a block short exactly at that limit.
        for (; pos < waterLvlEndId - 20;) {
            for (int i = 0; i < 4; i++) {                
                lines[pos] = Instantiate(so_roads[3], new Vector3(0, -0.1f, pos), Quaternion.Euler(0, -90, 0));
                lines[pos].GetComponent<LavaRiverController>().direction = lastLine;
                lines[pos].transform.parent = WaterLvl.transform;
                lastLine *= -1;
                pos++;
                if (pos == waterLvlEndId - 20) break;
            }            
            pos += 2;
        }
        
        pos = waterLvlEndId;

        // Empty slots become floor, and river rows get their platforms.
        for (int i = waterLvlStartId; i < pos; i++) {
            if (lines[i] == null) {                
                lines[i] = Instantiate(so_floor[4], new Vector3(0, -0.1f, i), Quaternion.Euler(0, -90, 0));                
            }
            else {
                lines[i].GetComponent<LavaRiverController>().instantiatePlit();
            }
            lines[i].transform.parent = WaterLvl.transform;
        }
        
        // Path pass: for each stretch of rows not tagged water2, it places one obstacle and lays
        // platforms along an open column. That column drifts each stretch, and direction
        // alternates.
        int groundTogether = 0;        
        bool hallCreated = false;        
        int direction = 1;
        freeHallID = 0;
        int jump = 0;        

        for (int i = waterLvlStartId + 10; i < pos - 15; i++) {
            if (i != waterLvlStartId + 10) {
                // The jump is 0..4, but a zero after a zero becomes 1. A move landing exactly on
                // ±4 moves by one instead, and the result is clamped to -4..4. For example, from 2
                // with direction 1, a jump of 2 gives 3 and a jump of 3 gives 4 after clamping.
                int rndJumpDistance = Random.Range(0, 5);
                if (rndJumpDistance == jump && jump == 0) {
                    jump = 1;
                }
                else jump = rndJumpDistance;
                if (freeHallID+jump*direction != 4 && freeHallID + jump * direction != -4) {
                    freeHallID += jump * direction;

                } else {
                    freeHallID += direction;
                }
            }
            freeHallID = Mathf.Min(freeHallID, 4);
            freeHallID = Mathf.Max(freeHallID, -4);

            if (!hallCreated) {                
                // Advances to the next water2 row, counting the rows passed in groundTogether.
                while (lines[i].tag != "water2" && i < pos - 15) {
                    i++;
                    groundTogether++;
                }
                hallCreated = true;                
            }
            if (groundTogether > 1) {
                float pt = 0;
                float pt2 = 0;

                // The obstacle sits one column past the free column, on the side it came from, so
                // the path is not blocked; near the edge, where that side has no room, on the other.
                if (direction == 1 && freeHallID > -3 || freeHallID > 2) {
                    pt = freeHallID - 1 - 0.5f;                    
                }
                else {
                    pt = freeHallID + 1 + 0.5f;
                }
                // Two-row stretches centre the obstacle on both rows; longer ones centre it on
                // their second and third rows. For example, i 60 after 3 rows gives 58.5, covering
                // rows 58 and 59.
                if (groundTogether == 2) {
                    pt2 = i - groundTogether + 0.5f;
                }
                else pt2 = i - groundTogether + 1.5f;

                GameObject hallObject = Instantiate(so_environment[8], new Vector3(pt, -0.15f, pt2), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                
                hallObject.transform.parent = lines[Mathf.RoundToInt(pt2)].transform;
                // Blocks the four cells under the obstacle, with the same index arithmetic as the
                // lava level.
                for (int k = 0; k < 2; k++) {
                    for (int j = 0; j < 2; j++) {
                        map[Mathf.RoundToInt(pt + k - 0.5f + i_visionShifts + (pt2 + j - 0.5f) * i_Map)] = false;
                    }
                }
            }

            for (int j = i - groundTogether; j < i; j++) {
                // On stretches longer than two rows, the first row also gets a platform at x
                // freeHallID - direction when that x is within -4..4.
                if (groundTogether > 2 && j == i - groundTogether && freeHallID - direction < 5 && freeHallID - direction > -5) {
                    LavaRiverPlita platformPlita = Instantiate(waterPlatform, new Vector3(freeHallID - direction, -0.2f, j), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0)).GetComponent<LavaRiverPlita>();
                    // The platform list grows by copying into an array one longer and appending.
                    // The new array is assigned back to the row's LavaRiverController so it holds
                    // the added platform.
                    LavaRiverPlita[] plits = lines[j].GetComponent<LavaRiverController>().plits;                    
                    lines[j].GetComponent<LavaRiverController>().plits = new LavaRiverPlita[plits.Length + 1];
                    for (int l = 0; l < plits.Length; l++) {
                        lines[j].GetComponent<LavaRiverController>().plits[l] = plits[l];
                    }
                    lines[j].GetComponent<LavaRiverController>().plits[plits.Length] = platformPlita;
                    platformPlita.transform.parent = lines[j].transform;                   
                }
                // Every row of the stretch gets a platform on the open column, forming the
                // crossing.
                LavaRiverPlita waterPlita = Instantiate(waterPlatform, new Vector3(freeHallID, -0.2f, j), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0)).GetComponent<LavaRiverPlita>();                
                LavaRiverPlita[] plits2 = lines[j].GetComponent<LavaRiverController>().plits;
                lines[j].GetComponent<LavaRiverController>().plits = new LavaRiverPlita[plits2.Length + 1];
                for (int l = 0; l < plits2.Length; l++) {
                    lines[j].GetComponent<LavaRiverController>().plits[l] = plits2[l];
                }
                lines[j].GetComponent<LavaRiverController>().plits[plits2.Length] = waterPlita;
                waterPlita.transform.parent = lines[j].transform;                

                // Row 294 also gets an extra coin prefab 0.3 above its platform.
                if (j == 294) {
                        Instantiate(qiwiCoin, waterPlita.transform.position + Vector3.up * .3f, Quaternion.Euler(-90, 0, 0));
                }
            }
            groundTogether = 0;
            hallCreated = false;
            direction *= -1;
        }

        // Water coin spots are whole rows tagged water3, from 15 rows after the start to 16 before
        // the end. The array is sized for every row in that range, and only the first
        // lavaLvlSpotsId entries are filled.
        lavaLvlCoinsCount = 20;
        int check1 = 0;
        int check2 = 0;
        lavaLvlCoinSpotsArray = new int[(waterLvlEndId - 16)-(waterLvlStartId+15)];
        int lavaLvlSpotsId = 0;
        for (int i = waterLvlStartId + 15; i < waterLvlEndId - 16; i++) {
            // The two recorded checkpoint rows split the sections and are never spots themselves.
            if (i == checkPointsFreeHallIDs[4]) {
                check1 = lavaLvlSpotsId;
            }
            else if (i == checkPointsFreeHallIDs[5]) {
                check2 = lavaLvlSpotsId;
            }
            else if (lines[i].tag == "water3") {
                lavaLvlCoinSpotsArray[lavaLvlSpotsId] = i;
                lavaLvlSpotsId++;
            }            
        }

        // Coins are placed only before level 3: six in each early section and eight in the last,
        // with waterCheck gating the first two sections the way lavaCheck does. Each coin sits on
        // a random platform of its row and is parented to it, so it moves with that platform.
        if (currentLvl < 3) {
            
            lavaLvlCoinsCount = 6;
            if (PlayerPrefs.GetInt("waterCheck", 0) == 0) {
                for (int i = 0; i < check1; i++) {

                    if (Random.Range(i, check1) >= check1 - lavaLvlCoinsCount) {
                        lavaLvlCoinsCount--;
                        LavaRiverController riverControl = lines[lavaLvlCoinSpotsArray[i]].GetComponent<LavaRiverController>();
                        int rndPlit = Random.Range(0, riverControl.plits.Length);
                        GameObject coin = Instantiate(coinPref, riverControl.plits[rndPlit].transform.position + Vector3.up * 0.3f, Quaternion.identity);
                        coin.transform.parent = riverControl.plits[rndPlit].transform;                        
                    }
                }
            }

            lavaLvlCoinsCount = 6;
            if (PlayerPrefs.GetInt("waterCheck", 0) < 2) {
                for (int i = check1; i < check2; i++) {

                    if (Random.Range(i, check2) >= check2 - lavaLvlCoinsCount) {
                        lavaLvlCoinsCount--;
                        LavaRiverController riverControl = lines[lavaLvlCoinSpotsArray[i]].GetComponent<LavaRiverController>();
                        int rndPlit = Random.Range(0, riverControl.plits.Length);
                        GameObject coin = Instantiate(coinPref, riverControl.plits[rndPlit].transform.position + Vector3.up * 0.3f, Quaternion.identity);
                        coin.transform.parent = riverControl.plits[rndPlit].transform;                        
                    }
                }
            }

            lavaLvlCoinsCount = 8;
            for (int i = check2; i < lavaLvlSpotsId; i++) {

                if (Random.Range(i, lavaLvlSpotsId) >= lavaLvlSpotsId - lavaLvlCoinsCount) {
                    lavaLvlCoinsCount--;
                    LavaRiverController riverControl = lines[lavaLvlCoinSpotsArray[i]].GetComponent<LavaRiverController>();
                    int rndPlit = Random.Range(0, riverControl.plits.Length);
                    GameObject coin = Instantiate(coinPref, riverControl.plits[rndPlit].transform.position + Vector3.up * 0.3f, Quaternion.identity);
                    coin.transform.parent = riverControl.plits[rndPlit].transform;                    
                }
            }
        }
    }

    public void SandLvlInstantiate() {
        // Resets the shared coin counters left by earlier generators.
        lavaLvlCoinSpots = 0;
        lavaLvlCoinsCount = 25;
        // Blocks column 2 (x -2) of row 117 before any wall or coin pass runs.
        map[-2 + i_visionShifts + i_Map * 117] = false;
        freeHallID = 0;
        for(int i = sandLvlStartId; i < sandLvlEndLvlId; i++) {
            // typeDetermination is drawn for every row, even rows forced to floor below, so each
            // 15-row step spends exactly its quota of draws.
            int typeDec = typeDetermination();
            currentline_generetion++;
            if (currentline_generetion == step_generetion) {
                currentStepIteration_generation++;                
                currentline_generetion = 0;
            }
            // Rows within 10 of either end and checkpoint rows 150 and 180 are forced to floor.
            if (typeDec == 0 || i > sandLvlEndLvlId - 10 || i < sandLvlStartId + 10 || i == 150 || i == 180) {
                if (i == 150 || i == 180) {
                    // Checkpoint lines sit half a row before rows 150 and 180.
                    Instantiate(checkPointLine, new Vector3(0, 0, i - 0.5f), Quaternion.identity);
                }           
                lines[i] = Instantiate(so_floor[0], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                // Floor rows get borders at x ±5 and outer pieces at x -7..-5 and 5..7.
                GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2;j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[0], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                    else {
                        GameObject outerWall = Instantiate(so_environment[0], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
            }
            else {
                lines[i] = Instantiate(so_roads[0], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
            }
            lines[i].transform.parent = sandLvl.transform;
        }

        int groundTogether = 0;
        bool hallCreated = false;
        bool magicBoxChecked = false;
        for (int i = sandLvlStartId + 10; i < sandLvlEndLvlId - 5; i++) {            
            if (!hallCreated) {
                // Advances to the next road. Crossing a checkpoint row resets the open column to
                // 0, and magicBoxChecked makes this stretch keep it.
                while (lines[i].tag != "road" && i < sandLvlEndLvlId - 5) {
                    if (i == 150 || i == 180) {
                        freeHallID = 0;
                        magicBoxChecked = true;
                    }
                    i++;
                    groundTogether++;
                }
                hallCreated = true;
            }
            if (!magicBoxChecked) {                
                // Elsewhere the open column is drawn uniformly from x -4..4.
                freeHallID = Random.Range(-4, 5);
            }
            else magicBoxChecked = false;

            if (groundTogether > 1) {
                float pt = 0;
                float pt2 = 0;
                
                // The obstacle goes left of a positive open column and right of a zero or negative
                // one. It uses the lava ranges, so its columns avoid freeHallID.
                if (freeHallID > 0) {
                    pt = Random.Range(-3, freeHallID) - 0.5f;                    
                }
                else {
                    pt = Random.Range(freeHallID + 1, 4) + 0.5f;                    
                }

                pt2 = i - Random.Range(0, groundTogether - 1) - 1.5f;
                // Obstacle centres stay below 310. Type 12 gets a random quarter turn and type 17
                // none.
                if (pt2 < 310) {
                    int rndObstacle = Random.Range(0, 2);
                    if (rndObstacle == 0) {
                        GameObject hallObject = Instantiate(so_environment[12], new Vector3(pt, 0, pt2), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));
                        hallObject.transform.parent = lines[Mathf.RoundToInt(pt2)].transform;
                    }
                    else {
                        GameObject hallObject = Instantiate(so_environment[17], new Vector3(pt, 0, pt2), Quaternion.identity);                        
                        hallObject.transform.parent = lines[Mathf.RoundToInt(pt2)].transform;
                    }
                    for (int k = 0; k < 2; k++) {
                        for (int j = 0; j < 2; j++) {
                            map[Mathf.RoundToInt(pt + k - 0.5f + i_visionShifts + (pt2 + j - 0.5f) * i_Map)] = false;
                        }
                    }
                }
            }
                       
            for (int j = i - groundTogether; j < i; j++) {
                int pt1 = 0;
                for (int k = 0; k < i_Map; k++) {
                    if (!map[k + j * i_Map]) {
                        k++;
                        pt1++;
                    }
                }
                // Walls wanted: 1..3 minus blocked cells, fewer than in the lava level, and only
                // rows before 305 get walls.
                int toWall = Random.Range(1, 4 - pt1);
                for (int k = 0; k < i_Map; k++) {                    
                    if (Random.Range(0, i_Map - 1 - k) < toWall && j < 305) {
                        toWall--;
                        if (map[k + j * i_Map] && k - i_visionShifts != freeHallID) {
                            // Wall types 0 and 1 are turned 90 degrees, and type 2 is not.
                            int rndObj = Random.Range(0,3);
                            int rndFix = 0;
                            if (rndObj != 2) {
                                rndFix = 90;
                            }
                            GameObject wall = Instantiate(so_environment[rndObj], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, rndFix, 0));
                            wall.transform.parent = lines[j].transform;                            
                            map[k + j * i_Map] = false;
                        }
                    }
                    // Open-column cells become coin spots except on the two checkpoint rows.
                    if (map[k + j * i_Map] && k - i_visionShifts == freeHallID && j != 150 && j != 180) {
                        map2[k + j * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                    
                }
            }
            groundTogether = 0;
            hallCreated = false;
        }

        // Spreads coin spots sideways the same way as the lava level, over the non-road rows of
        // the stretch range.
        for (int i = sandLvlStartId + 10; i < sandLvlEndLvlId - 5; i++) {
            int last = 0;
            if (lines[i].tag != "road") {
                for (int k = 0; k < i_Map; k++) {
                    if (map2[k + i * i_Map]) last = k;
                }
            }
            if (last != i_Map) {
                for (int k = last + 1; k < i_Map; k++) {
                    if (map[k + i * i_Map] && map2[k - 1 + i * i_Map]) {
                        map2[k + i * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                }
            }
            if (last != 0) {
                for (int k = last - 1; k > -1; k--) {
                    if (map[k + i * i_Map] && map2[k + 1 + i * i_Map]) {
                        map2[k + i * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                }
            }
        }
        lavaLvlCoinSpotsArray = new int[lavaLvlCoinSpots];
        int lavaLvlSpotsId = 0;
        int check1 = 0;
        int check2 = 0;
        // Section splits are at rows 150 and 180.
        for (int i = sandLvlStartId + 10; i < sandLvlEndLvlId - 5; i++) {
            if (i == 150) {
                check1 = lavaLvlSpotsId;
            }
            if (i == 180) {
                check2 = lavaLvlSpotsId;
            }
            for (int j = 0; j < i_Map; j++) {
                if (map2[j + i * i_Map]) {                    
                    lavaLvlCoinSpotsArray[lavaLvlSpotsId] = j + i * i_Map;
                    lavaLvlSpotsId++;
                }
            }
        }
        // Coins are seeded before level 2, five per section. sandCheck gates them: 0 seeds all
        // three sections, 1 the last two, and 2 or more only the last.
        if (currentLvl < 2) {
            if (PlayerPrefs.GetInt("sandCheck", 0) == 0) {
                lavaLvlCoinsCount = 5;
                for (int i = 0; i < check1; i++) {

                    if (Random.Range(i, check1) >= check1 - lavaLvlCoinsCount) {
                        GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                        lavaLvlCoinsCount--;
                        coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                    }
                }
            }

            if (PlayerPrefs.GetInt("sandCheck", 0) < 2) {
                lavaLvlCoinsCount = 5;
                for (int i = check1; i < check2; i++) {

                    if (Random.Range(i, check2) >= check2 - lavaLvlCoinsCount) {
                        GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                        lavaLvlCoinsCount--;
                        coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                    }
                }
            }
            
            lavaLvlCoinsCount = 5;
            for (int i = check2; i < lavaLvlCoinSpotsArray.Length; i++) {

                if (Random.Range(i, lavaLvlCoinSpotsArray.Length) >= lavaLvlCoinSpotsArray.Length - lavaLvlCoinsCount) {
                    GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                    lavaLvlCoinsCount--;
                    coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                }
            }
        }

        // Closes row 110 with pieces at x -4..4 except x 0 and blocks those cells in map, leaving
        // column 4 open.
        for(int i = -4; i < 5; i++) {
            if (i != 0) {
                GameObject env_sandExit = Instantiate(so_environment[0], new Vector3(i, 0, 110), Quaternion.Euler(0, 90 * Random.Range(-1, 3), 0));                
                GameObject exitBorder = Instantiate(so_environment[3], new Vector3(i, 0, 110), Quaternion.identity);
                exitBorder.transform.parent = lines[110].transform;
                env_sandExit.transform.parent = lines[110].transform;
                if (i > -5 && i < 5) map[i + i_visionShifts + 110 * i_Map] = false;
            }
        }
    }

    public void trainInstantion(int pt) {
        int woodCount = Random.Range(2, 5);
        float woodScale = 20f / woodCount;
        float speed = Random.Range(2, 6);
        int direction = Random.Range(0, 2);
        // Direction 0 makes the speed negative and 1 keeps it positive; e.g. a speed of 3 becomes
        // -3 or 3.
        speed *= -1 + 2 * direction;
    }

    /// <summary>
    /// Spawns 2..4 cars along row pt, spaced evenly over 20 units from x -10. For example, 4 cars
    /// get spacing 5 at x -10, -5, 0 and 5.
    /// </summary>
    public void carInstantion(int pt) {
        int CarCount = Random.Range(2, 5);
        float carScale = 20f / CarCount;
        float speed = Random.Range(2, 6);
        int direction = Random.Range(0, 2);
        // Same sign rule as trainInstantion: direction 0 gives a negative speed.
        speed *= -1 + 2 * direction;
        for (int j = 0; j < CarCount; j++) {
            // Uses enemy prefabs 3..7. Direction 0 turns the car 180 degrees, while direction 1
            // keeps rotation 0 and mirrors its z scale.
            GameObject car = Instantiate(so_enemies[3+Random.Range(0,5)], new Vector3(-10 + j * carScale, 0, pt), Quaternion.Euler(0, 180 - 180 * direction, 0));
            if (direction == 1) {
                car.transform.localScale = new Vector3(car.transform.localScale.x, car.transform.localScale.y, -car.transform.localScale.z);                
            }
            // Every car on the row shares one speed through its objectMover.
            car.GetComponent<objectMover>().direction = speed;
            car.transform.parent = lines[pt].transform;
        }
    }

    public void CityLvlInstantiate() {
        // Resets the shared coin counters before the city passes.
        lavaLvlCoinSpots = 0;
        lavaLvlCoinsCount = 40;
        //начало
        for (int i = cityLvlStartId; i < cityLvlStartId + 10; i++) {
            // The first ten rows are plain city floor parented under sandLvl, each with borders
            // and three outer pieces per side.
            lines[i] = Instantiate(so_floor[6], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
            lines[i].transform.parent = sandLvl.transform;
            if (i == cityLvlStartId) {
                // The first row also gets an extra floor piece rotated -90 degrees about z, set
                // 0.5 below and 0.5 behind the row.
                GameObject env = Instantiate(so_floor[6], new Vector3(0, -0.5f, i - 0.5f), Quaternion.Euler(0, 90, -90));
                env.transform.parent = lines[i].transform;
            }
            GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
            leftBorder.transform.parent = lines[i].transform;
            GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
            rightBorder.transform.parent = lines[i].transform;
            for (int j = 2; j < 8; j++) {
                if (j < 5) {
                    GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                    outerWall.transform.parent = lines[i].transform;
                }
                else {
                    GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                    outerWall.transform.parent = lines[i].transform;
                }
            }
        }

        // Segment picker for rows start+10..start+47. Gen comes from a range that starts at 50 and
        // shrinks by one each row. Its bands are: car segment (5 or 6, used once), train (5),
        // double road (5) and light road (5), with plain floor taking the rest. Each band shrinks
        // when used; e.g. on the first row, Gen 8 with a car band of 6 gives a train row.
        int count = 50;
        int carSegmentChance = Random.Range(5, 7);
        int trainSegmentChance = 5;
        int road2SegmentChance = 5;
        int lightRoadFreeSegmentChance = 5;
        for (int i = cityLvlStartId + 10; i < cityLvlStartId + 48; i++) {            
            int Gen = Random.Range(0, count - (i - cityLvlStartId - 10));            
            if (Gen < carSegmentChance) {
                // A car segment is a floor row, then carSegmentChance - 2 river-style rows with
                // alternating directions and platforms, then a closing floor row. For example, 6
                // covers rows i..i+5 with rivers at i+1..i+4.
                int doubled = 1 - 2 * Random.Range(0, 2);
                lines[i] = Instantiate(so_floor[6], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    } else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
                i++;
                for (int j = i; j < i + carSegmentChance-2; j++) {
                    if (doubled == -1) {
                        lines[j] = Instantiate(so_roads[9], new Vector3(0, -0.1f, j), Quaternion.Euler(0, -90, 0));
                    } else lines[j] = Instantiate(so_roads[9], new Vector3(0, -0.1f, j), Quaternion.Euler(0, 90, 0));
                    lines[j].GetComponent<LavaRiverController>().direction = doubled;
                    lines[j].transform.parent = WaterLvl.transform;
                    doubled *= -1;
                    lines[j].GetComponent<LavaRiverController>().instantiatePlit();
                }
                // i lands on the closing row, so the picker resumes after it. The segment may run
                // past start+47, and the car band drops to 0.
                i += carSegmentChance - 2;
                lines[i] = Instantiate(so_floor[7], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                carSegmentChance = 0;

                leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    } else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
            }
            else if (Gen < carSegmentChance + trainSegmentChance) {
                // Train rows are a road prefab plus a trainInstantion call given the row index.
                lines[i] = Instantiate(so_roads[6], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                trainInstantion(i);
                trainSegmentChance--;
            }
            else if (Gen < carSegmentChance + trainSegmentChance + road2SegmentChance) {
                // A double road is one object centred between rows i and i+1 and stored in both
                // slots. CarRoadDoubled gets the first row and this controller, and i skips the
                // second row.
                lines[i] = Instantiate(so_roads[7], new Vector3(0, 0, i+0.5f ), Quaternion.Euler(0, 90, 0));
                lines[i + 1] = lines[i];
                lines[i].GetComponent<CarRoadDoubled>().lineNum = i;
                lines[i].GetComponent<CarRoadDoubled>().lvlController = this;
                i++;
                road2SegmentChance--;
            }
            else if (Gen < carSegmentChance + trainSegmentChance + road2SegmentChance + lightRoadFreeSegmentChance) {
                lines[i] = Instantiate(so_roads[8], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));                
                lightRoadFreeSegmentChance--;
            }
            else {
                lines[i] = Instantiate(so_floor[6], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                
                GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                    else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
            }
        }

        // Stretch pass for the first half. magicBoxChecked starts true, so the first stretch keeps
        // the open column at 0.
        bool hallCreated = false;
        bool magicBoxChecked = true;
        freeHallID = 0;
        int groundTogether = 0;
        for (int i = cityLvlStartId; i < cityLvlStartId+count-2; i++) {
            if (!hallCreated) {
                // A stretch ends at a road or a water2 row.
                while (lines[i].tag != "road" &&  lines[i].tag != "water2" && i < cityLvlStartId + count - 3) {
                    i++;
                    groundTogether++;
                }
                hallCreated = true;
            }
            if (!magicBoxChecked) {
                freeHallID = Random.Range(-4, 5);
            }
            else magicBoxChecked = false;
            
            if (groundTogether > 1) {
                float pt = 0;
                float pt2 = 0;

                if (freeHallID > 0) {
                    pt = Random.Range(-3, freeHallID) - 0.5f;
                }
                else {
                    pt = Random.Range(freeHallID + 1, 4) + 0.5f;
                }

                pt2 = i - Random.Range(0, groundTogether - 1) - 1.5f;
                // Obstacle centres must lie strictly between start+15 and start+49.
                if (pt2 < cityLvlStartId + count - 1 && pt2 > cityLvlStartId + 15) {
                    // Random.Range(0, 1) on ints returns 0, so prefab 13 is used.
                    int rndGen = Random.Range(0, 1);
                    GameObject hallObject = Instantiate(so_environment[13 + rndGen], new Vector3(pt, 0, pt2), Quaternion.Euler(0,-90 + 90 * Random.Range(0, 3), 0));                    
                    hallObject.transform.parent = lines[Mathf.RoundToInt(pt2)].transform;
                    for (int k = 0; k < 2; k++) {
                        for (int j = 0; j < 2; j++) {
                            map[Mathf.RoundToInt(pt + k - 0.5f + i_visionShifts + (pt2 + j - 0.5f) * i_Map)] = false;
                        }
                    }
                }
            }

            for (int j = i - groundTogether; j < i; j++) {
                int pt1 = 0;
                for (int k = 0; k < i_Map; k++) {
                    if (!map[k + j * i_Map]) {
                        k++;
                        pt1++;
                    }
                }
                // Walls: 2..4 minus blocked cells, only in rows before start+40, using city pieces
                // 18..20 with random quarter turns.
                int toWall = Random.Range(2, 5 - pt1);
                for (int k = 0; k < i_Map; k++) {
                    int rndGenerator = Random.Range(0, i_Map - 1 - k);
                    if (rndGenerator < toWall && j < cityLvlStartId + 40) {
                        toWall--;
                        if (map[k + j * i_Map] && k - i_visionShifts != freeHallID) {                            
                            GameObject wall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                            wall.transform.parent = lines[j].transform;                            
                            map[k + j * i_Map] = false;
                        }
                    }
                    // Coin spots skip the start area and row 359, the row after the city
                    // checkpoint line at 358.5.
                    if (map[k + j * i_Map] && k - i_visionShifts == freeHallID && j > cityLvlStartId + 10 && j != 359) {
                        map2[k + j * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                }
            }
            groundTogether = 0;
            hallCreated = false;
        }

        // A check1 of 50 puts the cable line on rows start+50 and start+51, and the two rows
        // before it become floor if the first half left them empty.
        int check1 = 50;
        if (lines[cityLvlStartId + check1 - 1] == null) { 
            lines[cityLvlStartId + check1 - 1] = Instantiate(so_floor[5], new Vector3(0, 0, cityLvlStartId + check1 - 1), Quaternion.Euler(0, 90, 0));
        }
        if (lines[cityLvlStartId + check1 - 2] == null) {
            lines[cityLvlStartId + check1 - 2] = Instantiate(so_floor[5], new Vector3(0, 0, cityLvlStartId + check1 - 2), Quaternion.Euler(0, 90, 0)); 
        }
        Instantiate(checkPointLine, new Vector3(0, 0, 358.5f), Quaternion.identity);
        // shift is -0.5 or 0.5, moving the line half a column left or right.
        float shift = -0.5f + Random.Range(0, 2);
        lines[cityLvlStartId + check1] = Instantiate(broken_cabel_Line, new Vector3(shift, 0, cityLvlStartId + check1 + 0.5f), Quaternion.identity);
        lines[cityLvlStartId + check1 + 1] = lines[cityLvlStartId + check1];
        // Borders and outer pieces for the four rows around the cable line.
        for (int i = cityLvlStartId + 48; i < cityLvlStartId + 52; i++) {
            GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
            leftBorder.transform.parent = lines[i].transform;
            GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
            rightBorder.transform.parent = lines[i].transform;
            for (int j = 2; j < 8; j++) {
                if (j < 5) {
                    GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                    outerWall.transform.parent = lines[i].transform;
                }
                else {
                    GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                    outerWall.transform.parent = lines[i].transform;
                }
            }
        }
        // Blocks the 2x2 cells under the line. A shift of -0.5 gives columns 3 and 4, and 0.5
        // gives columns 4 and 5, in rows start+50 and start+51.
        for (int k = 0; k < 2; k++) {
            for (int j = 0; j < 2; j++) {
                map[Mathf.RoundToInt(shift + k - 0.5f + i_visionShifts + (cityLvlStartId + check1 + 0.5f + j - 0.5f) * i_Map)] = false;
            }
        }

        // The second half repeats the picker from start+52 to the level end with a fresh budget.
        // Here car segments open with floor 7, all river rows face -90, and plain rows use floor
        // 5.
        count = 50;
        carSegmentChance = Random.Range(5, 7);
        trainSegmentChance = 5;
        road2SegmentChance = 5;
        lightRoadFreeSegmentChance = 5;
        for (int i = cityLvlStartId + 52; i < cityLvlEndId; i++) {            
            int Gen = Random.Range(0, count - (i - cityLvlStartId - 51));
            if (Gen < carSegmentChance) {
                int doubled = 1 - 2 * Random.Range(0, 2);
                lines[i] = Instantiate(so_floor[7], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                    else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
                i++;
                for (int j = i; j < i + carSegmentChance - 2; j++) {
                    lines[j] = Instantiate(so_roads[9], new Vector3(0, -0.1f, j), Quaternion.Euler(0, -90, 0));                    
                    lines[j].GetComponent<LavaRiverController>().direction = doubled;
                    lines[j].transform.parent = WaterLvl.transform;
                    doubled *= -1;
                    lines[j].GetComponent<LavaRiverController>().instantiatePlit();
                }
                i += carSegmentChance - 2;
                lines[i] = Instantiate(so_floor[7], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                carSegmentChance = 0;

                leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    } else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
            }
            else if (Gen < carSegmentChance + trainSegmentChance) {
                lines[i] = Instantiate(so_roads[6], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                trainInstantion(i);
                trainSegmentChance--;
            }
            else if (Gen < carSegmentChance + trainSegmentChance + road2SegmentChance) {
                lines[i] = Instantiate(so_roads[7], new Vector3(0, 0, i + 0.5f), Quaternion.Euler(0, 90, 0));
                lines[i + 1] = lines[i];
                lines[i].GetComponent<CarRoadDoubled>().lineNum = i;
                lines[i].GetComponent<CarRoadDoubled>().lvlController = this;
                i++;
                road2SegmentChance--;
            }
            else if (Gen < carSegmentChance + trainSegmentChance + road2SegmentChance + lightRoadFreeSegmentChance) {
                lines[i] = Instantiate(so_roads[8], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                lightRoadFreeSegmentChance--;
            }
            else {
                lines[i] = Instantiate(so_floor[5], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));

                GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    } else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
            }
        }

        hallCreated = false;
        magicBoxChecked = true;
        freeHallID = 0;

        // Stretch pass for the second half. It places walls only, with no obstacles.
        for (int i = cityLvlStartId + 52; i < cityLvlEndId -1; i++) {
            if (!hallCreated) {
                while (lines[i].tag != "road" && lines[i].tag != "water2" && i < cityLvlEndId - 2) {
                    i++;
                    groundTogether++;
                }
                hallCreated = true;
            }
            if (!magicBoxChecked) {
                freeHallID = Random.Range(-4, 5);
            }
            else magicBoxChecked = false;
            
            for (int j = i - groundTogether; j < i; j++) {
                int pt1 = 0;
                for (int k = 0; k < i_Map; k++) {
                    if (!map[k + j * i_Map]) {
                        k++;
                        pt1++;
                    }
                }                                                
                // Rows with j % 3 == 0 keep the larger count, 3..5 minus blocked cells, and use
                // tall pieces 21..22 facing -90. Other rows redraw 1..3 minus blocked cells of the
                // usual pieces.
                int toWall = Random.Range(3, 6 - pt1);
                bool tallWalls = false;
                if (j % 3 == 0) {
                    tallWalls = true;
                }                
                else toWall = Random.Range(1, 4 - pt1);
                for (int k = 0; k < i_Map; k++) {
                    int rndGenerator = Random.Range(0, i_Map - 1 - k);
                    if (rndGenerator < toWall && j < cityLvlEndId) {
                        toWall--;
                        if (map[k + j * i_Map] && k - i_visionShifts != freeHallID) {
                            int rndFix = 90 * Random.Range(1, 4);
                            GameObject wall;
                            if (tallWalls) {
                                wall = Instantiate(so_environment[Random.Range(21, 23)], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, -90, 0));
                            }
                            else {                                
                                wall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, rndFix, 0));
                            }
                            wall.transform.parent = lines[j].transform;                            
                            map[k + j * i_Map] = false;
                        }
                    }
                    // Coin spots skip row 359.
                    if (map[k + j * i_Map] && k - i_visionShifts == freeHallID && j != 359) {
                        map2[k + j * i_Map] = true;
                        lavaLvlCoinSpots++;
                    }
                }
            }
            groundTogether = 0;
            hallCreated = false;
        }
        // Spreads coin spots sideways the same way, over rows that are neither road nor water2.
        for (int i = cityLvlStartId + 10; i < cityLvlEndId-1; i++) {
            // A row with no marked spot has nothing to spread from.
            int last = 0;
            if (lines[i].tag != "road" && lines[i].tag != "water2") {
                for (int k = 0; k < i_Map; k++) {
                    if (map2[k + i * i_Map]) last = k;
                }
                if (last != i_Map) {
                    for (int k = last + 1; k < i_Map; k++) {
                        if (map[k + i * i_Map] && map2[k - 1 + i * i_Map]) {
                            map2[k + i * i_Map] = true;
                            lavaLvlCoinSpots++;
                        }
                    }
                }
                if (last != 0) {
                    for (int k = last - 1; k > -1; k--) {
                        if (map[k + i * i_Map] && map2[k + 1 + i * i_Map]) {
                            map2[k + i * i_Map] = true;
                            lavaLvlCoinSpots++;
                        }
                    }
                }
            }
        }
        lavaLvlCoinSpotsArray = new int[lavaLvlCoinSpots];
        int lavaLvlSpotsId = 0;
        int check1Last = 0;        
        // Lists spots in row order. check1Last is the index where row 359 begins, which splits the
        // city into two sections.
        for (int i = cityLvlStartId; i < cityLvlEndId-1; i++) {            
            if (i == 359) {
                check1Last = lavaLvlSpotsId;
            }            
            for (int j = 0; j < i_Map; j++) {
                if (map2[j + i * i_Map]) {                    
                    lavaLvlCoinSpotsArray[lavaLvlSpotsId] = j + i * i_Map;
                    lavaLvlSpotsId++;
                }
            }
        }        
        // Twenty coins per section with the same selection sampling, on any level. The first
        // section is skipped once the cityCheck pref is non-zero.
        lavaLvlCoinsCount = 20;
        if (PlayerPrefs.GetInt("cityCheck", 0) == 0) {
            for (int i = 0; i < check1Last; i++) {

                if (Random.Range(i, check1Last) >= check1Last - lavaLvlCoinsCount) {
                    GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                    lavaLvlCoinsCount--;
                    coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
                }
            }
        }
        lavaLvlCoinsCount = 20;
        for (int i = check1Last; i < lavaLvlCoinSpotsArray.Length; i++) {

            if (Random.Range(i, lavaLvlCoinSpotsArray.Length) >= lavaLvlCoinSpotsArray.Length - lavaLvlCoinsCount) {
                GameObject coin = Instantiate(coinPref, new Vector3(lavaLvlCoinSpotsArray[i] % i_Map - i_visionShifts, 0.1f, lavaLvlCoinSpotsArray[i] / i_Map), Quaternion.identity);
                lavaLvlCoinsCount--;
                coin.transform.parent = lines[lavaLvlCoinSpotsArray[i] / i_Map].transform;
            }
        }

        // A tail of 30 floor rows follows the level end, keeping any end row a car segment or
        // double road already filled.
        for (int i = cityLvlEndId; i < cityLvlEndId + 30; i++) {
            bool pt = true;
            if (i == cityLvlEndId && lines[cityLvlEndId] != null) {
                pt = false;
            }
            if (pt) {
                lines[i] = Instantiate(so_floor[5], new Vector3(0, 0, i), Quaternion.Euler(0, 90, 0));
                GameObject leftBorder = Instantiate(so_environment[3], new Vector3(-5f, 0, i), Quaternion.Euler(0, -90, 0));
                leftBorder.transform.parent = lines[i].transform;
                GameObject rightBorder = Instantiate(so_environment[3], new Vector3(5f, 0, i), Quaternion.Euler(0, 90, 0));
                rightBorder.transform.parent = lines[i].transform;
                for (int j = 2; j < 8; j++) {
                    if (j < 5) {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(-3 - j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                    else {
                        GameObject outerWall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(j, 0, i), Quaternion.Euler(0, -90 * Random.Range(1, 5), 0));
                        outerWall.transform.parent = lines[i].transform;
                    }
                }
            }
        }

        // A row of tall pieces across x -4..4 at z 425 blocks every cell of row 425.
        for (int i = -4; i < 5; i++) {
            Instantiate(so_environment[Random.Range(21, 23)], new Vector3(i, 0, 425), Quaternion.Euler(0, -90, 0));
            if (i > -5 && i < 5) 
                map[i + i_visionShifts + 425 * i_Map] = false;
        }
        // Two wall passes over the tail with the open column at x 0. Walls go only in the first
        // three rows of the first ten, and across all of the second ten.
        for (int i = cityLvlEndId; i < cityLvlEndId + 10; i++) {
            bool hallCreated1 = false;
            if (!hallCreated1) {
                while (lines[i].tag != "road" && lines[i].tag != "water2" && i < cityLvlEndId + 5) {
                    i++;
                    groundTogether++;
                }
                hallCreated = true;
            }
            freeHallID = 0;
            for (int j = i - groundTogether; j < i; j++) {
                int pt1 = 0;
                for (int k = 0; k < i_Map; k++) {
                    if (!map[k + j * i_Map]) {
                        k++;
                        pt1++;
                    }
                }
                int toWall = 0;
                if (j % 3 == 0) {
                    toWall = Random.Range(3, 6 - pt1);
                }
                else toWall = Random.Range(1, 4 - pt1);
                for (int k = 0; k < i_Map; k++) {
                    int rndGenerator = Random.Range(0, i_Map - 1 - k);
                    if (rndGenerator < toWall && j < cityLvlEndId + 3) {
                        toWall--;
                        if (map[k + j * i_Map] && k - i_visionShifts != freeHallID) {
                            int rndFix = 90 * Random.Range(1, 4);
                            GameObject wall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, rndFix, 0));                            
                            wall.transform.parent = lines[j].transform;                            
                            map[k + j * i_Map] = false;
                        }
                    }
                }
            }
            groundTogether = 0;
            hallCreated = false;
        }
        for (int i = cityLvlEndId + 10; i < cityLvlEndId + 20; i++) {
            bool hallCreated1 = false;
            if (!hallCreated1) {
                while (lines[i].tag != "road" && lines[i].tag != "water2" && i < cityLvlEndId + 15) {
                    i++;
                    groundTogether++;
                }
                hallCreated = true;
            }
            freeHallID = 0;
            for (int j = i - groundTogether; j < i; j++) {
                int pt1 = 0;
                for (int k = 0; k < i_Map; k++) {
                    if (!map[k + j * i_Map]) {
                        k++;
                        pt1++;
                    }
                }
                int toWall = 0;
                if (j % 3 == 0) {
                    toWall = Random.Range(3, 6 - pt1);
                }
                else toWall = Random.Range(1, 4 - pt1);
                for (int k = 0; k < i_Map; k++) {
                    int rndGenerator = Random.Range(0, i_Map - 1 - k);
                    if (rndGenerator < toWall && j < cityLvlEndId + 20) {
                        toWall--;
                        if (map[k + j * i_Map] && k - i_visionShifts != freeHallID) {
                            int rndFix = 90 * Random.Range(1, 4);
                            GameObject wall = Instantiate(so_environment[Random.Range(18, 21)], new Vector3(k - i_visionShifts, 0, j), Quaternion.Euler(0, rndFix, 0));
                            wall.transform.parent = lines[j].transform;
                            
                            map[k + j * i_Map] = false;
                        }
                    }
                }
            }
            groundTogether = 0;
            hallCreated = false;
        }
    }    

    /// <summary>
    /// Cycles the shared water material through the loaded frames, one per textureChangeDelay,
    /// wrapping from 80 back to 0. It stops after the current wait once waterLvlOn is false.
    /// </summary>
    public IEnumerator waterTextureChanger() {
        int i = 0;
        while (waterLvlOn) {
            yield return new WaitForSeconds(textureChangeDelay);
            waterMaterial.mainTexture = waterTextures[i];
            i++;
            i %= waterTextures.Length;
        }
    }

    public void Update() {
        // Lava and water scroll by the same offset, one texture unit per second along v.
        textureLavaOffset += Vector2.up * Time.deltaTime;
        lavaTextureMaterial.SetTextureOffset("_MainTex", textureLavaOffset);
        waterTextureMaterial.SetTextureOffset("_MainTex", textureLavaOffset);
        if (Input.GetKeyDown(KeyCode.I))
        {
            ScreenCapture.CaptureScreenshot("SomeLevel");
        }
    }
}
