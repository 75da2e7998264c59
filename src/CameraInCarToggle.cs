using UnityEngine;

/// <summary>
/// Switches between the chase camera and the camera inside the car, whose body is hidden meanwhile.
/// </summary>
public class CameraInCarToggle : MonoBehaviour {

	public GameObject ChaseCamera;
	public GameObject[] CameraInCarReference;
	public GameObject[] BodyCar;
	public bool inCar;

	public void NavigateCameras () {
		inCar = !inCar;
		ChaseCamera.SetActive(!inCar);
		foreach (GameObject cameraInCar in CameraInCarReference) {
			cameraInCar.SetActive(inCar);
		}
		foreach (GameObject body in BodyCar) {
			body.SetActive(!inCar);
		}
		Debug.Log(inCar ? "Camera: in car" : "Camera: chase");
	}
}
