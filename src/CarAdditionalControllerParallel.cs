/*
 * Declares the same four static events as CarAdditionalController, but as separate types with
 * their own subscriber lists, plus handlers that freeze or restore Time.timeScale. Its lifecycle
 * and trigger methods have empty bodies.
 */
using UnityEngine;

public class CarAdditionalControllerParallel : MonoBehaviour {
	public delegate void DisableWrongDirection();
	public static event DisableWrongDirection OnDisableWrongDirection;
	public delegate void EnableWrongDirection();
	public static event EnableWrongDirection OnEnableWrongDirection;
	public delegate void PoliceCarHit(Collision coll);
	public static event PoliceCarHit OnPoliceCarHit;
	public delegate void CarHitTerrainOrAICars(Collision coll);
	public static event CarHitTerrainOrAICars OnCarHitTerrainOrAICars;

	#region Car Property Setup

	void OnEnable() {
	}

	void OnDisable() {
	}

	void HandleOnSlowMotionCrash() {
		Debug.Log ("Enabling Slow Motion");
		// A timeScale of 0 stops physics and every timer based on scaled time.
		Time.timeScale = 0f;
	}

	void HandleOnFinishSlowMotionCrash() {
		Debug.Log ("Disabling Slow Motion");
		Time.timeScale = 1f;
	}

	void Awake(){

	}

	#endregion

	void OnTriggerEnter(Collider other){

	}
		
	void OnTriggerExit(Collider other){

	}
}
