using UnityEngine;

public class RotateObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spins about the vertical axis at 40 degrees per second, independent of frame rate.
        transform.Rotate(Vector3.up * Time.deltaTime * 40);
    }
}
