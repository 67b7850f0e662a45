/*
 * Blends the main light between per-level presets of colour, intensity and rotation, choosing the
 * preset from the player's z position each frame. Start snaps the light to the preset of
 * LvlController's current level. Update then picks a target index through ChangeTo and lerps from
 * the previous index to it over changeTime seconds. The colors, intensities and rotations arrays
 * are indexed by level and need entries 0 to 3.
 */
using UnityEngine;

public class MainLightController : MonoBehaviour {

	public LvlController lvlController;

	public int currentLvl;

	public float intensity_min, intensity_max;

	public Color color_Standart,color_Water;

	public bool change;
	public bool max;
	public float changeTime,changeTimeCurrent;

	public Light mainLight;
	public Color[] colors;
	public Vector3[] rotations;
	public Transform ownTransform;
	public float[] intensities;
	public Transform player;
	public int state;
	public int indexLast;

	public Animator anim;
	// Use this for initialization
	public void Start () {
		ownTransform = GetComponent<Transform> ();
		change = false;
		changeTime = 3;
		changeTimeCurrent = 0;
		mainLight = GetComponent<Light> ();
		lvlController = GameObject.Find ("LvlController").GetComponent<LvlController> ();
		currentLvl = lvlController.currentLvl;
		mainLight.color = colors [currentLvl];
		ownTransform.rotation = Quaternion.Euler(rotations[currentLvl]);
		mainLight.intensity = intensities [currentLvl];
		if (currentLvl == 0) {
			GetComponent<Animator> ().enabled = true;
		}

		player = GameObject.Find ("Player").GetComponent<Transform>();
		state = currentLvl;
		indexLast = currentLvl;
		anim = GetComponent<Animator>();
	}

	public void ChangeToMax(){
		
		changeTimeCurrent = 0;
		max = true;
		change = true;
	}

	public void ChangeToMin(){
		changeTimeCurrent = 0;
		max = false;
		change = true;
	}
	/// <summary>
	/// Keeps the old state as the blend start and restarts the timer. The animator runs only in
	/// zone 0.
	/// </summary>
	public void ChangeTo(int i,bool enabled){
		indexLast = state;
		state = i;
		change = true;
		changeTimeCurrent = 0;
		anim.enabled = enabled;
	}
	public void Update(){
		if (player != null) {
			// Zones by z are: up to 99 is 0, above 99 and below 210 is 1, 210 to 309 is 2, and
			// above 309 is 3. The state check keeps the blend from restarting every frame.
			if (player.position.z > 99) {
				if (player.position.z < 210) {
					if (state != 1) {
						ChangeTo (1, false);
					}
				} else {
					if (player.position.z > 309) {
						if (state != 3) {
							ChangeTo (3, false);
						}
					} else {
						if (state != 2) {
							ChangeTo (2,false);
						}
					}
				}
			} else {
				if (state != 0) {
					ChangeTo (0,true);
				}
			}
		}

		if (change) {
			changeTimeCurrent += Time.deltaTime;
			if (changeTimeCurrent > changeTime) {
				changeTimeCurrent = changeTime;
				change = false;
			}
			// With changeTime 3, a blend 1.5 s in gives t = 0.5, the midpoint of both presets.
			// Clamping to changeTime makes the last frame land exactly on the target.
			float t = changeTimeCurrent / changeTime;
			mainLight.color = Color.Lerp (colors [indexLast], colors [state], t);
			mainLight.intensity = Mathf.Lerp (intensities [indexLast], intensities [state], t);
			ownTransform.rotation = Quaternion.Euler(Vector3.Lerp (rotations [indexLast], rotations [state],t));
		}
	}
}
