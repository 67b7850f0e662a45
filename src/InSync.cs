/*
 * Plays the attached AudioSource and ParticleSystem together. The first start waits one second,
 * counted in Update. After that, both restart each time the particle system stops, so the sound
 * repeats with every particle cycle. Sync restarts both on demand.
 */
using UnityEngine;

public class InSync : MonoBehaviour
{
    public float currentTime;
    public float delay;
    public bool startCoroutine;

    public void Start()
    {
        startCoroutine = true;
        delay = 1f;
        currentTime = 0;
    }

    public void Update()
    {
        if (startCoroutine)
        {
            currentTime += Time.deltaTime;
            // The comparison is strict: playback begins on the first frame where the accumulated
            // time exceeds one second.
            if (currentTime > delay)
            {
                startCoroutine = false;
                GetComponent<AudioSource>().Play();
                GetComponent<ParticleSystem>().Play();
            }
                
        }
        else if (!GetComponent<ParticleSystem>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
            GetComponent<ParticleSystem>().Play();
        }
    }

    public void Sync()
    {
        GetComponent<AudioSource>().Play();
        GetComponent<ParticleSystem>().Play();
    }
}
