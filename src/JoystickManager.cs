/*
 * Declares the on-screen control layouts as an enum, with nothing else.
 */
using UnityEngine;

public class JoystickManager : MonoBehaviour {

	public enum JoystickModes { Accelerometer, SteeringWheelR, SteeringWheelL, DigitalLeft, DigitalRight, DigitalFull }
}
