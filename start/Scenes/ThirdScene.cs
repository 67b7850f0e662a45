// Scene 2, "testScene": the pieces that fit neither game scene, on a camera "MainCam" and a few plain objects.
using System;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// Builds the test scene: a camera carrying both screenshot components, a Screenshots folder under
/// the data path, and a lava level controller with one floor prefab, one rock prefab and no
/// enemies. It adds assorted test objects, a button that clears player prefs, and a texture
/// downloader whose URL comes from an environment variable.
/// </summary>
public static class ThirdScene
{
    public const string UrlVariable = "TEXTURE_URL";

    public static void Build()
    {
        GameObject cam = Make.Obj("MainCam", null, new Vector3(0f, 10f, -10f));
        cam.AddComponent<Camera>();
        cam.AddComponent<CaptureScreenShotV2>();
        cam.AddComponent<CaptureScreenShot>();
        // CreateDirectory does nothing when the folder already exists, so building the scene again
        // does not fail here.
        System.IO.Directory.CreateDirectory(Application.dataPath + "/Screenshots");

        LavaLvlController lava = Make.Add<LavaLvlController>("LavaLvlController");
        lava.so_floor = new[] { Make.Prefab("lavaFloor", "floor") };
        lava.so_environment = new[] { Make.Prefab("lavaRock") };
        lava.so_enemies = new GameObject[0];

        Make.Add<tester>("tester", null, new Vector3(5f, 0f, 0f)).example = Make.Prefab("testerCube");
        Make.Add<StringTestFormatting>("StringTestFormatting").str = "ab: xyz!!";
        Make.Add<ObjectsController>("ObjectsController");
        Make.Add<networkingTest>("networkingTest");
        Button clear = Make.Add<Button>("clearPrefsButton");
        clear.onClick.AddListener(clear.gameObject.AddComponent<ClearPlayerPref>().ClearAll);

        TextureDownloading tex = Make.Add<TextureDownloading>("TextureDownloading");
        // ?? replaces only null, so a variable that is set but empty is passed on as an empty URL.
        tex.url = Environment.GetEnvironmentVariable(UrlVariable) ?? DefaultUrl();
        tex.textureName = "downloadedTexture";
    }

    static string DefaultUrl()
    {
        return new Uri(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "tile_0000.png")).AbsoluteUri;
    }
}
