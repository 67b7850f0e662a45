/*
 * A pickup that launches the player's rocket. On touching the Player it calls rocketEngineOn, then
 * shrinks away and destroys its parent object. When zalupaSetOff is set and magicBoxCollected is
 * saved as 1, it also sets playerCatched on the linked CatZalupaScript object, plays idle,
 * disables its box collider and destroys it after 10 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class qiwiCoinCollect : MonoBehaviour
{
    public PlayerController player;
    public LvlController lvlcontroller;
    public bool growDown;
    private Transform ownTransform;
    public ParticleSystem syst;
    public GameObject parentGO;

    public GameObject zalupa;
    public bool zalupaSetOff;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        lvlcontroller = GameObject.Find("LvlController").GetComponent<LvlController>();
        growDown = false;
        ownTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// Shrinks every axis by 2 per second but checks only x. A scale of 1 therefore lasts about 0.5
    /// s before disableGO runs and the loop ends.
    /// </summary>
    public IEnumerator growDownMth()
    {
        while (growDown)
        {
            Vector3 scalePt = ownTransform.localScale;
            scalePt -= Vector3.one* 2f * Time.deltaTime;
            if (scalePt.x > 0)
            {
                ownTransform.localScale = scalePt;
            }
            else
            {
                growDown = false;
                disableGO();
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
            player.rocketEngineOn();
            // The collider is disabled first, so a second trigger cannot launch the rocket again
            // while the pickup shrinks.
            GetComponent<Collider>().enabled = false;
            growDown = true;
            StartCoroutine(growDownMth());
            GetComponent<MeshRenderer>().enabled = false;

            if (zalupaSetOff)
            {
                if (PlayerPrefs.GetInt("magicBoxCollected", 0) == 1)
                {
                    zalupa.GetComponent<CatZalupaScript>().playerCatched = true;
                    zalupa.GetComponent<CatZalupaScript>().anim.Play("idle");
                    zalupa.GetComponentInChildren<BoxCollider>().enabled = false;
                    Destroy(zalupa, 10);
                }
            }
        }
    }
}
