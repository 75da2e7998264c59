/*
 * Moves a flying unit along a PathWaypoint in one of three coroutine modes started by StartUpdate:
 * steering along its own facing toward waypoints, sliding straight between move points, or
 * trailing a guide point that slides along the move points. All three modes share the next, add
 * and end indices and the bUpdate flag. When a run passes a path end, it clears bUpdate and calls
 * CheckLoop, which may reset the indices and launch a fresh coroutine.
 */
using UnityEngine;
using System.Collections;

public class AirUnitMove : Unit
{
	Transform tm;
	Vector3 guidePos;

	/// <summary>
	/// next is the index being approached, add is the step (+1 or -1, flipped by Pingpong), start
	/// is where Cycle restarts, and end is the end Pingpong heads for (0 or the last index).
	/// </summary>
	int start;
	int end;
	int next;
	int add;

	/// <summary>
	/// Keeps the active coroutine looping; it is cleared when a path end is passed or when the unit
	/// catches the guide at the end.
	/// </summary>
	bool bUpdate;
	
	void Start ()
	{
		if(path == null)
		{
			Debug.LogError("Object reference not set to an instance of Path object. Set " + transform.name + "'s path.");
			return;
		}
		
		tm = GetComponent<Transform>();

		start = 0;
		next = add = 1;
		// end is the last index of whichever list the chosen follow type walks.
		end = followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1;
		if(followType != FollowType.Guide) showGuide = false;
		
		// The unit always starts on the first waypoint, while the guide starts on the first move
		// point.
		tm.position = path.waypoints[start];
		if(path.gameMode == GAME_MODE._3D) tm.LookAt(path.movePoints[next]);	
		guidePos = path.movePoints[start];

		StartUpdate();
	}

	void StartUpdate()
	{
		bUpdate = true;
		switch(followType)
		{
			case FollowType.Waypoint : StartCoroutine(FollowWaypoint()); break;
			case FollowType.Line : 	StartCoroutine(FollowLine()); break;
			case FollowType.Guide : StartCoroutine(FollowGuide()); break;
		}
	}

	IEnumerator FollowWaypoint()
	{
		// In 2D the unit stays where it is: without a yield, CheckLoop would restart this at once.
		if(path.gameMode == GAME_MODE._2D)
		{
			Debug.LogError("This script do not support 'FollowType(Waypoint)' in 2D platform. Use another 'FollowType'.");
			bUpdate = false;
			yield break;
		}
		
		while(bUpdate)
		{
			if(FindNextWaypoint(tm.position))
			{
				// Stepping past either end clamps next back onto the index just reached and ends
				// this run, leaving CheckLoop to decide what happens next.
				if(next < 0 || next > path.waypoints.Count -1)
				{
					next = next < 0 ? 0 : path.waypoints.Count -1;
					bUpdate = false;
				}
				if(waitOnWaypoint) yield return new WaitForSeconds(waitTime);
			}

			RotateToTarget(path.waypoints[next], rotateSpeed);
			// The unit moves along its facing rather than straight at the point, so it arrives
			// only through the 0.5 proximity test in FindNextWaypoint.
			tm.Translate(Vector3.forward * speed * Time.deltaTime);	
	
			yield return null;
		}

		CheckLoop();
	}

	IEnumerator FollowLine()
	{
		while(bUpdate)
		{
			if(FindNextMovePoint(tm.position))
			{
				if(next < 0 || next > path.movePoints.Count-1)
				{
					next = next < 0 ? 0 : path.movePoints.Count-1;
					bUpdate = false;
				}
				if(waitOnWaypoint) yield return new WaitForSeconds(waitTime);
			}

			if(path.gameMode == GAME_MODE._3D) RotateToTarget(path.movePoints[next], rotateSpeed);
			tm.position = Vector3.MoveTowards(tm.position, path.movePoints[next], speed * Time.deltaTime);

			yield return null;
		}

		CheckLoop();
	}
	
	IEnumerator FollowGuide()
	{
		while(bUpdate)
		{
			// FindNextMovePoint advances next even when it returns false, so the range is checked
			// again here.
			if(FindNextMovePoint(guidePos) || next < 0 || next > path.movePoints.Count-1)
			{
				if(next < 0 || next > path.movePoints.Count-1) 
				{
					next = next < 0 ? 0 : path.movePoints.Count-1;
				}

				// With next clamped, the guide waits at the end point, and the run stops only once
				// the unit stands exactly on it.
				if(guidePos == tm.position)
				{
					bUpdate = false;
				}
			}

			guidePos = Vector3.MoveTowards(guidePos, path.movePoints[next], guideSpeed * Time.deltaTime);
			yield return null;
			// The turn and the move happen on the frame after the guide moves, so the unit always
			// trails the guide.
			if(path.gameMode == GAME_MODE._3D) RotateToTarget(guidePos, rotateSpeed);
			tm.position = Vector3.MoveTowards(tm.position, guidePos, speed * Time.deltaTime);
		}

		CheckLoop();
	}
	
	bool FindNextMovePoint(Vector3 currentPos)
	{
		Vector3 p = path.movePoints[next];
		// end is refreshed to the last index unless Pingpong has set it to 0.
		if(end != 0) end = path.movePoints.Count -1;
	
		// Exact equality works because MoveTowards lands exactly on its target once the remaining
		// distance fits in one step.
		if(currentPos == p)
		{
			next += add;
			// Reports arrival only if the unit's own position also sits on a waypoint, so waits
			// happen only at waypoints.
			return IsOnWaypoint();		
		}

		return false;
	}

	bool FindNextWaypoint(Vector3 currentPos)
	{
		Vector3 p = path.waypoints[next];
		if(end != 0) end = path.waypoints.Count -1;
	
		if((currentPos - p).magnitude < 0.5f)
		{
			next += add;
			return true;
		}

		return false;
	}

	bool IsOnWaypoint()
	{
		for(int i=0; i<path.waypoints.Count; i++)
		{
			if(tm.position == path.waypoints[i]) return true;
		}

		return false;
	}
	
	void CheckLoop()
	{
		switch(loopType)
		{
			case LoopType.Once : break;
			case LoopType.Once_Destroy : Destroy(gameObject); break;
			// Loop snaps the unit and the guide back to the first move point and starts again
			// toward index 1.
			case LoopType.Loop : 
				start = 0;
				next = 1;
				end = followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1;
				tm.position = path.movePoints[start];
				guidePos = path.movePoints[start];		
				StartUpdate(); 
				break;
			// With start at 0, Cycle travels from the last point straight back to the first.
			case LoopType.Cycle : next = start; StartUpdate(); break;
			case LoopType.Pingpong : 
				// end toggles between 0 and the last index, and next steps once back from the
				// clamped end; for example, with 5 points, next goes from 4 to 3 and add becomes
				// -1.
				end = end == 0 ? (followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1) : 0;
				add *= -1;
				next += add;
				StartUpdate(); 
				break;
		}
	}
	
	public void RotateToTarget(Vector3 target, float speed)
	{
		Vector3 distance = target - tm.position;
		distance.Normalize();
		// A zero offset stays zero after Normalize, so no turn happens when the unit is already on
		// the target.
		if(distance.magnitude < Mathf.Epsilon) return;

		Quaternion rotation = tm.rotation;
		Quaternion to = Quaternion.LookRotation(distance);
		// The factor rotateSpeed·deltaTime eases the unit toward the heading; Lerp clamps the
		// factor to 1, which then snaps the unit straight to it.
		tm.rotation = Quaternion.Lerp(rotation, to, speed * Time.deltaTime);
	}

	void OnDrawGizmos()
	{
		// showGuide is forced off in Start except in Guide mode.
		if(showGuide) Gizmos.DrawSphere(guidePos, 0.5f);		
	}
}
