using UnityEngine;

public class WaypointsHolder : MonoBehaviour {
}
