/*
 * Marks a story chapter as seen, then closes its panel.
 */
using UnityEngine;

public class storyTellingNoMoreButton : MonoBehaviour
{
    public int chapter;
    public string playerPrefsId;
    public GameObject currentStoryTellingPanel;
    public GameObject mainCamera;
    public void Awake()
    {
        playerPrefsId = "storyTellingPanel";
        mainCamera = GameObject.Find("Main Camera");
    }
    public void Press()
    {
        // The chapter number is appended to the key, so chapter 2 saves storyTellingPanel2 as 1.
        // It then calls TutorialSetActive on the Player and restores the camera size.
        playerPrefsId = playerPrefsId + chapter.ToString();
        PlayerPrefs.SetInt(playerPrefsId, 1);
        GameObject.Find("Player").GetComponent<PlayerController>().TutorialSetActive();
        mainCamera.GetComponent<CameraFollow>().coroutine = mainCamera.GetComponent<CameraFollow>().StartCoroutine(mainCamera.GetComponent<CameraFollow>().sizeBack());
        currentStoryTellingPanel.SetActive(false);
    }
}
