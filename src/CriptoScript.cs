/*
 * Handles the phone step of a campaign sign-up. Start builds a random letter salt, and
 * SendPhoneNumberMth posts the phone number with a token that carries an HMAC-SHA256 of coins +
 * salt keyed by key. The sms_verification value cut from the reply is kept, and SendCodeMth later
 * passes it with the code to CodeConfirm. If PlayerPrefs URLSet is 1, Start jumps straight to the
 * not-client panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography; 

using System.Text; 

public class CriptoScript : MonoBehaviour
{
    public string coins;
    public string key;
    public string salt;
    public string hash;
    public string sms_verification;
    public GameObject inputCode;
    public InputFieldMover phoneInputField;
    public InputFieldCodeMover codeInputField;
    public CodeConfirm codeConfirm;
    public string charsArray;
    public GameObject textParent;
    public void Start()
    {
        charsArray = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        // The int overload gives 10 to 19 characters, and += appends them to whatever salt already
        // holds.
        int length = Random.Range(10, 20);
        for (int i = 0; i < length; i++)
        {
            salt += charsArray[Random.Range(0,charsArray.Length)];
        }
        print(salt);
        if (PlayerPrefs.GetInt("URLSet", 0)==1)
        {
            phoneInputField.gameObject.SetActive(false);
            codeConfirm.confirmNotClient.SetActive(true);
            textParent.SetActive(false);
        }
    }
    public void SendCodeMth(string code)
    {
        codeConfirm.SendCodeMth(code, sms_verification);
    }

    public void SendPhoneNumberMth(string phoneNumber)
    {
        hash = coins + salt;
        // The token is coins, salt and the lowercased hex digest joined by underscores; for
        // example, coins "5" and salt "Ab" give "5_Ab_" followed by 64 hex digits for the 32-byte
        // digest.
        string hashResult = ByteToString(HashHMAC(StringEncode(key), StringEncode(hash))).ToLower();
        hashResult = coins + "_" + salt + "_" + hashResult;
        print(hashResult);
        string url = "https://bank.example/api/marketing/game_orders/campaign";
        WWWForm form = new WWWForm();
        form.AddField("phone", phoneNumber);
        form.AddField("hmac", hashResult);
        WWW www = new WWW(url, form);
        StartCoroutine(WaitForRequest(www));
    }
    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            Debug.Log("WWW Ok!");
            sms_verification = www.text;
            int colonIndex = sms_verification.IndexOf(":");
            // Keeps the text from two characters after the first colon up to two characters before
            // the end; for {"k":"abc"}, with the colon at index 4, this is indices 6 to 8, "abc".
            sms_verification = sms_verification.Substring(colonIndex+2, sms_verification.Length - 4- colonIndex);
            inputCode.SetActive(true);
            phoneInputField.MoveAwayMth();
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    private static byte[] StringEncode(string text) 
    {
        // ASCIIEncoding turns characters outside ASCII into '?', so key and message must be plain
        // ASCII for the digest to match.
        ASCIIEncoding encoding = new ASCIIEncoding(); 
        return encoding.GetBytes(text); 
    } 

    private static byte[] HashHMAC(byte[] key, byte[] message) 
    { 
        HMACSHA256 hash = new HMACSHA256(key); 
        return hash.ComputeHash(message); 
    }

    public static string ByteToString(byte[] buff)
    {
        string sbinary = string.Empty;

        for (int i = 0; i < buff.Length; i++)
        {
            // "X2" writes each byte as two uppercase hex digits, which the caller lowercases.
            sbinary += buff[i].ToString("X2"); /* hex format */
        }
        return sbinary;
    }
}
