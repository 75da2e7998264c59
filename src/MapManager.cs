using UnityEngine;

/// <summary>
/// The track's waypoint paths; the map object has a child StartPoint where the player starts.
/// </summary>
public class MapManager : MonoBehaviour {

	public GameObject defaultWaypointContainer;
	public GameObject waypointContainerLeft;
	public GameObject waypointContainerMiddle;
	public GameObject waypointContainerRight;
}
