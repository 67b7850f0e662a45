/*
 * Drives a falling meteor's shadow sprite, which grows and darkens as the meteor drops. On any
 * collision it spawns an explosion, plays its sound and shakes the camera scaled by the distance
 * to the player, then fades the sprite out.
 */
using UnityEngine;

public class meteorScript : MonoBehaviour {

	public AudioSource explosionSound;
	public GameObject meteorParent;
	public GameObject explosion;
	public SpriteRenderer sprite;
	private float startPosy;
	private Transform ownTrans;
	public bool changeColor,changeColor2;
	public Transform player;

	public float timeAway;
	public float Magnitude;
	public float Roughness;
	public float FadeOutTime;
	public void Start () {
		startPosy = transform.position.y;
		ownTrans = GetComponent<Transform> ();
		changeColor = true;
		changeColor2 = false;
		GetComponent<Rigidbody> ().drag = 2.5f;
		player = GameObject.Find ("Player").GetComponent<Transform> ();
		timeAway = 0;

		Magnitude = 5.0f;
		Roughness = 5.0f;
		FadeOutTime = 3.0f;

	}



	void OnCollisionEnter(Collision collision){
		explode ();
	}
	public void explode(){
		GameObject meteorExplosion =  Instantiate (explosion,transform.position,Quaternion.identity);
		GetComponent<BoxCollider> ().enabled = false;
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem> ()) {
			ps.Stop ();
		}
		Destroy (meteorParent, 1);
		Destroy (meteorExplosion, 1);
		changeColor = false;
		changeColor2 = true;
		// Shake strength is divided by three times the distance; at 5 units the magnitude is 5 /
		// 15, about 0.33.
		float dist = Vector3.Magnitude (ownTrans.position - player.position)*3;
		explosionSound.Play ();
		EZCameraShake.CameraShaker.Instance.ShakeOnce (Magnitude / dist, Roughness, 0, FadeOutTime);
	}
	// Update is called once per frame
	public void Update () {
		if (changeColor) {
			Vector3 scale = sprite.transform.localScale;
			Color c = sprite.color;

			// t is the fraction of the starting height fallen. Starting at y = 20 and now at 10
			// gives t = 0.5, a scale of 2 × 0.125 = 0.25 and an alpha near 0.07.
			float t = -(ownTrans.position.y-startPosy) / startPosy;
			scale = Vector3.Lerp (Vector3.zero, Vector3.one * 2, Mathf.Pow (t, 3));
			c.a = Mathf.Lerp (0.01f, 0.9f, Mathf.Pow (t, 4));
			sprite.transform.localScale = scale;
			sprite.color = c;
		}

		if (changeColor2) {
			// Alpha reaches 0 after 0.2 seconds, before the parent is destroyed at 1 second.
			timeAway += Time.deltaTime * 5;
			Color c = sprite.color;
			c.a = Mathf.Lerp (0.9f, 0f, timeAway);
			sprite.color = c;
		}
	}
}
