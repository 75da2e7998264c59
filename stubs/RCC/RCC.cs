// Stand-in for the RCC car-physics package: the controller fields the game sets and reads, speed in
// km/h from the rigidbody, the gas pedal pushing the car toward maxspeed and the arrows turning it
// while it may be driven, and the static events; the camera, its config, the NGUI pedals and the steering wheel keep their state.
using System.Collections;
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public delegate void CarCollision(GameObject car, GameObject collision);
	public static event CarCollision OnCarCollision;
	public delegate void CarGearChange();
	public static event CarGearChange OnCarGearChange;
	public delegate void CarResetToRoad(GameObject car);
	public static event CarResetToRoad OnCarResetToRoad;

	public enum WheelType { FWD, RWD, AWD }
	public WheelType _wheelTypeChoise;
	public bool canControl = true, AIController, mobileController, useAccelerometerForSteer, steeringWheelControl, headLightsOn;
	public float minEngineRPM, maxEngineRPM, engineTorque = 1000, gearShiftRate, maxspeed = 200, brake = 250;
	public RCCNGUIController gasPedal, brakePedal, leftArrow, rightArrow;
	public SteeringWheelController NGUISteeringWheelController;
	public bool nitroOn;
	const float turnDegreesPerSecond = 60;

	/// <summary>km/h.</summary>
	public float speed { get { return rigidbody != null ? rigidbody.velocity.magnitude * 3.6f : 0; } }

	void FixedUpdate()
	{
		if (!canControl || AIController || rigidbody == null) return;
		if (gasPedal != null && gasPedal.pressing && speed < maxspeed)
			rigidbody.AddForce(transform.forward * engineTorque);
		if (brakePedal != null && brakePedal.pressing)
			rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, Vector3.zero, brake / 3.6f * Time.deltaTime);
		float steer = (rightArrow != null && rightArrow.pressing ? 1 : 0) - (leftArrow != null && leftArrow.pressing ? 1 : 0);
		if (steer != 0)
		{
			transform.rotation = transform.rotation * Quaternion.Euler(0, steer * turnDegreesPerSecond * Time.deltaTime, 0);
			rigidbody.velocity = transform.forward * rigidbody.velocity.magnitude;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!AIController && OnCarCollision != null) OnCarCollision(gameObject, collision.gameObject);
	}

	public IEnumerator ShowNitroPowerFX()
	{
		nitroOn = true;
		Debug.Log("RCC: nitro");
		yield return new WaitForSeconds(1);
		nitroOn = false;
	}
}

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;
	public float distance = 6;
}

public class RCCCarCameraConfig : MonoBehaviour { public float distance = 6; }

/// <summary>A pedal or button, held or not.</summary>
public class RCCNGUIController : MonoBehaviour
{
	public bool pressing;
}

public class SteeringWheelController : MonoBehaviour { }
