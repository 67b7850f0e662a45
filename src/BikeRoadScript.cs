/*
 * Fills one lane at this object's z with bikes all heading one way. Start lays out an initial row
 * across x from -20 to 20, then Update spawns one more bike at the lane's start edge after each
 * random delay.
 */
using UnityEngine;

public class BikeRoadScript : MonoBehaviour
{
	public GameObject[] bikePref;
	public float speed;
	public int direction;
	public float i;
	public float deltaTime;    
    public float currentTime;

	void Start ()
	{
		i = GetComponent<Transform>().position.z;
		// With count 8, distance is 5, so slot k sits near -15 + 5k, jittered by up to a third of
		// the gap.
		int count = Random.Range(5, 11);
		float distance = 40f/(count);

		speed = Random.Range(1.5f, 3f);
		direction = Random.Range(0, 2);
		speed *= (-1 + (2*direction));
		bool empty = false;
		for (int k = 0; k < count; k++) 
		{
			// A slot is skipped only on a roll of 0 while none is skipped yet, so each row has at
			// most one gap.
			if (Random.Range(0, count) > 0 || empty)
			{
				GameObject x = Instantiate(bikePref[Random.Range(0, 2)], new Vector3(-20 + distance*(k + 1) + Random.Range(-distance/3, distance/3), 0.25f, i), Quaternion.Euler(0, 180 - 180*direction, 0));
				x.GetComponent<objectMover>().direction = speed;
			}
			else
			{
				empty = true;
			}
		}
 
		// The delay shrinks as speed grows: at speed 2 it falls between 0.75 and 5 seconds.
		deltaTime = Random.Range(1.5f/(Mathf.Abs(speed)), 10f/(Mathf.Abs(speed)));
    	currentTime = 0;
	}

    public void BikeInstMth()
    {
		GameObject x = Instantiate(bikePref[Random.Range(0, 2)], new Vector3(-20 + 40*direction, 0.25f, i), Quaternion.Euler(0, 180 - 180*direction, 0));
		x.GetComponent<objectMover>().direction = speed;
    }

	void Update ()
	{
		currentTime += Time.deltaTime;
		if (currentTime > deltaTime)
		{
			BikeInstMth();
			currentTime = 0;
    		deltaTime = Random.Range(1.5f/(Mathf.Abs(speed)), 10f/(Mathf.Abs(speed)));
    	}
	}
}
