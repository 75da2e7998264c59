using UnityEngine;

/// <summary>
/// Turntable spin of the showcased car; only the car that spins can be painted.
/// </summary>
public class RotationCircular : MonoBehaviour {

	public float degreesPerSecond = 20f;

	void Update () {
		transform.rotation = Quaternion.Euler(0, degreesPerSecond * Time.deltaTime, 0) * transform.rotation;
	}
}
