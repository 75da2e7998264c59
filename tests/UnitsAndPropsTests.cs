/*
 * Loads the units-and-props scene and checks unit movement over time, along with a physics force
 * test, a trigger zone, a key-driven animation and the race's in-car camera toggle. Positions are
 * compared with Near, which allows 0.3 units of error, after set amounts of simulated time.
 */
using UnityEngine;
using Xunit;

public class UnitsAndPropsTests
{
	static Vector3 At(string path) { return Host.Find(path).transform.position; }

	/// <summary>
	/// The message shows both vectors, so a failure tells you how far off the position was.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.3f, expected + " != " + actual); }

	[Fact]
	public void LineUnitsVisitThePointsInOrderThenStopRestartReverseOrGo()
	{
		TestGame.Load(Scenes.UnitsAndProps);
		TestGame.Run("wait 1");
		// The asserted positions fit 6 units per second along (0,0,10) and then (10,0,10). At 3
		// seconds, 18 units gives (8,0,10). At 4.5 seconds, 27 units passes the 20-unit path and
		// stays clamped at the end.
		Near(new Vector3(0, 0, 6), At("/AirOnce"));
		TestGame.Run("wait 2");
		Near(new Vector3(8, 0, 10), At("/AirOnce"));
		TestGame.Run("wait 1.5");
		Near(new Vector3(10, 0, 10), At("/AirOnce"));
		Assert.False(Engine.Root("AirOnce_Destroy"));
		Near(new Vector3(3, 0, 10), At("/AirPingpong"));
		Near(new Vector3(0, 0, 7), At("/AirLoop"));
		// The length of (10,0,10) is about 14.14, so going back 7 along it gives about
		// (5.05,0,5.05).
		var back = new Vector3(10, 0, 10) - new Vector3(10, 0, 10).normalized * 7f;
		Near(back, At("/AirCycle"));
		TestGame.Run("wait 5");
		// Five more seconds must still leave the once-unit at the end, which shows it stops and
		// does not loop.
		Near(new Vector3(10, 0, 10), At("/AirOnce"));
	}

	[Fact]
	public void WaypointAndGuideUnitsReachTheEndAndAUnitWithoutAPathStays()
	{
		TestGame.Load(Scenes.UnitsAndProps);
		// A unit with no path logs this error at load and then must stay at the origin.
		Assert.Contains("Error: Object reference not set to an instance of Path object. Set AirNoPath's path.", TestGame.Log);
		TestGame.Run("wait 1");
		float lead = (At("/AirGuide") - Vector3.zero).magnitude;
		// After one second the guide unit must be 5 to 6.5 units from the origin.
		Assert.InRange(lead, 5, 6.5f);
		TestGame.Run("wait 6");
		Assert.True((At("/AirWaypoint") - new Vector3(10, 0, 10)).magnitude < 0.5f);
		Near(new Vector3(10, 0, 10), At("/AirGuide"));
		Near(Vector3.zero, At("/AirNoPath"));

		// Waypoint mode is not for 2D: the unit stays, whatever its loop type.
		var path = new GameObject("Path2D").AddComponent<PathWaypoint>();
		path.gameMode = GAME_MODE._2D;
		// The same list is given to both waypoints and movePoints. Loop is set so that the test
		// shows the loop type does not matter in 2D.
		path.waypoints = path.movePoints = new System.Collections.Generic.List<Vector3> { Vector3.zero, new Vector3(0, 10, 0) };
		var unit = new GameObject("Air2D").AddComponent<AirUnitMove>();
		unit.path = path;
		unit.followType = FollowType.Waypoint;
		unit.loopType = LoopType.Loop;
		TestGame.Run("frames 2");
		Assert.Contains("Error: This script do not support 'FollowType(Waypoint)' in 2D platform. Use another 'FollowType'.", TestGame.Log);
		Near(Vector3.zero, At("/Air2D"));
	}

	[Fact]
	public void LandUnitsWalkThroughTheirControllerAndPlayIdleAndRun()
	{
		TestGame.Load(Scenes.UnitsAndProps);
		TestGame.Run("wait 1.5");
		// No animation is playing at 1.5 seconds, and "run" is playing by 2.5 seconds.
		Assert.Null(TestGame.Get<Animation>("/LandWaypoint/Controller").playing);
		TestGame.Run("wait 1");
		Assert.Equal("run", TestGame.Get<Animation>("/LandWaypoint/Controller").playing);
		Near(new Vector3(5, 0, 10), At("/LandLine"));

		// Raising gravity must make the unit drop below y = -3 within half a second.
		Host.Find("/LandWaypoint").GetComponent<LandUnitMove>().gravity = 20;
		TestGame.Run("wait 0.5");
		Assert.True(At("/LandWaypoint").y < -3);
	}

	[Fact]
	public void DragOpposesForwardMotionAndLiftPushesAlongTheWing()
	{
		TestGame.Load(Scenes.UnitsAndProps);
		TestGame.Run("wait 1");
		// Drag must have reduced the forward speed to between 0.5 and 2 after one second.
		Assert.InRange(TestGame.Get<Rigidbody>("/DragBody").velocity.z, 0.5f, 2);
		Assert.True(TestGame.Get<Rigidbody>("/LiftBody").velocity.y > 0);
	}

	[Fact]
	public void TheTriggerZoneShowsWhileSomethingIsInside()
	{
		TestGame.Load(Scenes.UnitsAndProps);
		Assert.False(TestGame.Get<Renderer>("/TriggerZone").enabled);
		TestGame.Run("enter /TriggerZone /Visitor");
		Assert.True(TestGame.Get<Renderer>("/TriggerZone").enabled);
		TestGame.Run("exit /TriggerZone /Visitor");
		Assert.False(TestGame.Get<Renderer>("/TriggerZone").enabled);
	}

	[Fact]
	public void OnlyTheFirstTPlaysTheAnimation()
	{
		TestGame.Load(Scenes.UnitsAndProps);
		var animation = TestGame.Get<Animation>("/Animated");
		TestGame.Run("key x");
		Assert.False(animation.isPlaying);
		TestGame.Run("key t");
		Assert.Equal("spin", animation.playing);
		// Clearing playing by hand shows that a second press of t does not start the animation
		// again.
		animation.playing = null;
		TestGame.Run("key t");
		Assert.False(animation.isPlaying);
	}

	[Fact]
	public void TappingTheCarSwitchesToTheInCarCameraAndBack()
	{
		TestGame.Load(Scenes.Race);
		TestGame.Run("frames 3", "click /MissionInfoPopup/Popup/StartButton");
		// One tap hides the car body and the chase camera and turns on the in-car camera. A second
		// tap switches back.
		TestGame.Run("click /GUI/CarTap");
		Assert.True(Host.Find("/playerCar1/CameraInCar").activeSelf);
		Assert.False(Host.Find("/playerCar1/body").activeSelf);
		Assert.False(Host.Find("/RCCCamera").activeSelf);
		TestGame.Run("click /GUI/CarTap");
		Assert.False(Host.Find("/playerCar1/CameraInCar").activeSelf);
		Assert.True(Host.Find("/RCCCamera").activeSelf);
	}
}
