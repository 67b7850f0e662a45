/*
 * Handles the end-of-level pickup. On player contact it sends analytics and AppsFlyer events,
 * starts the camera's sizeDown coroutine, shows storytelling panel 4, saves final and the level's
 * coin count, and turns off player input. It then shrinks itself each frame in growDownMth until
 * its scale would reach zero, after which it disables and destroys parentGO. finalMth is a
 * separate entry point that starts the player's rocket engine and shows qiwiBird.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class FinalQiwiCoin : MonoBehaviour
{
    public GameObject qiwiBird;
    public PlayerController player;
    public LvlController lvlcontroller;
    public bool growDown;
    Transform ownTransform;
    public ParticleSystem syst;
    public GameObject parentGO;

    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        lvlcontroller = GameObject.Find("LvlController").GetComponent<LvlController>();
        growDown = false;
        ownTransform = GetComponent<Transform>();
    }

    public IEnumerator growDownMth()
    {
        while (growDown)
        {
            Vector3 scalePt = ownTransform.localScale;
            // All axes shrink by 2 per second, so starting from scale 1 the object vanishes in
            // about half a second.
            scalePt -= Vector3.one * 2 * Time.deltaTime;
            // Only x is tested; because all axes shrink equally, the loop stops as soon as x would
            // reach zero or below, and the last positive scale is kept.
            if (scalePt.x > 0)
            {
                ownTransform.localScale = scalePt;
            }
            else
            {
                growDown = false;
                disableGO();
            }
            // Waiting for the end of frame makes this loop advance one step per rendered frame.
            yield return new WaitForEndOfFrame();
        }
    }

    void disableGO()
    {
        gameObject.SetActive(false);
        parentGO.SetActive(false);
        Destroy(parentGO);
    }

    public void finalMth()
    {
        player.rocketEngineOn();
        qiwiBird.SetActive(true);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Dictionary<string, object> eventVal = new Dictionary<string, object>();
            eventVal.Add("lvl", lvlcontroller.currentLvl);
            eventVal.Add("coins", lvlcontroller.coins);
            Analytics.CustomEvent("endOfLvl", eventVal);
            player.mainCamera.GetComponent<CameraFollow>().StartCoroutine(player.mainCamera.GetComponent<CameraFollow>().sizeDown());
            print(player.mainCamera.name);
            AppsFlyer.trackRichEvent("FinishLevel4", new Dictionary<string, string>());
            lvlcontroller.stotyTellingPanels[4].SetActive(true);
            // The collider is turned off first so this trigger fires only once.
            GetComponent<Collider>().enabled = false;
            // growDown must be true before the coroutine starts, otherwise its while loop exits at
            // once.
            growDown = true;
            StartCoroutine(growDownMth());
            GetComponent<MeshRenderer>().enabled = false;
            PlayerPrefs.SetInt("final",1);
            // The level's collected coins are stored under the key currentLvlCollectedCoins3.
            PlayerPrefs.SetInt("currentLvlCollectedCoins3", lvlcontroller.currentLvlCollectedCoins);
            player.inputEnabled = false;
            player.jumpButtonUp = false;
        }
    }
}
