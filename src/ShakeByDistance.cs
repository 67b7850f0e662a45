/*
 * Scales a camera shake so it is full strength at the player and fades out as the player gets
 * farther away.
 */
using UnityEngine;

public class ShakeByDistance : MonoBehaviour
{
    public GameObject Player;
    private EZCameraShake.CameraShakeInstance _shakeInstance;
    public float Distance = 10;

    // Use this for initialization
    void Start()
	{
        _shakeInstance = EZCameraShake.CameraShaker.Instance.StartShake(2f, 14f, 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float thisDistance = Vector3.Distance(Player.transform.position, transform.position);
		// Magnitude drops linearly to 0 at Distance. A gap of 5 with Distance 10 gives 0.5.
		_shakeInstance.ScaleMagnitude = 1-Mathf.Clamp01(thisDistance / Distance);
	}
}
