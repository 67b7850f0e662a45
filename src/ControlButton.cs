/*
 * Turns presses on a UI control, and arrow keys, into one-step move vectors for PlayerController:
 * a press start calls mouseDown, and the release calls mouseUp with forward, back, left or right.
 * A short tap under maxRelativeDistance counts as forward, while a longer swipe moves along
 * whichever screen axis dominates. The tutorial variants do the same while switching the finger
 * and arrow hints.
 */
using UnityEngine;

public class ControlButton : MonoBehaviour
{
    public Vector2 pressionStartPos;
    public Vector2 pressionEndPos;
    public Vector2 relativeDistance;
    public float maxRelativeDistance;

    public PlayerController Player;
    public float referenceResolutionHeight;
    public float currentResolutionHeightCoeff;
    float deltaPixels;

    public Vector3 additionVect;
    public GameObject fingerTutorial;
    public GameObject arrowsTutorial;
	void Start ()
    {
        pressionStartPos = Vector2.zero;
        pressionEndPos = Vector2.zero;
        Player = GameObject.Find("Player").GetComponent<PlayerController>();
        referenceResolutionHeight = 1920f;
        currentResolutionHeightCoeff = Screen.height / referenceResolutionHeight;
        // The 30-pixel tap threshold scales with screen height against 1920; on a 960-pixel-high
        // screen the coefficient is 0.5, so the threshold is 15 pixels.
        maxRelativeDistance = 30f*currentResolutionHeightCoeff;
    }

    public void MouseDown()
    {
        pressionStartPos = Input.mousePosition;
        Player.mouseDown();
    }

    public void MouseUp()
    {
        // Reset on every release so a swipe sets only one axis.
        additionVect = Vector3.zero;
        pressionEndPos = Input.mousePosition;
        if ((pressionEndPos.x <= Screen.width) || (pressionEndPos.y <= Screen.height))
        {
            relativeDistance = pressionEndPos - pressionStartPos;
            if (relativeDistance.magnitude < maxRelativeDistance)
            {
                additionVect = Vector3.forward;
            }
            else
            {
                relativeDistance = relativeDistance.normalized;
                // The larger of |x| and |y| wins, and ties go to x. Screen y maps to world z, and
                // dividing by the absolute value gives ±1; for example, normalized (0.6, -0.8)
                // gives z = -1, a back move.
                if (Mathf.Abs(relativeDistance.y) > Mathf.Abs(relativeDistance.x))
                {
                    additionVect.z = relativeDistance.y / Mathf.Abs(relativeDistance.y);
                }
                else
                {
                    additionVect.x = relativeDistance.x / Mathf.Abs(relativeDistance.x);
                }
            }
            Player.mouseUp(additionVect);
        }
    }

    public void MouseDownTutorial()
    {
        pressionStartPos = Input.mousePosition;
        Player.mouseDown();
    }

    public void MouseUpTutorial()
    {
        additionVect = Vector3.zero;
        pressionEndPos = Input.mousePosition;
        relativeDistance = pressionEndPos - pressionStartPos;
        if (relativeDistance.magnitude < maxRelativeDistance)
        {
            // In the tutorial a tap hides the finger hint and shows the arrows hint.
            additionVect = Vector3.forward;
            fingerTutorial.SetActive(false);
            arrowsTutorial.SetActive(true);
        }
        else
        {
            // A swipe ends the tutorial only once the finger hint is already hidden, that is,
            // after at least one tap.
            if (!fingerTutorial.activeInHierarchy)
            {
                arrowsTutorial.SetActive(false);
                Player.TutorialDisable();
            }
            relativeDistance = relativeDistance.normalized;
            if (Mathf.Abs(relativeDistance.y) > Mathf.Abs(relativeDistance.x))
            {
                additionVect.z = relativeDistance.y / Mathf.Abs(relativeDistance.y);
            }
            else
            {
                additionVect.x = relativeDistance.x / Mathf.Abs(relativeDistance.x);
            }
        }
        Player.mouseUp(additionVect);
    }

    public void Update()
    {
        // Key down mirrors MouseDown. On key up, if several arrows are released in the same frame,
        // Up wins over Left, then Down, then Right.
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            Player.mouseDown();
        }
        if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                additionVect = Vector3.forward;
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                additionVect = Vector3.left;
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                additionVect = Vector3.back;
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                additionVect = Vector3.right;
            }
            Player.mouseUp(additionVect);
            
        }
    }
}
