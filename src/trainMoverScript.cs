using UnityEngine;

/// <summary>
/// Moves a train along x at a constant speed and destroys it beyond ±30.
/// </summary>
public class trainMoverScript : MonoBehaviour
{
    Transform owntransform;
    Vector3 newPosition;
    public float direction;
    // Start is called before the first frame update
    void Start()
    {
        owntransform = transform;
        newPosition = owntransform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Only positions strictly beyond ±30 are removed, so a train spawned at exactly ±30
        // survives its first frame.
        if (owntransform.position.x < -30)
        {
            Destroy(gameObject);
        }
        else if (owntransform.position.x > 30)
        {
            Destroy(gameObject);
        }
        // Movement is applied after Destroy in the same frame; the object is only removed at the
        // end of the frame.
        newPosition.x -= direction * Time.deltaTime;
        owntransform.position = newPosition;
    }
}
