using UnityEngine;

/// <summary>
/// The race's AI cars: car numbers (1 to 16), start positions and lanes.
/// </summary>
public class AICarsManager : MonoBehaviour {

	public enum WaypointContainerPosition { Left, Middle, Right }

	public int[] AICarsList;
	public Transform[] StartPositions;
	public WaypointContainerPosition[] WaypointContainer;
}
