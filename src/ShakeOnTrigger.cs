/*
 * Fades a camera shake in while the player is inside this trigger and fades it out once they
 * leave.
 */
using UnityEngine;

public class ShakeOnTrigger : MonoBehaviour
{
	private EZCameraShake.CameraShakeInstance _shakeInstance;

    // Use this for initialization
    void Start()
    {
        _shakeInstance = EZCameraShake.CameraShaker.Instance.StartShake(2f, 15f, 2f);
        // The shake starts silent at once. Keeping it when inactive lets the trigger fade it back
        // in later.
        _shakeInstance.StartFadeOut(0);
        _shakeInstance.DeleteOnInactive = false;
    }

	void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            _shakeInstance.StartFadeIn(1f);
        }
    }

	void OnTriggerExit(Collider c)
	{
		if (c.CompareTag("Player"))
		{
			_shakeInstance.StartFadeOut(3);
		}
	}
}
