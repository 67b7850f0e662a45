/*
 * Recolours a checkpoint's two sprites, two texts and image once the player's z passes this
 * object's z, then disables the component so Update stops checking. Start runs the same test, so a
 * checkpoint already behind the player on load is coloured at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckPointLineCollorer : MonoBehaviour {
	public SpriteRenderer[] c_spriteRenderers;
	public Text[] c_texts;
	public Image c_image;
	public PlayerController player;
	public Transform ownTransform;
	public Color[] colors;
	public bool changed;
	// Use this for initialization
	public void Start () {
		changed = false;
		ownTransform = GetComponent<Transform> ();
		player = GameObject.Find ("Player").GetComponent<PlayerController>();
		if (player.ownTransform.position.z > ownTransform.position.z)
		{
			ChangeCheckPointsColor ();
			changed = true;
			enabled = false;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// player is only assigned in Start, so this null check skips frames where the Find lookup
		// produced nothing.
		if (player != null)
		{
			if (player.ownTransform.position.z > ownTransform.position.z)
			{
				ChangeCheckPointsColor ();
				changed = true;
				enabled = false;
			}
		}
	}
	/// <summary>
	/// colors needs at least four entries: index 0 for both sprites, 1 and 2 for the two texts, and
	/// 3 for the image.
	/// </summary>
	public void ChangeCheckPointsColor()
	{
		c_spriteRenderers [0].color=colors[0];
		c_spriteRenderers [1].color=colors[0];
		c_texts [0].color = colors[1];
		c_texts [1].color = colors[2];
		c_image.color = colors[3];
	}
}
