/*
 * Builds a form with one field. The Upload coroutine posts it with UnityWebRequest and logs either
 * the request error or a completion message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class networkingTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		WWWForm form = new WWWForm ();
		form.AddField("myField","myData");
	}

	IEnumerator Upload() {
		WWWForm form = new WWWForm();
		form.AddField("myField", "myData");

		using (UnityWebRequest www = UnityWebRequest.Post("http://www.upload-host.example/myform", form)) {
			// The coroutine resumes when the request finishes, and the using block disposes the
			// request afterwards.
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError) {
				Debug.Log(www.error);
			} else {
				Debug.Log("Form upload complete!");
			}
		}
	}

}
