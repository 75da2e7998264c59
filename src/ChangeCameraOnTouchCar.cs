/*
 * Forwards a click on this object to the camera toggle's NavigateCameras.
 */
using UnityEngine;

public class ChangeCameraOnTouchCar : MonoBehaviour {
	public CameraInCarToggle changeCamera;
	
	public void OnClick() {
		changeCamera.NavigateCameras();
	}
}
