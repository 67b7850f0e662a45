/*
 * Moves a camera rig after suspectPoint in x and z, at a height pt that two coroutines ease along
 * with the zoom. The coroutines share sizeDownBool, so starting one cancels the other's loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

	public Camera mainCam;
	public GameObject suspectPoint;
	public Vector3 velocity;
	public float velocity2;
	public float velocity3;
	public float velocity4;
	public float velocity5;

	public Transform ownTransform;
	private Vector3 intermediatePosition;
	private PlayerController player;
	private float startX;
	public float maxDistanceX;
	public float pt;
	public float height;
	public Coroutine coroutine;
	public bool sizeDownBool;
	public float camZoomSize;
	public float camNormalSize;

	// Use this for initialization
	void Start ()
	{
		height = 3f;
		camZoomSize = 2.5f;
		camNormalSize = 5f;
		sizeDownBool = false;
		ownTransform = GetComponent<Transform>();
		player = GameObject.Find("Player").GetComponent<PlayerController>();

		// The screen's height/width ratio is moved halfway toward aspectWay before scaling both
		// sizes. At a ratio of 1.0 it becomes about 1.58, so the sizes scale by about 0.73 (normal
		// about 3.65, zoom about 1.83).
		float aspectWay = 2.1653333f;
		float screenRatio = (float)Screen.height / Screen.width;
		screenRatio += (aspectWay - screenRatio) * 0.5f;
		camNormalSize = camNormalSize*screenRatio/aspectWay;
		camZoomSize = camZoomSize*screenRatio/aspectWay;

		height += camNormalSize-camZoomSize;

		// A zero stored for this level starts the camera zoomed in. Any other value starts it at
		// normal size.
		string key = "storyTellingPanel" + player.currentLvl.ToString();
		if (PlayerPrefs.GetInt(key, 0) == 0)
		{
			mainCam.orthographicSize = 2.5f;
			pt = 3f;
			Vector3 vec = mainCam.transform.position;
			vec.y = height;
			mainCam.transform.position = vec;
		}
		else
		{
			pt = height;
			mainCam.orthographicSize = camNormalSize;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		intermediatePosition = suspectPoint.transform.position;
		intermediatePosition.y = pt;
		// SmoothDamp needs the same velocity field every frame to keep the motion continuous.
		ownTransform.position = Vector3.SmoothDamp(ownTransform.position, intermediatePosition, ref velocity, 0.1f);
	}

	public IEnumerator sizeDown()
	{
		sizeDownBool = true;
		while (mainCam.orthographicSize > camZoomSize + 0.01f && sizeDownBool)
		{
			mainCam.orthographicSize = Mathf.SmoothDamp(mainCam.orthographicSize, camZoomSize, ref velocity4, 0.5f);
			pt = Mathf.SmoothDamp(pt, 3f, ref velocity5, 0.5f);
			yield return new WaitForEndOfFrame();
		}
		// A zoom-out that cut the loop short keeps its own easing.
		if (sizeDownBool)
		{
			mainCam.orthographicSize = camZoomSize;
			pt = 3f;
		}
		print("enter");
	}

	public IEnumerator sizeBack()
	{
		sizeDownBool = false;
		while (mainCam.orthographicSize < camNormalSize - 0.01f && !sizeDownBool)
		{
			mainCam.orthographicSize = Mathf.SmoothDamp(mainCam.orthographicSize, camNormalSize, ref velocity2, 0.5f);
			pt = Mathf.SmoothDamp(pt, height, ref velocity3, 0.5f);
			yield return new WaitForEndOfFrame();
		}
		if (!sizeDownBool)
		{
			mainCam.orthographicSize = camNormalSize;
			pt = height;
		}
	}
}
