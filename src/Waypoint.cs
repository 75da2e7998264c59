/*
 * Holds a list of control point Transforms, with no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour
{
	public List<Transform> controlPoints;
}
