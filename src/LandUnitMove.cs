/*
 * Moves a ground unit along a PathWaypoint with the same three coroutine modes and end-of-path
 * handling as AirUnitMove. Waypoint mode walks through a CharacterController with a constant
 * downward pull, and a child named Controller plays idle and run animations around arrivals.
 * Turning ignores height, so the unit stays upright. Start must find the path, the child and the
 * controller before StartUpdate launches a coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
public class LandUnitMove : Unit
{
	Transform tm;
	Vector3 guidePos;
	
	CharacterController controller;
	/// <summary>
	/// The child is looked up by name in Start; the animation calls depend on it.
	/// </summary>
	Transform child;

	/// <summary>
	/// next is the index being approached, add is the step (+1 or -1), start is where Cycle
	/// restarts, and end is the end Pingpong heads for (0 or the last index).
	/// </summary>
	int start;
	int end;
	int next;
	int add;

	bool bUpdate;
	
	void Start ()
	{
		if(path == null)
		{
			Debug.LogError("No Path");
			return;
		}
		
		tm = GetComponent<Transform>();
		child = tm.FindChild("Controller");
		controller = GetComponent<CharacterController>();
		
		start = 0;
		next = add = 1;
		end = followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1;
		if(followType != FollowType.Guide) showGuide = false;
		
		tm.position = path.waypoints[start];
		// Faces the second waypoint, while AirUnitMove faces the second move point.
		if(path.gameMode == GAME_MODE._3D) tm.LookAt(path.waypoints[next]);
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
		while(bUpdate)
		{
			if(FindNextWaypoint(tm.position))
			{
				if(next < 0 || next > path.waypoints.Count -1)
				{
					next = next < 0 ? 0 : path.waypoints.Count -1;
					bUpdate = false;
				}

				// In Waypoint mode, idle and then run play on every arrival; without
				// waitOnWaypoint, run replaces idle in the same frame.
				child.animation.Play("idle");
				if(waitOnWaypoint) yield return new WaitForSeconds(waitTime);				
				child.animation.Play("run");
			}

			RotateToTarget(path.waypoints[next], rotateSpeed);
			// The unit moves twice per frame, forward along its facing and then down by
			// gravity·deltaTime; for example, a gravity of 20 with a 0.02 s step drops it 0.4
			// units, and the controller stops the motion at colliders.
			controller.Move(tm.forward * speed * Time.deltaTime);	
			controller.Move(Vector3.down * gravity * Time.deltaTime); // Gravity
	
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

				if(waitOnWaypoint)
				{
					child.animation.Play("idle");
					yield return new WaitForSeconds(waitTime);		
					child.animation.Play("run");
				}
			}

			if(path.gameMode == GAME_MODE._3D) RotateToTarget(path.movePoints[next], rotateSpeed);
			// Line and Guide modes set the position directly, bypassing the CharacterController
			// and gravity.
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
				
					// Here the catch-up test runs only in the branch where next has just run off
					// an end and been clamped.
					if(guidePos == tm.position)
					{
						bUpdate = false;
					}
				}
			}

			guidePos = Vector3.MoveTowards(guidePos, path.movePoints[next], guideSpeed * Time.deltaTime);
			yield return null;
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
	
		if(currentPos == p)
		{
			next += add;
			// Tests the position passed in, so in Guide mode this checks the guide rather than the
			// unit.
			return IsOnWaypoint(currentPos);		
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

	bool IsOnWaypoint(Vector3 currentPos)
	{
		for(int i=0; i<path.waypoints.Count; i++)
		{
			if(currentPos == path.waypoints[i]) return true;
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
			// With start at 0, Cycle heads from the last point straight back to the first.
			case LoopType.Cycle : next = start; StartUpdate(); break;
			case LoopType.Pingpong : 
				// end toggles between 0 and the last index, add flips, and next steps once back
				// from the clamped end; for example, with 5 points, next goes from 4 to 3.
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
		// Zeroing y keeps the turn horizontal; a target directly above or below leaves a zero
		// vector, and no turn happens.
		distance.y = 0.0f;
		distance.Normalize();
		if(distance.magnitude < Mathf.Epsilon) return;
	
		Quaternion rotation = tm.rotation;
		Quaternion to = Quaternion.LookRotation(distance);
		tm.rotation = Quaternion.Lerp(rotation, to, speed * Time.deltaTime);
	}

	void OnDrawGizmos()
	{
		// showGuide is forced off in Start except in Guide mode.
		if(showGuide) Gizmos.DrawSphere(guidePos, 0.5f);		
	}
}
