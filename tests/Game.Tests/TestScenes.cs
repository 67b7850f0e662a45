// Loads a scene as the start program does, on fresh prefs kept in a temp file, and steps frames.
using System;
using System.IO;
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

    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(1f / 60f);
        }
    }
}
