/*
 * Spawns trains at random intervals from a random side, blinking two signal lights by swapping
 * their colors.
 */
using UnityEngine;

public class trainInstantionScript : MonoBehaviour
{
    public GameObject trainPref;
    public GameObject trainPref2;
    public int deltaTime;
    public GameObject currentTrain;
    public Vector3 instPos;
    public int direction;
    public float trainSpeed;

    public MeshRenderer[] semaforLight;
    public Material[] materials;
    public int semaforChangesCount;
    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with int arguments excludes the upper bound. The first train therefore
        // comes after 0 or 1 second, and direction is -1 or 1.
        Invoke("trainInstMth", Random.Range(0, 2));
        instPos = transform.position;
        instPos.x = 20;
        direction = -1 + 2 * Random.Range(0, 2);
    }

    public void semaforColorChange()
    {
        Color temp = semaforLight[0].material.color;
        semaforLight[0].material.color = semaforLight[1].material.color;
        semaforLight[1].material.color = temp;
        semaforChangesCount++;
        // Seven swaps 0.25 s apart give about 1.5 s of blinking per train.
        if(semaforChangesCount < 7)
            Invoke("semaforColorChange", 0.25f);
    }

    public void trainInstMth()
    {
        // Spawn x and speed share the sign of direction. For 1, the train starts at x 30;
        // trainMoverScript subtracts its speed, so it runs toward -30 at 15 units per second and
        // crosses in 4 s.
        instPos.x = 30;
        trainSpeed = 15;
        instPos.x *= direction;
        trainSpeed *= direction;

        if(direction == -1)
            currentTrain = Instantiate(trainPref, instPos, Quaternion.Euler(0, 180, 0));
        else
            currentTrain = Instantiate(trainPref2, instPos, Quaternion.Euler(0, 180, 0));

        currentTrain.GetComponent<trainMoverScript>().direction = trainSpeed;
        semaforChangesCount = 0;
        semaforColorChange();
        GetComponentInChildren<AudioSource>().Play();

        int tempDirection = -1 + 2 * Random.Range(0, 2);
        // A train from the same side waits 3 to 6 s, while one from the other side waits 4 to 7 s.
        if (tempDirection == direction)
        {
            Invoke("trainInstMth", Random.Range(3f, 6f));
        } else Invoke("trainInstMth", Random.Range(4f, 7f));
        direction = tempDirection;
    }
}
