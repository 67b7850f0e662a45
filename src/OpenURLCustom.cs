/*
 * Opens the inspector-set URL through Application.OpenURL.
 */
using UnityEngine;

public class OpenURLCustom : MonoBehaviour {

	public string URL;
	public void OpenURLCustomMth(){
		Application.OpenURL (URL);
	}

}
