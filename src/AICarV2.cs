using UnityEngine;

/// <summary>
/// An AI car: once the race has started it drives its lane's waypoints at its controller's top
/// speed and counts its laps; currentWaypointTakeover is the next waypoint of the shared
/// (takeover) path, which the position ranking compares with the player's.
/// </summary>
public class AICarV2 : MonoBehaviour {

	public delegate void AICarDestroyed();
	public static event AICarDestroyed OnAICarDestroyed;
	public delegate void AICarPoliceDestroyed();
	public static event AICarPoliceDestroyed OnAICarPoliceDestroyed;

	public GameObject waypointContainer;
	public GameObject waypointContainerTakeover;
	public GameObject resetScene;
	public Transform[] waypoints;
	public Transform[] waypointsTakeover;
	public int currentWaypoint;
	public int currentWaypointTakeover;
	public int LapCounter = 1;
	public int PositionTakeover = 7;
	public float reachDistance = 4f;

	void Start () {
		waypoints = ChildWaypoints(waypointContainer);
		waypointsTakeover = ChildWaypoints(waypointContainerTakeover);
		currentWaypoint = waypoints.Length > 1 ? 1 : 0;
	}

	static Transform[] ChildWaypoints (GameObject container) {
		Transform[] points = new Transform[container.transform.childCount];
		for (int i = 0; i < points.Length; i++) {
			points[i] = container.transform.GetChild(i);
		}
		return points;
	}

	void FixedUpdate () {
		if (!GameController.Instance.started || waypoints.Length == 0) {
			return;
		}
		float speed = GetComponent<RCCCarControllerV2>().maxspeed / 3.6f;
		Vector3 target = waypoints[currentWaypoint].position;
		transform.LookAt(target);
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if ((transform.position - target).magnitude < reachDistance) {
			currentWaypoint++;
			if (currentWaypoint >= waypoints.Length) {
				currentWaypoint = 0;
			}
			// Reaching the first waypoint again completes a lap.
			if (currentWaypoint == 1) {
				LapCounter++;
			}
		}
		currentWaypointTakeover = NextTakeoverWaypoint();
	}

	int NextTakeoverWaypoint () {
		int closest = 0;
		float minimum = float.MaxValue;
		for (int i = 0; i < waypointsTakeover.Length; i++) {
			float distance = (waypointsTakeover[i].position - transform.position).sqrMagnitude;
			if (distance < minimum) {
				minimum = distance;
				closest = i;
			}
		}
		return closest + 1 > waypointsTakeover.Length - 1 ? 0 : closest + 1;
	}

	void OnDestroy () {
		if (CompareTag("policecar")) {
			if (OnAICarPoliceDestroyed != null) {
				OnAICarPoliceDestroyed();
			}
		} else if (OnAICarDestroyed != null) {
			OnAICarDestroyed();
		}
	}
}
