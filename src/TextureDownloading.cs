/*
 * Downloads an image from url when the object starts. On success it saves the image as a PNG named
 * textureName inside Application.dataPath; a network or HTTP error is only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
public class TextureDownloading : MonoBehaviour
{
    public string url;
    public string textureName;
    public Texture myTexture;
    public Texture2D myTexture2D;
    // Start is called before the first frame update
    void Start()
    {
         StartCoroutine(GetTexture());
    }
    IEnumerator GetTexture()
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            myTexture = DownloadHandlerTexture.GetContent(www);
            print(myTexture.name);
            // The content is cast to Texture2D so it can be re-encoded, so the file holds fresh
            // PNG bytes rather than the downloaded ones.
            myTexture2D = (Texture2D)myTexture;
            byte[] bytes = myTexture2D.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.dataPath + "/" + textureName + ".png", bytes);
        }
        // Runs after both branches, so the request is released whether or not the download worked.
        www.Dispose();
    }
}
