/*
 * Tests the race scene from the mission popup to driving: the countdown, HUD labels per mission
 * kind, each input mode's controls, speed and steering, pause, the car's colour, music, lap
 * counting, AI cars and ranking, tracking the route when far off it, camera shake and the
 * wrong-way sign. StartRace loads a fresh race with a mission, input mode and active car, presses
 * start and waits past the countdown, leaving the controller in game and the player car's path in
 * car. The driving tests press the buttons under "Digital Left", which is the group of the default
 * input mode 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Filled by StartRace and read by each test; xUnit runs one class's tests one after another,
	/// so they are not shared between tests at the same time.
	/// </summary>
	static GameController game;
	static string car;

	/// <summary>Loads the race with a mission and an input mode, starts it and waits for "GO!".</summary>
	static void StartRace(int mission = 1, int inputMode = 3, int activeCar = 0)
	{
		TestGame.Fresh();
		PlayerPrefs.SetInt("SelectedMission", mission);
		PlayerPrefs.SetInt("PlayerInputControlMode", inputMode);
		Scenes.Register();
		Engine.LoadScene(Scenes.Race);
		// The active car is set after the scene loads and before the three frames that spawn the
		// cars.
		DataManagerController.Instance.queryCars.setActiveCar(activeCar);
		TestGame.Run("frames 3", "click /MissionInfoPopup/Popup/StartButton");
		game = GameController.Instance;
		car = "/playerCar" + (activeCar + 1);
		TestGame.Run("wait 3.5");
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StartShowsTheMissionPopupThenCountsDownToGoAndGivesControl(bool developmentMode)
	{
		Scenes.DevelopmentMode = developmentMode;
		// The mode only matters while loading, so it is put back before the asserts.
		try { TestGame.Load(Scenes.Race); }
		finally { Scenes.DevelopmentMode = true; }
		// The mission popup only appears after a few frames.
		Assert.False(Host.Find("/MissionInfoPopup/Popup").activeSelf);
		TestGame.Run("frames 3");
		// In development mode no bundle is loaded; otherwise one is.
		Assert.Equal(developmentMode, InitRealLevelController.Instance.bundle == null);
		Assert.True(Host.Find("/MissionInfoPopup/Popup").activeSelf);
		// Mission 1 is a lap race: the timer is off and the position on.
		Assert.False(TestGame.Get<UILabel>("/GUIPlayInfo/Timer").enabled);
		Assert.True(TestGame.Get<UILabel>("/GUIPlayInfo/Position").enabled);
		// Half a second after start the countdown shows "3" and the player has no control; three
		// seconds more reach GO!.
		TestGame.Run("click /MissionInfoPopup/Popup/StartButton", "wait 0.5");
		Assert.Equal("3", GameController.Instance.startStatus);
		Assert.True(Host.Find("/GUIPlayInfo/Count3").activeSelf);
		Assert.False(GameController.Instance.RCCCarPlayerController.canControl);
		TestGame.Run("wait 3");
		Assert.Equal("GO!", GameController.Instance.startStatus);
		Assert.True(GameController.Instance.RCCCarPlayerController.canControl);
		Assert.Equal(2, GameController.Instance.AICarsInstantiated.Count);
		var ai = GameController.Instance.AICarsInstantiated[0].GetComponent<AICarV2>();
		Assert.Equal(Host.Find("/Map/LaneLeft"), ai.waypointContainer);
		// Each AI car gets 90 % of 200, a top speed of 180.
		Assert.Equal(200f * 0.9f, ai.GetComponent<RCCCarControllerV2>().maxspeed, 1);
	}

	[Fact]
	public void AChronoMissionHidesThePositionAndPractiseModeShowsBoth()
	{
		StartRace(mission: 2);
		Assert.False(TestGame.Get<UILabel>("/GUIPlayInfo/Position").enabled);
		Assert.True(TestGame.Get<UILabel>("/GUIPlayInfo/Timer").enabled);
		// Practise mode shows both the timer and the position, even in a chrono mission.
		TestGame.Config.updateConfigValue("practiseMode", "1");
		TestGame.Reload(Scenes.Race);
		TestGame.Run("frames 3");
		Assert.True(TestGame.Get<UILabel>("/GUIPlayInfo/Position").enabled);
		Assert.True(TestGame.Get<UILabel>("/GUIPlayInfo/Timer").enabled);
	}

	/// <summary>
	/// Each mode turns on exactly one control group under RCCMobile.
	/// </summary>
	[Theory]
	[InlineData(0, "AccelerometerControl")]
	[InlineData(1, "SteeringWheelControlR")]
	[InlineData(2, "SteeringWheelControlL")]
	[InlineData(4, "Digital Right")]
	[InlineData(5, "Full Digital")]
	public void EachInputModeTurnsOnItsOwnControls(int mode, string group)
	{
		StartRace(inputMode: mode);
		var groups = Host.Find("/GUI/RCCMobile").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name);
		Assert.Equal(new[] { group }, groups);
	}

	[Fact]
	public void HoldingTheGasSpeedsTheCarUpAndTheHudFollows()
	{
		StartRace(activeCar: 1);
		TestGame.Run("hold \"/GUI/RCCMobile/Digital Left/Accelerator\"", "wait 2");
		// Holding the gas for 2 s gives a shown speed of 30 to 230, and the top speed kept stays
		// at or above it, allowing 1 for rounding.
		int speed = int.Parse(TestGame.Text("/GUIPlayInfo/Speed"));
		Assert.InRange(speed, 30, 230);
		Assert.True(game.TopSpeedEndRace >= speed - 1);
		TestGame.Run("release \"/GUI/RCCMobile/Digital Left/Accelerator\"", "hold \"/GUI/RCCMobile/Digital Left/Brake\"", "wait 3");
		Assert.Equal("0", TestGame.Text("/GUIPlayInfo/Speed"));
		// Braking to 0 leaves the top speed as it was.
		Assert.True(game.TopSpeedEndRace >= speed);
	}

	[Fact]
	public void HoldingAnArrowTurnsTheCarAndItsMotion()
	{
		StartRace();
		TestGame.Run("hold \"/GUI/RCCMobile/Digital Left/Accelerator\"", "hold \"/GUI/RCCMobile/Digital Left/Left\"", "wait 1");
		var player = Host.Find(car);
		// Steering left moves the car below x = -1, and its motion points where the car faces.
		Assert.True(player.transform.position.x < -1);
		Assert.Equal(player.transform.forward.ToString(), player.rigidbody.velocity.normalized.ToString());
	}

	[Fact]
	public void ThePauseButtonStopsTimeAndASecondClickStartsItAgain()
	{
		StartRace();
		var player = Host.Find(car);
		// After the pause click a frame passes, then one more second must not move the car; the
		// second click starts it again.
		TestGame.Run("hold \"/GUI/RCCMobile/Digital Left/Accelerator\"", "wait 1", "click /GUI/Pause", "frames 1");
		var stopped = player.transform.position;
		TestGame.Run("wait 1");
		Assert.Equal(stopped, player.transform.position);
		TestGame.Run("click /GUI/Pause", "wait 1");
		Assert.NotEqual(stopped, player.transform.position);
	}

	[Fact]
	public void AStoredColourNameTintsTheRaceCarsBody()
	{
		// The third car's stored colour name is red, which tints _MainColor and leaves no texture.
		StartRace(activeCar: 2);
		var body = TestGame.Get<Renderer>(car + "/body").material;
		Assert.Equal(Color.red.ToString(), body.colors["_MainColor"].ToString());
		Assert.Null(body.mainTexture);
	}

	[Fact]
	public void TheSongTitleShowsAndTheNextSongStartsWhenOneEnds()
	{
		StartRace();
		TestGame.Run("frames 1");
		// The title of the song now playing is drawn; 31 s later another song has started and
		// music still plays.
		string first = game.SongsList[game.currentSong];
		Assert.Contains("Playing Song: " + first, GUI.drawn);
		TestGame.Run("wait 31");
		Assert.NotEqual(first, game.SongsList[game.currentSong]);
		Assert.True(game.sound.backgroundMusic.isPlaying);
	}

	[Fact]
	public void CheckpointsInOrderThenTheFinishLineCountALap()
	{
		StartRace();
		int crossed = 0;
		// Counts the finish-line event to show one lap gives exactly one crossing.
		checkpoint.FinishLineCrossed count = () => crossed++;
		checkpoint.OnFinishLineCrossed += count;
		try
		{
			// Out of order: nothing counts.
			TestGame.Run("enter /Checkpoints/CheckPoint3 " + car, "enter /Checkpoints/CheckPoint4 " + car, "enter /Checkpoints/CheckPoint1 " + car);
			Assert.Equal("1 / 3", TestGame.Text("/GUIPlayInfo/Laps"));
			// In order 2, 3, 4 and then 1, the checkpoints count a lap.
			foreach (var n in new[] { 2, 3, 4, 1 }) TestGame.Run("enter /Checkpoints/CheckPoint" + n + " " + car);
			Assert.Equal("2 / 3", TestGame.Text("/GUIPlayInfo/Laps"));
			Assert.Equal(1, crossed);
		}
		finally { checkpoint.OnFinishLineCrossed -= count; }
	}

	[Fact]
	public void AICarsDriveTheirLanesAndACarALapAheadRanksFirst()
	{
		StartRace();
		// After 6 s both AI cars have passed waypoint 1 and the player, standing still, is third.
		TestGame.Run("wait 6");
		var ais = game.AICarsInstantiated.Select(a => a.GetComponent<AICarV2>()).ToList();
		Assert.All(ais, a => Assert.True(a.currentWaypoint > 1));
		Assert.Equal("3", TestGame.Text("/GUIPlayInfo/Position"));
		Assert.Equal(3, Host.Find(car).GetComponent<CarAdditionalController>().PositionTakeover);
		// Fourteen more seconds take the first AI car into lap 2.
		TestGame.Run("wait 14");
		Assert.Equal(2, ais[0].LapCounter);

		// The player is put a lap ahead of both.
		var first = Host.Find("/Checkpoints/CheckPoint1").GetComponent<checkpoint>();
		// Setting lap 3 on checkpoint 1 puts the player a lap ahead, and two frames later it ranks
		// first.
		first.lapNumberGUI = 3;
		TestGame.Run("frames 2");
		Assert.Equal("1", TestGame.Text("/GUIPlayInfo/Position"));
	}

	[Fact]
	public void FarOffTheRouteTheCarTracksTheWaypointAfterItsNearestAndAMapWithoutWaypointsStillRaces()
	{
		StartRace();
		var tracker = Host.Find(car).GetComponent<CarAdditionalController>();
		// Far off the route at (300, 0, 100), waypoint 16 at (100, 0, 100) is nearest, so the car
		// tracks the one after it, 17.
		Host.Find(car).transform.position = new Vector3(300, 0, 100);
		TestGame.Run("frames 5");
		// The nearest waypoint is 16, at (100, 0, 100).
		Assert.Equal(17, tracker.currentWaypoint);

		TestGame.Fresh();
		Engine.LoadScene(Scenes.Race);
		// Without a waypoint container the race still starts and runs 4 s with no exception in the
		// log.
		Host.Find("/Map").GetComponent<MapManager>().defaultWaypointContainer = null;
		TestGame.Run("frames 3", "click /MissionInfoPopup/Popup/StartButton", "wait 4");
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void AShakeMovesTheCameraAroundItsOwnPosition()
	{
		StartRace();
		var camera = Camera.main.transform;
		camera.position = new Vector3(50, 5, 20);
		// While shaking, the camera stays within 0.3 of where it was; once the shake ends it is
		// back on that exact point.
		game.StartCoroutine(game.Shake(0.5f, 0.2f));
		TestGame.Run("frames 2");
		Assert.True((camera.position - new Vector3(50, 5, 20)).magnitude < 0.3f, camera.position.ToString());
		TestGame.Run("wait 1");
		Assert.Equal(new Vector3(50, 5, 20), camera.position);
	}

	[Fact]
	public void FacingAwayFromTheNextWaypointForTwoSecondsShowsWrongWay()
	{
		StartRace();
		var player = Host.Find(car);
		// Turned to face backwards, the sign is still off at 1.5 s and on at 2.5 s; turning back
		// clears it within two frames.
		player.transform.rotation = Quaternion.Euler(0, 180, 0);
		TestGame.Run("wait 1.5");
		Assert.False(game.WrongDirection.enabled);
		TestGame.Run("wait 1");
		Assert.True(game.WrongDirection.enabled);
		player.transform.rotation = Quaternion.identity;
		TestGame.Run("frames 2");
		Assert.False(game.WrongDirection.enabled);
	}
}
