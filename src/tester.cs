/*
 * On Awake, places ten copies of example along the z axis at 0 through 9.
 */
using UnityEngine;

public class tester : MonoBehaviour
{
    public GameObject example;
    private void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            Instantiate(example, Vector3.forward * i, Quaternion.identity);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
