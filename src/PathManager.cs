/*
 * Holds a list of paths with a shared layer and game mode, set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : MonoBehaviour 
{
	public int pathLayer;
	public List<PathWaypoint> pathList;
	public GAME_MODE gameMode = GAME_MODE._3D;
}
