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
        yield return www;
        inputField.gameObject.SetActive(false);
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
            if (www.text.Contains("not_client"))
            {
                string dced = www.text;
                int ind = dced.IndexOf("url");
                int k = dced.IndexOf('\"', ind);
                k=dced.IndexOf('\"', k+1);
                int l = dced.IndexOf('\"', k + 1);
                string url = dced.Substring(k + 1,l-k-1);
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
            string dced = www.text;     
            int hz = dced.IndexOf('\"', dced.IndexOf('\"', dced.IndexOf('\"')+1)+1);
            int hz1 = dced.IndexOf('\"', hz + 1);
            string ded = hz1 > hz ? dced.Substring(hz + 1, hz1 - hz-1) : www.error;
            errorText.text = ded;
        }
    }
}
