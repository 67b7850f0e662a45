/*
 * Keeps the text from two characters past the first colon up to the last two characters, so "a:
 * xyz!!" gives "xyz".
 */
using UnityEngine;

public class StringTestFormatting : MonoBehaviour
{
    public string str;

    public void Start()
    {
        print("int");
        int startindex = str.IndexOf(":");
        str = str.Substring(startindex+2, str.Length-4- startindex);
        print(str);
    }
}
