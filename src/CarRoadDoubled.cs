/*
 * Spawns car traffic on two neighbouring lanes, at z equal to lineNum and lineNum + 1, each lane
 * with its own random direction and speed. Start picks the per-lane settings, fills both lanes
 * with parked cars through carInstantion, then sets the first spawn delays. Update runs two
 * independent timers, and each calls its lane's spawn method when it expires and then rolls a new
 * delay. lvlController must be found before carInstantion runs, because the initial cars are
 * parented under its lines.
 */
using UnityEngine;

public class CarRoadDoubled : MonoBehaviour
{
    public GameObject[] carsPrefabs;
    public LvlController lvlController;
    public float deltaTime1;
    public float deltaTime2;
    public float currentTime1;
    public float currentTime2;
    public float speed;
    public float speed1;
    public float speed2;
    public int direction;
    public int lineNum;
    public int direction1;
    public int direction2;

	void Start () {
        lvlController = GameObject.Find("LvlController").GetComponent<LvlController>();
        currentTime1 = 0f;
        currentTime2 = 0f;

        // Random.Range with int arguments excludes the upper bound, so each direction is 0 or 1
        // and each speed below is 2, 3 or 4.
        direction1 = Random.Range(0, 2);
        direction2 = Random.Range(0, 2);

        speed1 = Random.Range(2, 5);
        // Turns direction 0 or 1 into a sign of -1 or +1; for example, speed 3 with direction 0
        // becomes -3.
        speed1 *= -1 + 2 * direction1;
        speed2 = Random.Range(2, 5);
        speed2 *= -1 + 2 * direction2;

        // Must come after the speeds and directions are set, because carInstantion copies them
        // into the shared speed and direction fields.
        carInstantion(lineNum);
        carInstantion(lineNum + 1);

        // Both bounds are divided by the absolute speed, so faster lanes spawn more often; at
        // speed 4 the first delay falls between 0.5 and 1.25 seconds.
        deltaTime1 = Random.Range(2 / Mathf.Abs(speed1), 5 / Mathf.Abs(speed1));
        deltaTime2 = Random.Range(2 / Mathf.Abs(speed2), 5 / Mathf.Abs(speed2));
    }

    private void Update()
    {
        currentTime1 += Time.deltaTime;
        currentTime2 += Time.deltaTime;
        if (currentTime1 > deltaTime1)
        {
            CarInstMth1(lineNum);
            currentTime1 = 0f;
            // Later delays use 12 instead of 5 as the upper bound, so gaps after the first spawned
            // car can be much wider.
            deltaTime1 = Random.Range(2 / Mathf.Abs(speed1), 12 / Mathf.Abs(speed1));
        }

        if (currentTime2 > deltaTime2)
        {
            CarInstMth2(lineNum + 1);
            currentTime2 = 0f;
            deltaTime2 = Random.Range(2 / Mathf.Abs(speed2), 12 / Mathf.Abs(speed2));
        }
    }

    public void CarInstMth1(int pt)
    {
        // Direction 1 spawns at x = 20 facing 0 degrees, and direction 0 spawns at x = -20 facing
        // 180 degrees; the prefab index 0 to 4 needs at least five entries in carsPrefabs.
        GameObject carInstance = Instantiate(carsPrefabs[Random.Range(0, 5)], new Vector3(-20 + 40 * direction1, 0, pt), Quaternion.Euler(0, 180 - 180 * direction1, 0));
        carInstance.GetComponent<objectMover>().direction = speed1;
    }

    public void CarInstMth2(int pt)
    {
        GameObject carInstance = Instantiate(carsPrefabs[Random.Range(0, 5)], new Vector3(-20 + 40 * direction2, 0, pt), Quaternion.Euler(0, 180 - 180 * direction2, 0));
        carInstance.GetComponent<objectMover>().direction = speed2;
    }

    public void carInstantion(int pt)
    {
        // Any pt other than lineNum is treated as the second lane.
        if (pt == lineNum)
        {
            direction = direction1;
            speed = speed1;
        }
        else
        {
            direction = direction2;
            speed = speed2;
        }
        int n = Random.Range(2, 5);
        // n cars are spaced evenly from x = -10 across 20 units; with n = 4 they sit at -10, -5, 0
        // and 5.
        float spawnZone = 20f / n;
        for (int i = 0; i < n; i++)
        {
            GameObject carInstance = Instantiate(carsPrefabs[Random.Range(0, 5)], new Vector3(-10 + i * spawnZone, 0, pt), Quaternion.Euler(0, 180 - 180 * direction, 0));
            if (direction == 1)
            {
                // Cars on direction 1 also get their z scale negated.
                carInstance.transform.localScale = new Vector3(carInstance.transform.localScale.x, carInstance.transform.localScale.y, -carInstance.transform.localScale.z);
            }
            carInstance.GetComponent<objectMover>().direction = speed;
            // lvlController.lines must have an entry at index pt, which is the lane's z value.
            carInstance.transform.parent = lvlController.lines[pt].transform;
        }
    }
}
