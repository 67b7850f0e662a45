// Loads a scene as the start program does, on fresh prefs kept in a temp file, and steps frames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class TestScenes
{
    // Returns what the load and its first frame logged as errors (the engine logs script exceptions to stderr).
    public static string Load(int scene, params (string key, int value)[] prefs)
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
        TextWriter stderr = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            Engine.Reset();
            Scenes.Register();
            PlayerPrefs.DeleteAll();
            AudioListener.volume = 1f;
            foreach ((string key, int value) in prefs)
            {
                PlayerPrefs.SetInt(key, value);
            }
            Engine.LoadNow(scene);
            Engine.Step(1f / 60f);
        }
        finally
        {
            Console.SetError(stderr);
        }
        return errors.ToString();
    }

    public static PlayerController Pc => GameObject.Find("Player").GetComponent<PlayerController>();
    public static LvlController Lvl => GameObject.Find("LvlController").GetComponent<LvlController>();

    // Gameplay past the first launch and the first intro, with the given prefs.
    public static string LoadPlaying(params (string, int)[] prefs)
    {
        return Load(1, prefs.Concat(new[] { ("FirstPlay", 0), ("storyTellingPanel0", 1) }).ToArray());
    }

    // Sets the player on a cell the way the scripts do (waterlvlPositionUpdate).
    public static void Place(float x, float z)
    {
        PlayerController pc = Pc;
        pc.ownTransform.position = pc.playerCurrentMapPosition = pc.playerNextMapPosition = new Vector3(x, 0f, z);
    }

    // A key pressed for one frame and released, then the given frames stepped.
    public static void Key(KeyCode k, int frames = 20)
    {
        Engine.PressKey(k);
        Step();
        Engine.ReleaseKey(k);
        Step(frames);
    }

    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(1f / 60f);
        }
    }
}
