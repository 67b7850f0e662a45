/*
 * Gives this object's AudioSource a random pitch between 0.5 and 1.5 when it starts.
 */
using UnityEngine;

public class CarSoundRandomiser : MonoBehaviour {
    public AudioSource audio;
	void Start () {
        audio = GetComponent<AudioSource>();
        audio.pitch = Random.Range(0.5f, 1.5f);
    }
}
