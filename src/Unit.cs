/*
 * Shared settings for path-following units: the path, the follow and end modes, the speeds, the
 * gravity and the wait time.
 */
using UnityEngine;

public class Unit : MonoBehaviour 
{
	public PathWaypoint path;

	public FollowType followType = FollowType.Line;
	public LoopType loopType = LoopType.Pingpong;

	public float speed = 6.0f;
	public float rotateSpeed = 3.0f;
	public float guideSpeed = 8.0f;
	public float gravity = 20.0f;
	public float waitTime = 1.0f;

	public bool showGuide;
	public bool waitOnWaypoint;
}
