/*
 * Holds a URL that, once opened, is saved to PlayerPrefs so that later Start calls restore it in
 * place of the Inspector value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class URLConteiner : MonoBehaviour
{
    public string URL;

    public void Start()
    {
        // OpenURLMth sets this flag to 1 after opening a URL.
        if (PlayerPrefs.GetInt("URLSet", 0) == 1)
        {
            URL = PlayerPrefs.GetString("URL", string.Empty);
        }
    }

    public void OpenURLMth()
    {
        Application.OpenURL(URL);
        SceneManager.LoadScene(0);
        PlayerPrefs.SetString("URL", URL);
        PlayerPrefs.SetInt("URLSet", 1);
        AppsFlyer.trackRichEvent("newClient", new System.Collections.Generic.Dictionary<string, string>());
    }
}
