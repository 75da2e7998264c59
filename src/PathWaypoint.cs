/*
 * Data for one path: the unit movers steer toward waypoints or movePoints, read gameMode to switch
 * 2D or 3D turning, and index both lists from 0, so both must be non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathWaypoint : MonoBehaviour 
{	
	public List<Vector3> waypoints;
	public List<Vector3> movePoints;

	public GAME_MODE gameMode = GAME_MODE._3D;
	public PATH_QUALITY pathQuality = PATH_QUALITY.Medium;
	public Color pathColor = Color.yellow;
	public float pointSize = 0.3f;

	public PATH_TYPE pathType;
	public int pathLayer;
	public bool bFixPath;
	public bool bSnapToGround;
	public float pathDistance;
}
