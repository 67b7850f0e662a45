/*
 * Plays the box's animation and its sound when StartAnimation is called. StartAnimation uses the
 * Animator cached in Start, so it needs Start to have run and an AudioSource on the same object.
 */
using UnityEngine;

public class MagicBox : MonoBehaviour {

	public Animator anim;
	public Transform animatedTransform;
	public bool keepingAnimatedTransform;
	// Use this for initialization
	public void Start () {
		anim = GetComponent<Animator> ();
	}
	public void StartAnimation(){
		keepingAnimatedTransform = true;
		anim.Play ("magicBoxAnimation");
		GetComponent<AudioSource> ().Play ();
	}
	void LateUpdate(){
		if (keepingAnimatedTransform) {
			animatedTransform.rotation = animatedTransform.rotation;
		}
	}
}
