/*
 * Lays out floor tiles at each z from -10 to 29. For each x from -10 to 10, it places an
 * environment prefab with a 1-in-4 chance.
 */
using UnityEngine;

public class LavaLvlController : MonoBehaviour
{

    public GameObject[] so_floor;
    public GameObject[] so_enemies;
    public GameObject[] so_environment;
    public int HalflenghtMax;

    void Start()
    {
        HalflenghtMax = 10;
        for (int i = -10; i < 30; i++)
        {
            
            Instantiate(so_floor[0], new Vector3(0, 0, i), Quaternion.identity);

            for (int y = -HalflenghtMax; y <= HalflenghtMax; y++)
            {
                int r = Random.Range(0, 4);
                // Random.Range(0, 4) yields 0 to 3, and only 3 passes, so the chance is 1 in 4.
                if (r > 2)
                {
                    // The integer Random.Range(0, 1) returns only 0.
                    Instantiate(so_environment[Random.Range(0, 1)], new Vector3(y, 0, i), Quaternion.identity);
                }
            }
        }
    }
}
