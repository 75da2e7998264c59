using UnityEngine;

public class WaypointBase : MonoBehaviour {
}
