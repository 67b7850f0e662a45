/*
 * Start-button script. It caps the frame rate at 60, initialises AppsFlyer and preloads scene 1
 * with activation held back. startCompanyMth then lets the scene in and logs a GameStart event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class startCompanyButton : MonoBehaviour
{
    public GameObject canvas;
    public string levelName;
    AsyncOperation async;

    public void Awake()
    {
        Application.targetFrameRate = 60;
    }

    public void Start()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        StartCoroutine("load");
    }
    public void startCompanyMth()
    {
        ActivateScene();
    }

    IEnumerator load()
    {
        async = SceneManager.LoadSceneAsync(1);
        async.allowSceneActivation = false;
        // While activation is held, the load stops short of done, so this coroutine keeps waiting
        // until ActivateScene runs.
        yield return async;
    }

    public void ActivateScene()
    {
        async.allowSceneActivation = true;
        AppsFlyer.trackRichEvent("GameStart", new Dictionary<string, string>());
    }
}
