/*
 * Shows lvlcontroller.coins as rich text, with the count and slash in yellow #ffe200 followed by a
 * fixed total of 100. Start sets the text once, and coinTextUpdate must be called after coins
 * change to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class coinTextColler : MonoBehaviour
{
    public LvlController lvlcontroller;
    public Text thisText;
    public Color yellowRight;
    public string collectedCoins;

    // Use this for initialization
    void Start()
    {
        lvlcontroller = GameObject.Find("LvlController").GetComponent<LvlController>();
        collectedCoins = lvlcontroller.coins.ToString();
        thisText = GetComponent<Text>();
        // For 42 coins the visible text reads 42/100, with "42/" coloured yellow.
        thisText.text = "<color=#ffe200>"+collectedCoins+"/" +"</color>100";
    }

    public void coinTextUpdate()
    {
        collectedCoins = lvlcontroller.coins.ToString();
        thisText.text = "<color=#ffe200>"+collectedCoins + "/" +"</color>100";
    }

}
