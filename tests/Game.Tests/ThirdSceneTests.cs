// Screenshots, the texture download and the third scene's pieces, through the scenes as the start program builds them.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using StbImageSharp;
using UnityEngine;
using Xunit;

public class ThirdSceneTests
{
    /// <summary>
    /// Each test uses this temp folder as the game's data path, so screenshots and downloads land
    /// where the asserts look.
    /// </summary>
    static readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-data");

    /// <summary>
    /// Points the game at the folder through UNITY_DATA_PATH and deletes anything left there by an
    /// earlier run, so file counts and existence checks start from empty.
    /// </summary>
    static void FreshData()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

    static ImageResult Png(string path)
    {
        // Decodes to four bytes per pixel, so Data[0] is the red value of the first pixel.
        return ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
    }

    [Fact]
    public void ScreenshotsAreScreenSizedPngs()
    {
        FreshData();
        // These two screenshot files are written in the working directory; deleting them first
        // means the asserts below read files from this run.
        File.Delete("RocketCityScreen");
        File.Delete("SomeLevel");
        Assert.Equal("", TestScenes.Load(2));
        TestScenes.Key(KeyCode.S, 1);
        // The S key in scene 2 writes exactly one dated 1080x1920 PNG under Screenshots; Single
        // fails if there is none or more than one.
        string v2 = Assert.Single(Directory.GetFiles(data + "/Screenshots", "screen_1080x1920_*.png"));
        TestScenes.Load(1);
        TestScenes.Key(KeyCode.I, 1);
        foreach (string shot in new[] { v2, "RocketCityScreen", "SomeLevel" })
        {
            ImageResult image = Png(shot);
            Assert.Equal((1080, 1920), (image.Width, image.Height));
            Assert.Equal(0, image.Data[0]);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DownloadedTextureIsWrittenAgain(bool http)
    {
        string source = Path.Combine(Path.GetTempPath(), "game-tests-tex.png");
        byte[] red = { 255, 0, 0, 255, 0, 0, 255, 255 };
        using (FileStream f = File.Create(source))
        {
            new StbImageWriteSharp.ImageWriter().WritePng(red, 2, 1, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, f);
        }
        // Without http the texture URL is a file URI to the PNG just written; with http a
        // one-request listener serves the same bytes.
        string url = new Uri(source).AbsoluteUri;
        HttpListener server = new HttpListener();
        if (http)
        {
            // The port is 40000 plus the process id modulo 20000, so it always falls between 40000
            // and 59999.
            url = "http://127.0.0.1:" + (40000 + Environment.ProcessId % 20000) + "/tex.png";
            server.Prefixes.Add(url.Replace("tex.png", ""));
            server.Start();
            server.BeginGetContext(r =>
            {
                HttpListenerResponse response = server.EndGetContext(r).Response;
                response.Close(File.ReadAllBytes(source), false);
            }, null);
        }
        FreshData();
        Environment.SetEnvironmentVariable("TEXTURE_URL", url);
        string written = data + "/downloadedTexture.png";
        TestScenes.Load(2);
        // The variable is cleared right after the load, so later tests loading scene 2 do not
        // start a download.
        Environment.SetEnvironmentVariable("TEXTURE_URL", null);
        // Waits up to 200 rounds of 10 ms plus one frame each for the download to be written.
        for (int i = 0; i < 200 && !File.Exists(written); i++)
        {
            Thread.Sleep(10);
            TestScenes.Step();
        }
        server.Close();
        ImageResult image = Png(written);
        Assert.Equal((2, 1), (image.Width, image.Height));
        // The written file must decode to exactly the source pixels, so the texture is saved
        // without resizing or any change of colour.
        Assert.Equal(red, image.Data);
    }

    [Fact]
    public void PiecesDoTheirJobs()
    {
        Assert.Equal("", TestScenes.Load(2, ("currentLvl", 1)));
        // Scene 2 at level 1 builds 40 lava floor clones and ten tester cubes at z 0 through 9.
        Assert.Equal(40, Engine.Live().Count(g => g.name == "lavaFloor(Clone)"));
        float[] z = Engine.Live().Where(g => g.name == "testerCube(Clone)").Select(g => g.transform.position.z).ToArray();
        Assert.Equal(Enumerable.Range(0, 10).Select(i => (float)i), z.OrderBy(v => v));
        Assert.Equal("xyz", GameObject.Find("StringTestFormatting").GetComponent<StringTestFormatting>().str);
        GameObject.Find("clearPrefsButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // The clear-prefs button must leave the prefs file empty, not merely reset values in
        // memory.
        Assert.Empty(File.ReadAllLines(Environment.GetEnvironmentVariable("UNITY_PREFS_FILE")));
        TestScenes.Key(KeyCode.R, 1);
        Assert.Equal(0, Engine.ActiveScene);
        TestScenes.LoadPlaying(("currentLvl", 1), ("storyTellingPanel1", 1));
        // A car is spawned from the first road's first car prefab; its sound randomiser must give
        // the engine a pitch between 0.5 and 1.5 other than the default 1.
        GameObject car = UnityEngine.Object.Instantiate(TestScenes.Lvl.so_roads[0].GetComponent<CarRoadSingle>().carPrefs[0], new Vector3(-20f, 0f, 113f), Quaternion.identity);
        TestScenes.Step();
        AudioSource engine = car.GetComponent<CarSoundRandomiser>().audio;
        Assert.True(engine.isPlaying && engine.pitch >= 0.5f && engine.pitch <= 1.5f && engine.pitch != 1f);
    }
}
