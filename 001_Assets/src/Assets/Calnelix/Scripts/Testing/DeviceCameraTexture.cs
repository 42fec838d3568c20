/*
 * Plays the first webcam on this object's material, or logs an error if there is none. It then
 * scales the object in x and z to a fifth of the screen-corner offset.
 */
using UnityEngine;

public class DeviceCameraTexture : MonoBehaviour {
	void Start () {
		if (WebCamTexture.devices.Length == 0) {
			Debug.LogError("No camera device found.");
		} else {
			string deviceName = WebCamTexture.devices[0].name;
			WebCamTexture wct = new WebCamTexture(deviceName, 640, 320, 60);
			wct.Play();
			GetComponent<Renderer>().material.mainTexture = wct;
		}
		
		Vector3 screenTopRight = new Vector3(Screen.width,Screen.height,0);
		Vector3 screenExtents = Camera.main.ScreenToWorldPoint(screenTopRight);
		// Offset from the main camera to the world point under the screen's top-right corner.
		float myWidth = screenExtents.x - Camera.main.transform.position.x;
		float myDepth = screenExtents.y - Camera.main.transform.position.y;
		transform.localScale = new Vector3(myWidth *0.2f, 1, myDepth * 0.2f);
	}
}
