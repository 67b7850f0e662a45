/*
 * Starts loading scene 1 in the background as soon as the object starts. The scene is held back
 * from activating until restartLvl or ActivateScene lets it switch in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartButton : MonoBehaviour
{
    AsyncOperation async;

    public void restartLvl()
    {
        ActivateScene();
    }

    public void Start()
    {
        StartCoroutine("load");
    }

    IEnumerator load()
    {
        async = SceneManager.LoadSceneAsync(1);
        async.allowSceneActivation = false;
        yield return async;
    }

    public void ActivateScene()
    {
        async.allowSceneActivation = true;
    }

}
