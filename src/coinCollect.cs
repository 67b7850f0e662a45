/*
 * Counts the coin once in LvlController when a Player-tagged collider enters, hides it, plays
 * particles and a sound, then deactivates and destroys its parent after the particle duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class coinCollect : MonoBehaviour
{
    public LvlController lvlcontroller;
    public bool growDown;
    Transform ownTransform;
    public ParticleSystem syst;
    public GameObject parentGO;

    void Start()
    {
        lvlcontroller = GameObject.Find("LvlController").GetComponent<LvlController>();
        growDown = false;
        ownTransform = GetComponent<Transform>();
    }

    public IEnumerator growDownMth()
    {
        while (growDown)
        {
            Vector3 scalePt = ownTransform.localScale;
            // Shrinks every axis by 2 units per second; from scale 1 the loop ends after about
            // half a second, when x would reach zero or below.
            scalePt -= Vector3.one * 2 * Time.deltaTime;
            if (scalePt.x > 0)
            {
                ownTransform.localScale = scalePt;
            }
            else
            {
                growDown = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    void disableGO()
    {
        gameObject.SetActive(false);
        parentGO.SetActive(false);
        Destroy(parentGO);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Turning off the collider first keeps a second contact from counting the same coin
            // again.
            GetComponent<Collider>().enabled = false;
            lvlcontroller.coins++;
            lvlcontroller.currentLvlCollectedCoins++;
            lvlcontroller.coinTextUpdate();
            growDown = true;
            syst.Play();
            GetComponent<MeshRenderer>().enabled = false;
            GameObject.Find("CoinCollect").GetComponent<AudioSource>().Play();
            // Waiting syst.duration seconds lets the particles play out before disableGO removes
            // the parent.
            Invoke("disableGO", syst.duration);
        }
    }
}
