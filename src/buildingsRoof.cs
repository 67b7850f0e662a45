/*
 * Adds a random roof from one of the first two prefabs, placed above this building and parented to
 * it.
 */
using UnityEngine;

public class buildingsRoof : MonoBehaviour {

	public GameObject[] prefabs;
	public Vector3 InstPos;
	private Transform ownTransform;
	// Use this for initialization
	void Start () {
		ownTransform = GetComponent<Transform>();
		InstPos = new Vector3(ownTransform.position.x, 1.5f, ownTransform.position.z);
		int rand1 = Random.Range(0, 2);
		int ang = 180;
		if (rand1 == 0)
		{
			// Only the first prefab gets a random quarter-turn. The second always uses 180°.
			ang = 90*Random.Range(0, 4);
		}
		GameObject roof = Instantiate(prefabs[rand1], InstPos, Quaternion.Euler(0, ang, 0));
		roof.transform.parent = ownTransform;
	}
}
