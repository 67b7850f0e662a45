/*
 * Posts a confirmation code with the sms_verification token to the campaign confirm endpoint and
 * handles the reply in a coroutine. On success it either shows the not-client panel with a URL cut
 * from the response, or shows the OK panel and sends an AppsFlyer event; both paths then store
 * RocketRubles = 1. On error it moves the input field away and shows a message cut from the
 * response body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CodeConfirm : MonoBehaviour {
    public InputFieldCodeMover inputField;
    public Text errorText;
    public GameObject confirmOkPanel;
    public GameObject confirmNotClient;
    public Text notClientText;
    public URLConteiner urlConteiner;

    public void SendCodeMth(string code, string sms_verification)
    {
        print(code);
        string url = "https://bank.example/api/marketing/game_orders/campaign/confirm";
        WWWForm form = new WWWForm();
        form.AddField("sms_verification", sms_verification);
        form.AddField("code", code);
        WWW www = new WWW(url, form);
        StartCoroutine(WaitForRequest(www));
    
    }

    IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the WWW suspends the coroutine until the request has finished, either
        // successfully or with an error.
        yield return www;
        inputField.gameObject.SetActive(false);
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
            if (www.text.Contains("not_client"))
            {
                string response = www.text;
                int urlKey = response.IndexOf("url");
                // Skips the quote that closes the "url" key, then takes the text between the next
                // pair of quotes; for ..."url":"X"... this yields X.
                int urlStart = response.IndexOf('\"', urlKey);
                urlStart=response.IndexOf('\"', urlStart+1);
                int urlEnd = response.IndexOf('\"', urlStart + 1);
                string url = response.Substring(urlStart + 1,urlEnd-urlStart-1);
                print(url);
                confirmNotClient.SetActive(true);
                urlConteiner.URL = url;
            }
            else
            {
                confirmOkPanel.SetActive(true);
                AppsFlyer.trackRichEvent("coinsReceive", new Dictionary<string,string>());
            }
            PlayerPrefs.SetInt("RocketRubles", 1);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error + www.text);
            inputField.MoveAwayMth();
            errorText.gameObject.SetActive(true);
            string response = www.text;     
            int messageStart = response.IndexOf('\"', response.IndexOf('\"', response.IndexOf('\"')+1)+1);
            int messageEnd = response.IndexOf('\"', messageStart + 1);
            string message = messageEnd > messageStart ? response.Substring(messageStart + 1, messageEnd - messageStart-1) : www.error;
            errorText.text = message;
        }
    }
}
