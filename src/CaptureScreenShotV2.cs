/*
 * Renders the main camera off-screen at screen size and saves the image as a timestamped PNG. A
 * capture runs when S is pressed or after CaptureScreenShotMth sets a flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureScreenShotV2 : MonoBehaviour
{
    public Camera mainCam;
    public int resWidth = 1920;
    public int resHeight = 1080;

    private bool captureScreenShot;
    public Texture2D screenShot;
    public Image image;


    public void Start()
    {
        mainCam = GameObject.Find("MainCam").GetComponent<Camera>();
    }

    public static string ScreenShotName(int width, int height)
    {
        // The image's width, height and a time down to the second go into the name, so captures in
        // different seconds get separate files.
        return string.Format("{0}/Screenshots/screen_{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void CaptureScreenShotMth()
    {
        captureScreenShot = true;
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown("s") || captureScreenShot)
        {
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
            mainCam.targetTexture = rt;
            screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            mainCam.Render();
            // ReadPixels reads from the active RenderTexture, so rt must be active before reading
            // and cleared after.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            mainCam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            byte[] bytes = screenShot.EncodeToPNG();
            string filename = ScreenShotName(Screen.width, Screen.height);
            System.IO.File.WriteAllBytes(filename, bytes);
            // The flag is reset here, so each call produces one capture.
            captureScreenShot = false;
            screenShot.Apply();
        }
    }
}
