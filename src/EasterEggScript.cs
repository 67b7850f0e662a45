/*
 * When the player touches this pickup, it plays its particles and sound, hides its mesh and
 * collider, adds 10 coins, and activates lvlcontroller.catZalupa. The parent object is destroyed
 * once the particle system's duration has passed. The analytics event is sent only on the first
 * collection, which PlayerPrefs magicBoxCollected records.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class EasterEggScript : MonoBehaviour {
    public LvlController lvlcontroller;

    public void Start()
    {
        lvlcontroller = GameObject.Find("LvlController").GetComponent<LvlController>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GetComponent<ParticleSystem>().Play();
            GetComponent<MeshRenderer>().enabled = false;
            // Disabling the collider stops the trigger firing again while the parent waits to be
            // destroyed.
            GetComponent<BoxCollider>().enabled = false;
            Destroy(transform.parent.gameObject, GetComponent<ParticleSystem>().duration);
            GetComponent<AudioSource>().Play();
            lvlcontroller.coins+=10;
            lvlcontroller.coinTextUpdate();
            if (PlayerPrefs.GetInt("magicBoxCollected",0)==0)
            {
                Analytics.CustomEvent("easterEgg");
            }
            PlayerPrefs.SetInt("magicBoxCollected", 1);
            lvlcontroller.catZalupa.gameObject.SetActive(true);
        }
    }
}
