// Level ends, story, rocket, final, next level, the magic box and the cat in the gameplay scene as the start program
// builds it: the player placed through its fields and hopped by keys, the panels' buttons pressed through onClick; the
// magic box's and the cat's clips play through the Animator.
// Then the rules they rest on: chapters' pages, the no-more key, the woken cat.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

public class StoryTests
{
    static CameraFollow Cam => GameObject.Find("Main Camera").GetComponent<CameraFollow>();
    static GameObject Panel(int i) => Lvl.stotyTellingPanels[i];
    /// <summary>
    /// The true argument also finds a TextShower on an inactive child, so a panel's shower can be
    /// reached before it is shown.
    /// </summary>
    static TextShower Shower(int i) => Panel(i).GetComponentInChildren<TextShower>(true);
    /// <summary>
    /// Returns the first live component of type T that is active and enabled; this throws if there
    /// is none.
    /// </summary>
    static T Find<T>() where T : Behaviour => Engine.Live().Select(g => g.GetComponent<T>()).First(c => c != null && c.isActiveAndEnabled);
    static void Place(float x, float z)
    {
        TestScenes.Place(x, z);
        // The player's transform and Pc.nextPosition are both set, so the controller's next target
        // is the spot just placed.
        Pc.nextPosition = new Vector3(x, 0f, z);
    }

    /// <summary>
    /// Steps at most frames frames, stopping early once done holds, then asserts it; this fails if
    /// the condition is never reached.
    /// </summary>
    static void Until(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            TestScenes.Step();
        }
        Assert.True(done());
    }

    static void Click(GameObject on, string name)
    {
        on.GetComponentsInChildren<Button>().First(b => b.name == name).onClick.Invoke();
        TestScenes.Step(2);
    }

    /// <summary>
    /// Expects the shower's text to become the concatenation of strings from index from up to but
    /// not including to; for example Page(1, 6, 8) waits for strings 6 and 7 joined.
    /// </summary>
    static void Page(int panel, int from, int to)
    {
        string page = string.Concat(Shower(panel).strings.Skip(from).Take(to - from));
        Until(() => Shower(panel).ownText.text == page);
    }

    [Fact]
    public void PastZ112_5LevelOneBeginsWithItsPanel()
    {
        Assert.Equal("", LoadPlaying());
        // Starting at z 112, one UpArrow hop crosses z 112.5 into level 1; the 3 coins collected
        // so far are saved under level 0's key and the counter is reset to 0.
        Place(0f, 112f);
        Lvl.currentLvlCollectedCoins = 3;
        Key(KeyCode.UpArrow);
        Assert.True(Panel(1).activeSelf && !Pc.inputEnabled && Lvl.currentLvl == 1 && Lvl.currentLvlCollectedCoins == 0);
        Assert.True(PlayerPrefs.GetInt("currentLvl") == 1 && PlayerPrefs.GetInt("currentLvlCollectedCoins0") == 3);
        // While a story panel is open the camera zooms to camZoomSize; closing the panel brings it
        // back to camNormalSize.
        Until(() => Cam.mainCam.orthographicSize == Cam.camZoomSize);
        Page(1, 6, 8);
        Click(Panel(1), "storyContinueButton");
        Page(1, 9, 10);
        Click(Panel(1), "storyContinueButton");
        Assert.True(!Panel(1).activeSelf && Pc.inputEnabled);
    }

    [Fact]
    public void TheIntroTypesItsChapterContinuePagesAndClosesIt()
    {
        Assert.Equal("", TestScenes.Load(1));
        Assert.True(Panel(0).activeSelf && Cam.mainCam.orthographicSize == 2.5f);
        // The intro chapter types strings 0 to 2, then 3 to 4, then 5; the third Continue closes
        // it, opens the tutorial panel and gives input back.
        Page(0, 0, 3);
        Click(Panel(0), "storyContinueButton");
        Page(0, 3, 5);
        Click(Panel(0), "storyContinueButton");
        Page(0, 5, 6);
        Click(Panel(0), "storyContinueButton");
        Assert.True(!Panel(0).activeSelf && Pc.tutorialPanel.activeSelf && Pc.inputEnabled);
        Until(() => Cam.mainCam.orthographicSize == Cam.camNormalSize);
        Assert.Equal(0, PlayerPrefs.GetInt("storyTellingPanel0"));
    }

    [Theory]
    [InlineData(1, 207, 220f, 2)]
    [InlineData(2, 294, 315f, 3)]
    public void TheQiwiCoinFliesThePlayerToTheNextLevel(int level, int from, float to, int next)
    {
        Assert.Equal("", LoadPlaying(("currentLvl", level), ("storyTellingPanel" + level, 1)));
        // The coin is picked by its rounded z, and Single asserts there is exactly one coin at
        // that z.
        qiwiCoinCollect coin = Engine.Live().Select(g => g.GetComponent<qiwiCoinCollect>()).Single(c => c != null && Mathf.RoundToInt(c.transform.position.z) == from);
        Place(Mathf.RoundToInt(coin.transform.position.x), from);
        Until(() => Panel(next).activeSelf, 400);
        // coin == null uses the engine's destroyed-object comparison, so this asserts that
        // collecting the coin destroyed it.
        Assert.True(PlayerPrefs.GetInt("currentLvl") == next && Lvl.currentLvl == next && coin == null);
        Until(() => !Pc.rocketEngineGo.activeSelf);
        Assert.Equal(to, Pc.transform.position.z);
    }

    [Fact]
    public void TheFinalCoinsLastPageFliesTo417TheFinalPanelsButtonWrapsToLevel0()
    {
        Assert.Equal("", LoadPlaying(("currentLvl", 3), ("storyTellingPanel3", 1), ("currentLvlCollectedCoins3", 7)));
        GameObject bird = Find<FinalQiwiCoin>().qiwiBird;
        Place(0f, 414f);
        Key(KeyCode.UpArrow);
        Assert.True(Panel(4).activeSelf && !Pc.inputEnabled && PlayerPrefs.GetInt("final") == 1);
        // Unlike the earlier chapters, the final chapter has no no-more button, so it cannot be
        // skipped.
        Assert.DoesNotContain(Panel(4).GetComponentsInChildren<Button>(true), b => b.name == "storyTellingNoMoreButton");
        Page(4, 23, 26);
        Click(Panel(4), "storyContinueButton");
        Assert.True(!Panel(4).activeSelf && bird.activeSelf);
        // The flight to the final panel takes more frames than other waits, hence the limit of
        // 1500; the player ends near z 417 (checked to one decimal place) with every mesh hidden.
        Until(() => Lvl.finalPanel.activeSelf, 1500);
        Assert.Equal(417f, Pc.transform.position.z, 1);
        Assert.All(Pc.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        // Both final texts begin with the 7 coins seeded in the prefs for level 3.
        Assert.Equal("7Р₽", Lvl.coinFinalText.text);
        Assert.Equal("7+500", Lvl.coinFinalText2.text);
        Click(Lvl.finalPanel, "nextLvlButton");
        // The next-level button on the last level sets currentLvl back to 0 and puts the player at
        // z 15.
        Assert.True(PlayerPrefs.GetInt("currentLvl") == 0 && Pc.transform.position.z == 15f);
    }

    [Fact]
    public void MoreThanTenPressesLoadTheNextLevel()
    {
        Assert.Equal("", LoadPlaying(("currentLvl", 1), ("storyTellingPanel1", 1)));
        // Ten presses of the hidden button leave the level unchanged; the eleventh moves the game
        // on to level 2 at z 220.
        for (int i = 0; i < 10; i++)
        {
            Click(GameObject.Find("Canvas"), "hiddenButton");
        }
        Assert.Equal(1, PlayerPrefs.GetInt("currentLvl"));
        Click(GameObject.Find("Canvas"), "hiddenButton");
        Assert.True(PlayerPrefs.GetInt("currentLvl") == 2 && Pc.transform.position.z == 220f);
    }

    [Fact]
    public void TheBumpedBoxBringsOutItsEggWhichGivesTenOnceAndWakesTheCat()
    {
        Assert.Equal("", LoadPlaying());
        MagicBox box = Lvl.magicBox.GetComponent<MagicBox>();
        // The box's map id is a cell in rows nine cells wide, with x centred by subtracting 4; for
        // example id 40 gives x 0 and z 4.
        int x = Lvl.magicBoxMapId % 9 - 4, z = Lvl.magicBoxMapId / 9;
        Place(x + 1, z);
        // Only the five map lines from two rows behind to two rows ahead of the box are switched
        // on, so the cells around the box are live for the hop.
        Array.ForEach(Lvl.lines.Skip(z - 2).Take(5).ToArray(), l => l.SetActive(true));
        Key(KeyCode.LeftArrow);
        Assert.True(box.GetComponent<Animator>().currentState == "magicBoxAnimation" && box.GetComponent<AudioSource>().isPlaying);
        // The player stays at x + 1 after hopping left into the box, and the cat is still inactive
        // until the egg is taken.
        Assert.True(!Lvl.catZalupa.gameObject.activeSelf && Pc.transform.position == new Vector3(x + 1, 0f, z));
        TestScenes.Step(90);
        // The expected total is the current coins plus the egg's 10 plus any ordinary coin on the
        // cell the DownArrow hop lands on, at x + 1 and z - 1.
        int coins = Lvl.coins + 10 + Engine.Live().Count(g => g.GetComponent<coinCollect>() != null && g.transform.position.x == x + 1 && Mathf.RoundToInt(g.transform.position.z) == z - 1);
        Key(KeyCode.DownArrow);
        Assert.True(Lvl.coins == coins && PlayerPrefs.GetInt("magicBoxCollected") == 1 && Lvl.catZalupa.gameObject.activeSelf);
        TestScenes.Step(70);
        // Seventy frames later the box is destroyed and the count is unchanged, so the egg gave
        // its 10 only once.
        Assert.True(box == null && Lvl.coins == coins);
        Engine.LoadNow(1);
        TestScenes.Step();
        // After a reload the box stays gone, 10 coins remain, and the cat starts awake, all
        // following from the stored "magicBoxCollected" pref.
        Assert.True(Lvl.magicBox == null && Lvl.coins == 10 && Lvl.catZalupa.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(3, 3)]
    public void EachLaterChapterClosesAfterItsPages(int level, int pages)
    {
        Assert.Equal("", LoadPlaying(("currentLvl", level)));
        for (int i = 0; i < pages; i++)
        {
            Assert.True(Panel(level).activeSelf, "page " + i);
            // Each page must show some text before Continue is pressed; for levels 2 and 3 the
            // third press closes the panel.
            Until(() => Shower(level).ownText.text.Length > 0);
            Click(Panel(level), "storyContinueButton");
        }
        Assert.False(Panel(level).activeSelf);
    }

    [Fact]
    public void NoMoreClosesThePanelAndRecordsItsKeySoItStaysClosed()
    {
        Assert.Equal("", LoadPlaying(("currentLvl", 2)));
        // No-more stores 1 under this chapter's "storyTellingPanel" key, so after a reload the
        // panel stays closed and the camera starts at normal size.
        Click(Panel(2), "storyTellingNoMoreButton");
        Assert.True(!Panel(2).activeSelf && PlayerPrefs.GetInt("storyTellingPanel2") == 1 && Pc.inputEnabled);
        Until(() => Cam.mainCam.orthographicSize == Cam.camNormalSize);
        Engine.LoadNow(1);
        TestScenes.Step();
        Assert.True(!Panel(2).activeSelf && Cam.mainCam.orthographicSize == Cam.camNormalSize);
    }

    [Fact]
    public void TheWokenCatRunsFrom115AlongThePathAndTheQiwiCoinStopsIt()
    {
        // Seeding "magicBoxCollected" wakes the cat at load; the two UpArrow hops bring the player
        // into its sight.
        Assert.Equal("", LoadPlaying(("currentLvl", 1), ("storyTellingPanel1", 1), ("magicBoxCollected", 1)));
        CatZalupaScript cat = Lvl.catZalupa;
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        Assert.True(cat.seePlayer && cat.anim.currentState == "seePlayer" && !cat.run);
        Until(() => cat.run, 40);
        Key(KeyCode.UpArrow);
        // Once running, the cat follows its path; the last path point is (0, 0, 116), which it
        // reaches with x above -0.9 within 40 frames.
        Until(() => cat.transform.position.x > -0.9f, 40);
        Assert.True(cat.transform.position.z == 116f && cat.points.Last() == new Vector3(0f, 0f, 116f));
        // Placing the player at z 207, where level 1's coin lies, stops the cat: it goes idle, its
        // collider is turned off, and it stays put.
        Place(0f, 207f);
        TestScenes.Step(2);
        Vector3 stopped = cat.transform.position;
        Assert.True(cat.playerCatched && !cat.run && cat.anim.currentState == "idle" && !cat.GetComponentInChildren<BoxCollider>().enabled);
        TestScenes.Step(60);
        Assert.Equal(stopped, cat.transform.position);
        // Within 550 more frames the stopped cat destroys itself, so the reference compares equal
        // to null.
        TestScenes.Step(550);
        Assert.True(cat == null);
    }

    [Fact]
    public void TheCatBlowsACarAway()
    {
        Assert.Equal("", LoadPlaying(("currentLvl", 1), ("storyTellingPanel1", 1), ("magicBoxCollected", 1)));
        objectMover car = Find<objectMover>();
        // Putting the cat right on a moving car marks the car for destruction, stops its movement
        // and hands it to physics by making its rigidbody non-kinematic.
        Lvl.catZalupa.transform.position = car.transform.position;
        TestScenes.Step(2);
        Assert.True(car.destroy && !car.enableMove && !car.GetComponent<Rigidbody>().isKinematic);
    }
}
