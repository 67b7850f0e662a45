/*
 * Pressing S saves a screenshot through Unity's ScreenCapture.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureScreenShot : MonoBehaviour
{
    public void CaptureSS()
    {
        ScreenCapture.CaptureScreenshot("RocketCityScreen");
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            CaptureSS();
        }
    }

}
