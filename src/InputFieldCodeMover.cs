/*
 * Slides a UI RectTransform toward endPos when it starts, and later toward endPosTextParent before
 * deactivating itself. MoveMth starts the first slide and shows okButton, and MoveAwayMth starts
 * the second one. Update plays whichever slide is active, and the first takes precedence.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldCodeMover : MonoBehaviour {
    public RectTransform ownRectTransfrom;
    public RectTransform endPos;

    public RectTransform textParent;
    public RectTransform endPosTextParent;

    public GameObject okButton;

    public bool move;
    public bool move01;

    public float time;

    // Use this for initialization
    public void Start () {
        ownRectTransfrom = GetComponent<RectTransform>();
        MoveMth();
    }
	
	public void MoveAwayMth()
    {
        move01 = true;
        time = 0;
    }

    public void MoveMth()
    {
        move=true;
        okButton.SetActive(true);
    }



    // Update is called once per frame
    public void Update () {
        if (move)
        {
            time += Time.deltaTime;
            // Lerp starts from the current position with a growing t, so each frame closes a
            // larger share of the remaining gap. Once t passes 1, Lerp clamps to the target and
            // the slide ends.
            ownRectTransfrom.position = Vector3.Lerp(ownRectTransfrom.position, endPos.position, time);
            if (time > 1)
            {
                move = false;
            }
        }
        else if (move01)
        {
            time += Time.deltaTime;
            ownRectTransfrom.position = Vector3.Lerp(ownRectTransfrom.position, endPosTextParent.position, time);
            if (time > 1)
            {
                move01 = false;
                // Deactivating the object also stops Update from running.
                gameObject.SetActive(false);
            }
        }
    }
}
