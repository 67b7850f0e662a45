/*
 * Fills one lane, at this object's z position, with cars sharing a single random speed and
 * direction, then keeps spawning more at the lane's edge on a random timer. Start fills the lane
 * and sets the first delay. Update accumulates time and calls CarInstMth whenever the delay
 * passes.
 */
using UnityEngine;

public class CarRoadSingle : MonoBehaviour {
    public GameObject[] carPrefs;
    public float speed;
    public int direction;
    public float i;
    public float deltaTime;
    public float currentTime;

    // Use this for initialization
    void Start () {
        i = GetComponent<Transform>().position.z;
        // Places n = 5 to 10 cars at slot centres -20 + spawnZone * (k + 1), each shifted by up to
        // a third of a slot; with n = 8, slot 0 is centred at -15.
        int n = Random.Range(5, 11);
        float spawnZone = 40f / n;
        speed = Random.Range(1.5f, 3f);
        direction = Random.Range(0, 2);
        speed *= -1 + 2 * direction;
        bool GenerateEmptyCar = false;
        for (int k = 0; k < n; k++)
        {
            // Random.Range(0, n) returns 0 with chance 1/n, which leaves that slot empty. Once a
            // slot is skipped, GenerateEmptyCar forces every later slot to be filled, so at most
            // one gap appears.
            if (Random.Range(0, n) > 0 || GenerateEmptyCar)
            {
                GameObject carInstance = Instantiate(carPrefs[Random.Range(0, 5)], new Vector3(-20 + spawnZone * (k + 1) + Random.Range(-spawnZone / 3, spawnZone / 3), 0, i), Quaternion.Euler(0, 180 - 180 * direction, 0));
                carInstance.GetComponent<objectMover>().direction = speed;
            }    
            else
            {
                GenerateEmptyCar = true;
            }
        }
        // The first delay is 2 to 5 units of distance divided by speed; Update later widens the
        // upper bound to 10.
        deltaTime = Random.Range(2 / Mathf.Abs(speed), 5 / Mathf.Abs(speed));
        currentTime = 0f;
    }

    public void CarInstMth()
    {
        // Direction 1 enters at x = 20 and direction 0 at x = -20, matching the sign already
        // applied to speed.
        GameObject carInstance = Instantiate(carPrefs[Random.Range(0, 5)], new Vector3(-20+40*direction, 0, i), Quaternion.Euler(0, 180-180 * direction, 0));
        carInstance.GetComponent<objectMover>().direction = speed;
    }

    private void Update()
    {
        currentTime += Time.deltaTime;
        if (currentTime> deltaTime)
        {
            CarInstMth();
            currentTime = 0f;
            deltaTime = Random.Range(2 / Mathf.Abs(speed), 10 / Mathf.Abs(speed));
        }
    }
}
