// Hops, the tutorial, rivers, coins, checkpoints, restart and pause in the gameplay scene as the start program builds
// it: keys, the control buttons' pointer events and the panels' buttons; where the level is random the player is placed
// through its fields.
using System.Linq;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

/// <summary>
/// Plays the gameplay scene through inputs and checks hops, the tutorial, river plates, coins,
/// checkpoints, restart, pause and drowning. Free reads the 9-column map, At asserts an exact
/// player position, Touch presses and releases a control button's PointerEvents with a pointer
/// shift of dx between the two, and Click invokes the button of the first active object with that
/// name. Where the layout is random, RiverAhead and row searches pick suitable rows before the
/// player is placed.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// x runs from -4 to 4 and z is the row; (-4, 1) reads index 0 + 4 + 9 - 4 = 9.
    /// </summary>
    static bool Free(int x, int z) => Lvl.map[x + 4 + z * 9];
    /// <summary>
    /// Exact equality, with y fixed at 0, so a player still in mid-hop fails.
    /// </summary>
    static void At(float x, float z) => Assert.True(Pc.transform.position == new Vector3(x, 0f, z), "player at " + Pc.transform.position);

    static void Touch(string button, float dx)
    {
        PointerEvents p = GameObject.Find(button).GetComponent<PointerEvents>();
        // dx 0 makes a tap and dx 300 a swipe; the pointer is set before each down and each up,
        // one frame is stepped between them, and 20 frames follow the release.
        Engine.SetPointer(new Vector3(500f, 900f, 0f));
        p.down();
        TestScenes.Step();
        Engine.SetPointer(new Vector3(500f + dx, 900f, 0f));
        p.up();
        TestScenes.Step(20);
    }

    static void Click(string name)
    {
        // Only objects active in the hierarchy match, so a same-named button on a hidden panel is
        // skipped; First throws if none is active. The two frames after the click let it take
        // effect.
        Engine.Live().First(g => g.name == name && g.activeInHierarchy).GetComponent<Button>().onClick.Invoke();
        TestScenes.Step(2);
    }

    // A river row with a floor row before it, and a free cell there to hop from.
    static (int x, int z) RiverAhead(int from, string tag)
    {
        // Looks through 100 rows from from for a row with the tag whose preceding row is floor and
        // has a free cell; it returns that cell's x and the river row's z.
        int z = Enumerable.Range(from, 100).First(r => Lvl.lines[r].CompareTag(tag) && Lvl.lines[r - 1].CompareTag("floor")
            && Enumerable.Range(-4, 9).Any(x => Free(x, r - 1)));
        return (Enumerable.Range(-4, 9).First(x => Free(x, z - 1)), z);
    }

    [Fact]
    public void KeysTapAndSwipeHopTheFifthFlipsAndTheCameraFollows()
    {
        Assert.Equal("", LoadPlaying());
        Place(0f, 5f);
        // A tap, then a swipe, then UpArrow held for 30 frames, with y scale below 0.9 checked
        // while the key is held.
        Touch("ControlButton", 0f);
        Touch("ControlButton", 300f);
        Engine.PressKey(KeyCode.UpArrow);
        TestScenes.Step(30);
        Assert.True(Pc.transform.localScale.y < 0.9f);
        Engine.ReleaseKey(KeyCode.UpArrow);
        TestScenes.Step(20);
        Key(KeyCode.UpArrow);
        // Those moves and one more press, starting from (0, 5), must end at (1, 8), without a
        // salto yet.
        At(1f, 8f);
        Assert.False(Pc.salto);
        Key(KeyCode.UpArrow, 6);
        // This input must set salto and tilt the rotation point by more than 10 degrees, and 30
        // frames later the player stands one row further, at z 9.
        Assert.True(Pc.salto && Pc.rotationPointPlayer.localRotation.eulerAngles.x > 10f);
        TestScenes.Step(30);
        At(1f, 9f);
        // Reaching z 9 must activate row 28, bring leftBorder to z 9, put cameraFollowPoint at
        // (3.2, 5, 4) and the camera at z 4 to one decimal.
        Assert.True(Lvl.lines[28].activeSelf && GameObject.Find("leftBorder").transform.position.z == 9f);
        Assert.True(GameObject.Find("cameraFollowPoint").transform.position == new Vector3(3.2f, 5f, 4f));
        Assert.Equal(4f, GameObject.Find("Main Camera").transform.position.z, 1);
        Key(KeyCode.DownArrow);
        // Hopping back to z 8 must deactivate row 28 again.
        Assert.False(Pc.transform.position.z != 8f || Lvl.lines[28].activeSelf);
    }

    [Fact]
    public void FirstLaunchTutorialTapThenSwipe()
    {
        Assert.Equal("", TestScenes.Load(1));
        // With no prefs given, the player starts at z 5 and the normal ControlButton does not
        // exist yet.
        Assert.True(Pc.transform.position.z == 5f && GameObject.Find("ControlButton") == null);
        Click("storyTellingNoMoreButton");
        GameObject finger = GameObject.Find("fingerTutorial"), arrows = Engine.Live().First(g => g.name == "arrowsTutorial");
        Assert.True(finger.activeInHierarchy && !arrows.activeSelf);
        Touch("ControlButtonTutorial", 0f);
        // The tap must hide the finger and show the arrows; the swipe must end the tutorial, store
        // a FirstPlay other than 1 and move the player to (1, 6).
        Assert.True(!finger.activeSelf && arrows.activeInHierarchy);
        Touch("ControlButtonTutorial", 300f);
        Assert.False(arrows.activeSelf || Pc.tutorialPanel.activeSelf || PlayerPrefs.GetInt("FirstPlay", 1) == 1);
        At(1f, 6f);
    }

    [Fact]
    public void APlateCarriesAndDipsAndPastFiveEndsTheRun()
    {
        Assert.Equal("", LoadPlaying());
        (int x, int z) = RiverAhead(16, "water");
        Place(x, z - 1);
        LavaRiverController river = Lvl.lines[z].GetComponent<LavaRiverController>();
        Transform first = river.plits[0].transform;
        // The first plate is set back along the river velocity by the hop's flightTime, so it
        // reaches column x as the player lands; with vel.x 2 and flightTime 0.25 it starts at x -
        // 0.5.
        first.position = new Vector3(x - river.vel.x * Pc.flightTime, first.position.y, z);
        Key(KeyCode.UpArrow, 1);
        LavaRiverPlita plate = Pc.currentPlit;
        Assert.Contains(plate, river.plits);
        float dip = 0f;
        for (int i = 0; i < 30; i++)
        {
            TestScenes.Step();
            // The lowest height of the plate relative to its row over 30 frames; it must sink
            // below -0.01 while the player stays on its x.
            dip = Mathf.Min(dip, plate.transform.position.y - Lvl.lines[z].transform.position.y);
        }
        Assert.True(dip < -0.01f && Pc.transform.position.x == plate.transform.position.x);
        // Up to 900 frames are allowed for the plate to carry the player more than 5 units to the
        // side, which must end in the wasted panel.
        for (int i = 0; i < 900 && !Lvl.wastedPanel.activeSelf; i++)
        {
            TestScenes.Step();
        }
        Assert.True(Lvl.wastedPanel.activeSelf && Mathf.Abs(Pc.transform.position.x) > 5f);
    }

    [Fact]
    public void ACoinRaisesTheCounterAndGoes()
    {
        Assert.Equal("", TestScenes.Load(1));
        coinCollect coin = Engine.Live().Select(g => g.GetComponent<coinCollect>()).First(c => c != null);
        // The coin is reparented to row 6 and placed at (0, 0.1, 6), right in front of the
        // player's first hop.
        coin.parentGO.transform.SetParent(Lvl.lines[6].transform);
        coin.parentGO.transform.position = new Vector3(0f, 0.1f, 6f);
        Key(KeyCode.UpArrow);
        // The counter text wraps the collected count in a colour tag before the total of 100.
        Assert.Equal("<color=#ffe200>1/</color>100", GameObject.Find("coinText").GetComponent<Text>().text);
        Assert.True(Lvl.coins == 1 && Lvl.currentLvlCollectedCoins == 1 && coin.syst.isPlaying);
        Assert.True(GameObject.Find("CoinCollect").GetComponent<AudioSource>().isPlaying);
        TestScenes.Step(40);
        // 40 frames after pickup the coin's parent object must be destroyed.
        Assert.True(coin.parentGO == null);
    }

    [Fact]
    public void CrossingACheckpointSavesItAndTheNextLoadStartsThere()
    {
        Assert.Equal("", LoadPlaying());
        // A column free on both rows 49 and 50, so a single hop crosses the checkpoint line at
        // 49.5.
        Place(Enumerable.Range(-4, 9).First(i => Free(i, 49) && Free(i, 50)), 49f);
        // Row 35 is switched on here so that turning it off after the crossing can be observed.
        Lvl.lines[35].SetActive(true);
        Lvl.currentLvlCollectedCoins = 4;
        CheckPointLineCollorer line = Engine.Live().Select(g => g.GetComponent<CheckPointLineCollorer>()).First(c => c != null && c.transform.position.z == 49.5f);
        Key(KeyCode.UpArrow);
        // Level 0's checkpoint is stored as lavaCheck, with the coin count saved under a key
        // ending in 0.
        Assert.True(PlayerPrefs.GetInt("lavaCheck") == 1 && PlayerPrefs.GetInt("currentLvlCollectedCoins0") == 4);
        Assert.Equal(line.colors[3], line.c_image.color);
        Assert.True(Lvl.lines[69].activeSelf && !Lvl.lines[35].activeSelf);
        // Reloading scene 1 must start the player at z 50 with the 4 saved coins.
        Engine.LoadNow(1);
        TestScenes.Step();
        Assert.True(Pc.transform.position.z == 50f && Lvl.coins == 4);
    }

    [Fact]
    public void RestartAtTheCheckpointRestartTheLevelAndBackToTheMenu()
    {
        Assert.Equal("", LoadPlaying(("lavaCheck", 1), ("currentLvlCollectedCoins0", 4)));
        // wastedmth ends the run, and 60 frames pass before the restart button is clicked.
        Pc.wastedmth();
        TestScenes.Step(60);
        Click("restartButton");
        Assert.True(Pc.transform.position.z == 50f && Lvl.coins == 4);
        Pc.wastedmth();
        TestScenes.Step(60);
        Click("restartCurrentButton");
        Assert.True(Pc.transform.position.z == 15f && Lvl.coins == 0);
        // GetInt defaults to 9, so a sum of 0 means both keys are stored as 0 rather than deleted.
        Assert.Equal(0, PlayerPrefs.GetInt("lavaCheck", 9) + PlayerPrefs.GetInt("currentLvlCollectedCoins0", 9));
        Click("pauseButton");
        Click("menuButton");
        // The menu button must load scene 0 and undo the pause's timeScale and audio pause.
        Assert.True(Engine.ActiveScene == 0 && Time.timeScale == 1f && !AudioListener.pause);
    }

    [Fact]
    public void PauseStopsTimeAndSoundAndContinueResumes()
    {
        Assert.Equal("", LoadPlaying());
        Transform plate = Lvl.lines[RiverAhead(16, "water").z].GetComponent<LavaRiverController>().plits[0].transform;
        Assert.Null(GameObject.Find("pausePanel"));
        Click("pauseButton");
        float at = plate.position.x;
        TestScenes.Step(30);
        // While paused, the plate must not move for 30 frames and the pause button must be gone;
        // after continue, the plate must move again.
        Assert.True(Time.timeScale == 0f && AudioListener.pause && plate.position.x == at && GameObject.Find("pauseButton") == null);
        Click("continueButton");
        TestScenes.Step(30);
        Assert.True(Time.timeScale == 1f && !AudioListener.pause && plate.position.x != at && GameObject.Find("pausePanel") == null);
    }

    [Fact]
    public void ABlockedCellRefusesTheMove()
    {
        Assert.Equal("", LoadPlaying());
        // A floor row followed by another floor row, where some column is free but blocked on the
        // next row.
        int z = Enumerable.Range(16, 80).First(r => Lvl.lines[r].CompareTag("floor") && Lvl.lines[r + 1].CompareTag("floor")
            && Enumerable.Range(-4, 9).Any(x => Free(x, r) && !Free(x, r + 1)));
        int x = Enumerable.Range(-4, 9).First(i => Free(i, z) && !Free(i, z + 1));
        Place(x, z);
        Key(KeyCode.UpArrow);
        At(x, z);
        // The refused hop must leave both the position and playerNextMapPosition on the starting
        // cell.
        Assert.True(Pc.playerNextMapPosition == new Vector3(x, 0f, z));
    }

    [Theory]
    [InlineData(0, 16, "water", "explodeSound")]
    [InlineData(3, 316, "water2", "splashSound2")]
    public void ARiverMissDrownsWithSoundShakeAndTheWastedPanel(int level, int from, string tag, string sound)
    {
        LoadPlaying(("currentLvl", level));
        (int x, int z) = RiverAhead(from, tag);
        Place(x, z - 1);
        foreach (LavaRiverPlita p in Lvl.lines[z].GetComponent<LavaRiverController>().plits)
        {
            // Every plate is moved 10 units past x so that the hop lands in the river; for
            // typePlatform 1 the plate's parent is moved instead.
            Transform t = p.typePlatform == 1 ? p.transform.parent : p.transform;
            t.position = new Vector3(x + 10f, t.position.y, t.position.z);
        }
        Key(KeyCode.UpArrow);
        Assert.True(Pc.drowned && GameObject.Find(sound).GetComponent<AudioSource>().isPlaying);
        // The drowning must sound, and the lens must be off its rest offset on that same frame.
        Assert.True(CameraShaker.Instance.transform.localPosition != CameraShaker.Instance.RestPositionOffset);
        TestScenes.Step(60);
        Assert.True(Lvl.wastedPanel.activeSelf);
    }

    [Theory]
    [InlineData(1, 150f, "sandCheck")]
    [InlineData(2, 0f, "waterCheck")]
    [InlineData(3, 359f, "cityCheck")]
    public void CheckpointsOfLaterLevelsSaveAndTheNextLoadStartsThere(int level, float z, string key)
    {
        LoadPlaying(("currentLvl", level));
        Lvl.currentLvlCollectedCoins = 3;
        // For level 2 the test passes z 0, and the checkpoint row is then read from
        // checkPointsFreeHallIDs[4]; the player is set there directly, and one step must save the
        // level's key and its 3 coins.
        Pc.ownTransform.position = new Vector3(0f, 0f, z > 0f ? z : Lvl.checkPointsFreeHallIDs[4]);
        TestScenes.Step();
        Assert.True(PlayerPrefs.GetInt(key) == 1 && PlayerPrefs.GetInt("currentLvlCollectedCoins" + level) == 3);
        Engine.LoadNow(1);
        TestScenes.Step();
        Assert.Equal(z > 0f ? z : Lvl.checkPointsFreeHallIDs[4], Pc.transform.position.z);
        Assert.Equal(3, Lvl.coins);
    }

    [Theory]
    [InlineData(1, "sandCheck", 113f)]
    [InlineData(2, "waterCheck", 220f)]
    [InlineData(3, "cityCheck", 315f)]
    public void RestartCurrentClearsOnlyThatLevelsCheckpointAndCoins(int level, string key, float startZ)
    {
        // final 1 and lavaCheck 2 are preset so the test can show that only this level's keys are
        // cleared, except that level 3 also resets final to 0.
        LoadPlaying(("currentLvl", level), (key, 1), ("currentLvlCollectedCoins" + level, 5), ("final", 1), ("lavaCheck", 2));
        Click("pauseButton");
        Click("restartCurrentButton");
        Assert.Equal(0, PlayerPrefs.GetInt(key, 9) + PlayerPrefs.GetInt("currentLvlCollectedCoins" + level, 9));
        Assert.True(PlayerPrefs.GetInt("final") == (level == 3 ? 0 : 1) && PlayerPrefs.GetInt("lavaCheck") == 2);
        // After restarting, the player must stand at the level's own start row.
        Assert.Equal(startZ, Pc.transform.position.z);
    }
}
