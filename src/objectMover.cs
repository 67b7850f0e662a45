/*
 * Slides an object along x at direction units per second until it leaves the -20 to 20 band. When
 * it hits the floor it plays its particles and sound, and removes itself once the effect ends.
 */
using UnityEngine;
using EZCameraShake;

public class objectMover : MonoBehaviour {

	public Vector3 startPos;
	private Transform owntransform;
	private Vector3 newPosition;
	public bool destroy;
	public bool enableMove;
	public float direction;

	public AudioSource explodeSound;

	void Start () {
		enableMove = true;
		owntransform = transform;
		newPosition = owntransform.position;
		startPos = newPosition;
	}

	// Update is called once per frame
	void Update () {
		if (enableMove) {
			if (owntransform.position.x < -20) {

				Destroy (gameObject);
			} else {
				if (owntransform.position.x > 20) {
					Destroy (gameObject);
				}
			}
			// Only x changes. y and z stay at their start values because the cached newPosition
			// overwrites the transform every frame.
			newPosition.x -= direction * Time.deltaTime;
			owntransform.position = newPosition;
		}
	}

	public void OnCollisionEnter(Collision other){

		if (other.gameObject.name == "floor") {
			GetComponentInChildren<ParticleSystem> ().Play ();
			explodeSound.Play ();
			GetComponentInChildren<MeshRenderer> ().enabled = false;
			GetComponentInChildren<Rigidbody> ().isKinematic = true;
			destroy = false;
			Destroy (gameObject, GetComponentInChildren<ParticleSystem> ().duration);
			GetComponentInChildren<BoxCollider> ().enabled = false;
		}
	}
}
