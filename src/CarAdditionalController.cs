/*
 * Tracks a player car along a looping list of waypoints, warns when it drives the wrong way, puts
 * it back on the road on request, and reports collisions through static events. Awake caches the
 * starting pose. Start takes the default waypoint container from GameController's map manager,
 * flattens its children into the waypoints array and picks a first target. Each Update starts a
 * wrong-direction check, optionally records a new path, and advances or recomputes
 * currentWaypoint. The static flags and events are shared by every instance, so listeners hear
 * from all cars and the last writer wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarAdditionalController : MonoBehaviour {
	/// <summary>
	/// These events are static, so one subscription receives the events raised by every car that
	/// carries this component.
	/// </summary>
	public delegate void DisableWrongDirection();
	public static event DisableWrongDirection OnDisableWrongDirection;
	public delegate void EnableWrongDirection();
	public static event EnableWrongDirection OnEnableWrongDirection;
	public delegate void PoliceCarHit(Collision coll);
	public static event PoliceCarHit OnPoliceCarHit;
	public delegate void CarHitTerrainOrAICars(Collision coll);
	public static event CarHitTerrainOrAICars OnCarHitTerrainOrAICars;

	public Vector3 previousPosition;
	public float calculatedDistance;
	Vector3 originalTransformPosition;
	Quaternion originalTransformRotation;
	public float resetTime = 3f;
	/// <summary>
	/// FlipCar ignores reset requests that arrive less than this many seconds after the last
	/// accepted one, as measured by resetCarKeyTimer.
	/// </summary>
	private float resetCarTimeLimit = 3f;

	bool checkingWrongDirection;
	/// <summary>
	/// Seconds the car must keep facing away from the next waypoint before OnEnableWrongDirection
	/// is raised.
	/// </summary>
	public float maxTimeToShowWrongDirectionMessage = 2f;

	/// <summary>
	/// True while the car is inside a ShortCutStreetsController trigger; on tracks 1, 2 and 3 it
	/// suppresses the wrong-direction check.
	/// </summary>
	bool ignoreWrongDirection;

	Transform myTransform;

	[HideInInspector]
	public Transform[] waypoints;
	[Header ("Car Controller Properties")]
	public GameObject waypointContainer;

	bool processingTrigger;

	public static bool carOnTheTerrain;

	public static bool flippingCar;

	float resetTimer;
	float resetShowWrongDirectionTimer;

	float resetCarKeyTimer;

	/// <summary>
	/// Read by moveToLatestWayPoint when the car is reset, and its position is used there, so it
	/// must be assigned before any reset happens.
	/// </summary>
	public static Transform latestPositionRestart = null;

	public static bool carIsFlying;

	/// <summary>
	/// Index into waypoints of the point the car is heading for; oldCurrentWaypoint holds the index
	/// it targeted before.
	/// </summary>
	public int currentWaypoint;
	public int oldCurrentWaypoint;

	public int PositionTakeover = 7;

	/// <summary>
	/// Horizontal distance in world units at which the target waypoint counts as reached; four
	/// times this value marks the car as off course. Track 4 uses 10 instead of 20.
	/// </summary>
	private float incrementalWayPoint = 20f;

	/// <summary>
	/// Makes setPositionToStoreNewWaypointPath run once each time CreateNewPath changes from false
	/// to true.
	/// </summary>
	private bool setForFirstTime;

	public static GameObject shadowCar;

	/// <summary>
	/// While true, Update drops a new waypoint after each stretch of travel longer than about 14.1
	/// units (a squared distance above 200).
	/// </summary>
	public bool CreateNewPath;

	Vector3 OldPosition;
	Vector3 CurrentPosition;
	GameObject WaypointNew;
	int NewWaypointCounter;

	public List<GameObject> WaypointDymanicallyGenerated = new List<GameObject>();

	public Transform otherWaypoint;

	void OnEnable() {
		RCCCarControllerV2.OnCarResetToRoad += FlipCar;
		GameController.OnSlowMotionCrash += HandleOnSlowMotionCrash;
		GameController.OnFinishSlowMotionCrash += HandleOnFinishSlowMotionCrash;
	}

	void OnDisable() {
		RCCCarControllerV2.OnCarResetToRoad -= FlipCar;
		GameController.OnSlowMotionCrash -= HandleOnSlowMotionCrash;
		GameController.OnFinishSlowMotionCrash -= HandleOnFinishSlowMotionCrash;
	}

	/// <summary>
	/// A timeScale of 0 also makes Time.deltaTime 0, so the timers in this class stop advancing
	/// until the finish handler restores 1.
	/// </summary>
	void HandleOnSlowMotionCrash() {
		Debug.Log ("Enabling Slow Motion");
		Time.timeScale = 0f;
	}

	void HandleOnFinishSlowMotionCrash() {
		Debug.Log ("Disabling Slow Motion");
		Time.timeScale = 1f;
	}

	void Awake(){
		ignoreWrongDirection = false;
		myTransform = transform;
		originalTransformPosition = myTransform.position;
		originalTransformRotation = myTransform.rotation;
		previousPosition = myTransform.position;
		// A child named shadowplane is required; without it .gameObject is read on null. The field
		// is static, so the last car to wake overwrites it.
		shadowCar = transform.FindChild("shadowplane").gameObject;

		if (GameController.trackId == 4) {
			incrementalWayPoint = 10f;
		}

	}

	void Start () {

		waypointContainer = GameController.Instance.mapManager.defaultWaypointContainer;

		checkingWrongDirection = false;

		// Without a container, waypoints stays null, and Update skips both waypoint tracking and
		// the wrong-direction check.
		if (waypointContainer != null)
		{
			GetWaypoints();
			// getClosestWayPoint returns the index after the nearest point, so the car starts out
			// targeting the point ahead of it.
			currentWaypoint = getClosestWayPoint();
		}
	}

	void setPositionToStoreNewWaypointPath()
	{
		if (CreateNewPath)
		{
			// OldPosition anchors the first distance measured by StoreNewWaypointPath, and the new
			// root object collects every waypoint dropped afterwards.
			OldPosition = transform.position;
			WaypointNew = new GameObject ();
			WaypointNew.name = "NewWaypointPath";
			WaypointNew.transform.position = new Vector3 (0,0,0);
			WaypointNew.AddComponent<WaypointsHolder> ();
		}

	}
				
	void Update () {

		resetCarKeyTimer += Time.deltaTime;
		previousPosition = myTransform.position;

		if (waypointContainer != null) {
			// A new coroutine starts every frame; the checkingWrongDirection flag makes
			// overlapping runs exit early.
			StartCoroutine(CheckWrongDirection());
		}

		if (CreateNewPath && setForFirstTime == false) {
			setForFirstTime = true;
			setPositionToStoreNewWaypointPath ();
		} else if (CreateNewPath == false) {
			setForFirstTime = false;
		}

		if (CreateNewPath) {
			StoreNewWaypointPath ();
		}

		if (waypoints != null && waypoints.Length > 0) {
			SetCurrentWaypoint ();
		}
	}

	private void SetCurrentWaypoint(){
		// The waypoint is lifted to the car's own height, so only horizontal distance counts. With
		// incrementalWayPoint at 20, a distance under 20 advances the index (wrapping from last to
		// 0), a distance over 80 re-picks the point after the nearest, and anything in between
		// keeps the current target.
		var target = myTransform.InverseTransformPoint(
			new Vector3(
				waypoints[currentWaypoint].position.x,
				myTransform.position.y,
				waypoints[currentWaypoint].position.z
			)
		);

		float distance = target.magnitude;


		if (distance < incrementalWayPoint) {
			oldCurrentWaypoint = currentWaypoint;
			currentWaypoint++;
			if (currentWaypoint >= waypoints.Length) {
				currentWaypoint = 0;
			}
		} else if (distance > (4*incrementalWayPoint)) {
			
			Debug.Log ("Calculando closest waypoint");
			int closestWayPoint = getClosestWayPoint ();
			currentWaypoint = closestWayPoint;

			// When the new index is 0 or 1, oldCurrentWaypoint becomes 0 rather than wrapping to
			// the last point.
			if (currentWaypoint-1 > 0) {
				oldCurrentWaypoint = currentWaypoint-1;
			} else {
				oldCurrentWaypoint = 0;
			}
		}
	}

	public void GetWaypoints () {
		// GetComponentsInChildren includes the container itself, hence the length minus one. Its
		// hierarchy order, grandchildren included, defines the order of the route.
		var wpts = waypointContainer.GetComponentsInChildren<Transform>();
		waypoints = new Transform[wpts.Length - 1];
		int n = 0;
		foreach (Transform wpt in wpts)
		{
			if(wpt != waypointContainer.transform) {
				waypoints[n] = wpt;
				n++;
			}
		}
	}

	void StoreNewWaypointPath()
	{
		Vector3	v = transform.position - OldPosition; //overhead
		float distance = v.sqrMagnitude; //no overhead
		Debug.Log ("Distancia: " + distance);
		// The comparison uses squared distance, so 200 corresponds to about 14.14 units.
		if (distance > 200) {
			NewWaypointCounter ++;
			GameObject waypoint = new GameObject ();
			waypoint.transform.parent = WaypointNew.transform;
			waypoint.transform.position = transform.position;
			waypoint.name = "Waypoint"+NewWaypointCounter.ToString();
			waypoint.AddComponent<WaypointBase> ();
			WaypointDymanicallyGenerated.Add (waypoint);
			OldPosition = transform.position;
		} 
	}

	public void moveToClosestWayPoint()
	{
		Transform closestWayPoint = null;
		float minimumPosition = 1000000;
		int position = 0;
		int positionClosest = 0;
		int positionNext = 0;
		foreach (Transform wayPoint in waypoints) {
			var diff =	myTransform.position - wayPoint.position; //overhead
			var curDistance = diff.sqrMagnitude; //no overhead (like by normalize)
			if (curDistance < minimumPosition) {
				closestWayPoint = wayPoint;
				minimumPosition = curDistance;
				positionClosest = position;
			}
			position++;
		}

		myTransform.position = closestWayPoint.position;

		if ((positionClosest + 1) > (waypoints.Length) - 1) {
			positionNext = 0;
		} else {
			positionNext = positionClosest + 1;
		}

		Vector3 _direction = (waypoints [positionNext].position);
		myTransform.LookAt (_direction);
	}

	public void moveToLatestWayPoint()
	{
		// flippingCar is raised while the car is moved, then lowered again before the method
		// returns.
		flippingCar = true;

		int closestWayPoint = getClosestWayPointFromLastValidPoint (latestPositionRestart);

		Transform waypoint = waypoints [closestWayPoint];
		myTransform.position = waypoint.position;

		Transform waypointNext = waypoints[getNextValidWaypointFromIndexWaypoint(closestWayPoint)];
		myTransform.LookAt (waypointNext);

		flippingCar = false;
	}

	public Transform getNextWayPoint()
	{
		Transform closestWayPoint = waypoints[getClosestWayPoint()];

		return closestWayPoint;
	}

	/// <summary>
	/// Despite its name, it returns the index after the nearest waypoint. With 5 points and the
	/// nearest at index 4 it returns 0. If no point is within 1000 units, positionClosest stays 0
	/// and it returns 1.
	/// </summary>
	public int getClosestWayPoint(){
		Transform closestWayPoint = null;
		float minimumPosition = 1000000;
		int position = 0;
		int positionClosest = 0;
		int positionNext = 0;
		foreach (Transform wayPoint in waypoints) {
			var diff =	myTransform.position - wayPoint.position; //overhead
			var curDistance = diff.sqrMagnitude; //no overhead (like by normalize)
			if (curDistance < minimumPosition) {
				closestWayPoint = wayPoint;
				minimumPosition = curDistance;
				positionClosest = position;
			}
			position++;
		}

		if ((positionClosest + 1) > (waypoints.Length) - 1) {
			positionNext = 0;
		} else {
			positionNext = positionClosest + 1;
		}


		return positionNext;
	}

	/// <summary>
	/// Only indices strictly above minimumWaypointRequired are considered; with 12, the search
	/// starts at 13. The scan stops early once a qualifying point's squared distance falls below
	/// incrementalWayPoint. Like getClosestWayPoint, it returns the index after the best match.
	/// </summary>
	public int getClosestWayPointReferencedByMinimumOriginalWaypoint(int minimumWaypointRequired){
		Transform closestWayPoint = null;
		float minimumPosition = 1000000;
		int position = 0;
		int positionClosest = 0;
		int positionNext = 0;
		foreach (Transform wayPoint in waypoints) {
			var diff =	myTransform.position - wayPoint.position; //overhead
			var curDistance = diff.sqrMagnitude; //no overhead (like by normalize)
			if (curDistance < minimumPosition && (position > minimumWaypointRequired)) {
				closestWayPoint = wayPoint;
				minimumPosition = curDistance;
				positionClosest = position;
			
				if (curDistance < incrementalWayPoint) {
					break;
				}
			}
			position++;
		}

		if ((positionClosest + 1) > (waypoints.Length) - 1) {
			positionNext = 0;
		} else {
			positionNext = positionClosest + 1;
		}


		return positionNext;
	}

	/// <summary>
	/// Unlike the other searches, it measures from latestPosition rather than from the car, and it
	/// returns the nearest index itself.
	/// </summary>
	public int getClosestWayPointFromLastValidPoint(Transform latestPosition){
		Transform closestWayPoint = null;
		float minimumPosition = 1000000;
		int position = 0;
		int positionClosest = 0;

		Debug.Log ("Numero de waypoints: " + waypoints.Length);

		foreach (Transform wayPoint in waypoints) {
			var diff =	latestPosition.position - wayPoint.position; //overhead
			var curDistance = diff.sqrMagnitude; //no overhead (like by normalize)
			if (curDistance < (minimumPosition)) {
				closestWayPoint = wayPoint;
				minimumPosition = curDistance;
				positionClosest = position;
			}
			position++;
		}

		return positionClosest;
	}

	int getNextValidWaypointFromIndexWaypoint(int indexWaypoint){
		if ((indexWaypoint + 1) > (waypoints.Length) - 1) {
			return 0;
		} else {
			return indexWaypoint + 1;
		}
	}
		
		
	/// <summary>
	/// Every car receives RCCCarControllerV2.OnCarResetToRoad, so the name comparison limits the
	/// reset to the car that was named.
	/// </summary>
	public void FlipCar(GameObject car){
		if (car.name == gameObject.name) {
			Debug.Log ("*********** Resetting Car: " + car.name);

			if (resetCarKeyTimer < resetCarTimeLimit) {
				return;
			}
			resetCarKeyTimer = 0f;

			carOnTheTerrain = false;
			moveToLatestWayPoint ();
			myTransform.position += Vector3.up * 0.05f; //Only moving car in the Y index (for other tracks let it like this, for tracks with cliff may have problem)
			// Clearing both velocities keeps the car from carrying its previous motion into the
			// reset pose.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			resetTimer = 0f;

			carIsFlying = false;
		}
	}
		

	void OnTriggerEnter(Collider other){
		if (processingTrigger){
			return;
		}

		processingTrigger = true;
		if (other.gameObject.layer == LayerMask.NameToLayer("T4MObj")) {
			// Whether touching this layer counts as being on the terrain depends on the current
			// track, through GeneralFunctions.
			carOnTheTerrain = GeneralFunctions.GetEvalTerrainBasedOnTrack ();
		} else if (other.gameObject.layer == LayerMask.NameToLayer ("ShortCutStreetsController")) {
			ignoreWrongDirection = true;
		}
		processingTrigger = false;
	}
		
	void OnTriggerExit(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer ("T4MObj")) {
			carOnTheTerrain = false;
		} else if (other.gameObject.layer == LayerMask.NameToLayer ("ShortCutStreetsController")) {
			Debug.Log ("Entrando en el Trigger the ShortCutStreetsController y ajustando el waypoint");
			ignoreWrongDirection = false;

			// The new target is searched only past the current index, so leaving a shortcut cannot
			// send the car back to an earlier stretch of the route.
			currentWaypoint = getClosestWayPointReferencedByMinimumOriginalWaypoint(currentWaypoint);

		}
	}


	public void ResetCarToStart() {
		myTransform.position = originalTransformPosition;
		// getNextWayPoint is measured from the start position that was just restored, so the car
		// faces the point after the nearest one.
		myTransform.LookAt (getNextWayPoint());
		previousPosition = myTransform.position;
	}
		
	IEnumerator CheckWrongDirection () {

		// Waiting for the end of the frame lets this frame's movement finish before the heading is
		// tested.
		yield return new WaitForEndOfFrame ();
		if (checkingWrongDirection) {
			yield break;
		}

		checkingWrongDirection = true;

		if (GameController.trackId == 3 || GameController.trackId == 1 || GameController.trackId == 2) {
			if (ignoreWrongDirection) {
				resetShowWrongDirectionTimer = 0f; //restart timer
				if (OnDisableWrongDirection != null) {
					OnDisableWrongDirection ();
				}
				checkingWrongDirection = false;
				yield break;
			}
		}

		otherWaypoint = getNextWayPoint();

		if (otherWaypoint)
		{
			Vector3 forward = myTransform.TransformDirection(Vector3.forward);
			Vector3 toOther = otherWaypoint.position - myTransform.position;
	
			// A negative dot product means the waypoint lies more than 90 degrees from the car's
			// heading. At 60 fps the timer grows by about 0.0167 per frame, so with the 2-second
			// limit the warning appears after roughly 120 frames facing away in a row.
			if (Vector3.Dot(forward, toOther) < 0) {
				resetShowWrongDirectionTimer += Time.deltaTime;
			}
			else {
				resetShowWrongDirectionTimer = 0f; //restart timer
				if (OnDisableWrongDirection != null) {
					OnDisableWrongDirection ();
				}
			}

			if (resetShowWrongDirectionTimer > maxTimeToShowWrongDirectionMessage) {
				if (OnEnableWrongDirection != null) {
					OnEnableWrongDirection ();	
				}
			}

			checkingWrongDirection = false;
		}

		yield return 0;
	}
		
	void OnCollisionEnter(Collision coll) {
		// A police-car hit raises only OnPoliceCarHit, and the return skips the terrain and AI
		// checks.
		if (coll.gameObject.tag == "policecar") {

			//Call event. 
			if(OnPoliceCarHit != null) {
				OnPoliceCarHit(coll);
			}

			return;
		} 
		
		if (((coll.gameObject.layer == LayerMask.NameToLayer("T4MObj") ) && GameController.trackId != 4 && GameController.trackId != 2 ) || coll.gameObject.layer == LayerMask.NameToLayer("AICars")) {
			if (OnCarHitTerrainOrAICars != null) {
				OnCarHitTerrainOrAICars (coll);
			}
		}

		//Nuevos tracks (donde las rutas estan integradas dentro del terreno no se necesita estos tracks, para restablecer los parametros del terreno)
		if (GameController.trackId != 4 && GameController.trackId != 2) {
			if (coll.gameObject.layer == LayerMask.NameToLayer("T4MObj")) {
				carOnTheTerrain = GeneralFunctions.GetEvalTerrainBasedOnTrack ();
			} else {
				carOnTheTerrain = false;
			}
		}
	}

	void OnCollisionExit(Collision coll){
		if (coll.gameObject.layer == LayerMask.NameToLayer ("T4MObj")) {
			carOnTheTerrain = false;
		}
	}
}
