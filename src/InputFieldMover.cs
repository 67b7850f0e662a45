/*
 * Slides UI elements in one of two modes, each started by a public method. MoveMth moves this
 * element and the text parent to their end points and shows the OK button. MoveAwayMth moves only
 * this element onto the text parent's end point, then disables it. Both modes reset the shared
 * timer that Update advances past one second. move is checked first, so it wins if both flags are
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldMover : MonoBehaviour
{
    public RectTransform ownRectTransfrom;
    public RectTransform endPos;
    public RectTransform textParent;
    public RectTransform endPosTextParent;
    public GameObject okButton;

    public bool move;
    public bool move01;
    public float time;

    

    public void Start()
    {
        ownRectTransfrom = GetComponent<RectTransform>();
        move = false;
        
    }

    public void MoveAwayMth()
    {
        move01 = true;
        time = 0;
    }

    public void MoveMth()
    {
        move = true;
        time = 0;
        okButton.SetActive(true);
    }

    public void Update()
    {
        if (move)
        {
            time += Time.deltaTime;
            // Lerp starts from the current position and uses a growing factor, so the motion
            // closes in quickly, and once time reaches 1 the element sits exactly on the target.
            ownRectTransfrom.position = Vector3.Lerp(ownRectTransfrom.position, endPos.position, time);
            textParent.position = Vector3.Lerp(textParent.position, endPosTextParent.position, time);

            // The label is hidden only after the slide ends.
            if (time > 1)
            {
                move = false;
                textParent.gameObject.SetActive(false);
            }
        }
        else if (move01)
        {
            time += Time.deltaTime;
            ownRectTransfrom.position = Vector3.Lerp(ownRectTransfrom.position, endPosTextParent.position, time);

            if (time > 1)
            {
                move01 = false;
                gameObject.SetActive(false);
            }
        }
    }
}
