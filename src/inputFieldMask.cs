/*
 * Formats characters typed into an InputField for a display Text: a phone-number mask when phone
 * is set, otherwise a four-character code mask. Awake subscribes OnValueChanged, which stores the
 * raw input in currentNum or currentCode and rewrites the Text. SendPhoneNumberMth and SendCode
 * pass those raw values to CriptoScript. In code mode the field takes focus at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class inputFieldMask : MonoBehaviour
{

    public InputField inputField;
    public Text text;

    public char space;

    public CriptoScript criptoGo;
    public bool phone;

    public string currentNum = string.Empty;
    public string currentCode = string.Empty;

    private string lastValidInput = string.Empty;

    void Awake()
    {
        space = '\u00A0';
        inputField.onValueChanged.AddListener(OnValueChanged);
        inputField.shouldHideMobileInput = true;
        if (!phone)
        {
            inputField.Select();
            inputField.ActivateInputField();
        }

    }

    public void SendPhoneNumberMth()
    {
        // The "+" is added here because currentNum holds only the raw typed characters, not the
        // mask.
        criptoGo.SendPhoneNumberMth("+" + currentNum);
    }

    public void SendCode()
    {
        criptoGo.SendCodeMth(currentCode);
    }

    public void OnValueChanged(string input)
    {
        if (phone)
        {
            currentNum = input;
            int replaceIndex = 0;
            string mask = "+# ### ### ####";
            string text = mask;
            for (int i = 0; i < input.Length; i++)
            {
                // Each input character fills the next # of the mask from left to right. The
                // branches handle a # at the start, at the end or in between.
                replaceIndex = text.IndexOf("#");
                if (replaceIndex < 0)
                {
                    break;
                }
                if (replaceIndex == 0)
                {
                    text = input[i] + text.Substring(1);
                }
                else if (replaceIndex == text.Length - 1)
                {
                    text = text.Substring(0, replaceIndex) + input[i];
                }
                else
                {
                    text = text.Substring(0, replaceIndex) + input[i] + text.Substring(replaceIndex + 1);
                }
            }

            // Cuts the display just after the last filled slot, so "12345" shows "+1 234 5" and
            // empty input shows "+". Once all 11 slots are full, another digit makes IndexOf
            // return -1, the loop breaks and the full mask stays.
            if (replaceIndex >= 0)
            {
                text = text.Substring(0, replaceIndex + 1);
            }

            this.text.text = text;
        }
        else
        {
            currentCode = input;
            string mask = "- - - -";
            // Each case shows the typed characters spaced out, followed by the rest of the mask;
            // for example, "12" shows "1 2 - -". Input longer than four leaves the Text unchanged.
            switch (input.Length)
            {
                case 0:
                    text.text = mask;
                    break;
                case 1:
                    text.text = input + mask.Substring(1, mask.Length - 1);
                    break;
                case 2:
                    text.text = input.Substring(0, 1) + " " + input.Substring(1, 1) + mask.Substring(3, mask.Length - 3);
                    break;
                case 3:
                    text.text = input.Substring(0, 1) + " " + input.Substring(1, 1) + " " + input.Substring(2, 1) + mask.Substring(5, mask.Length - 5);
                    break;
                case 4:
                    text.text = input.Substring(0, 1) + " " + input.Substring(1, 1) + " " + input.Substring(2, 1) + " " + input.Substring(3, 1);
                    break;
                default:
                    break;

            }
        }
    }




}
