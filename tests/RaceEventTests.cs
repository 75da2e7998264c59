/*
 * Tests events during a race: time pickups, collisions and damage, achievements, flipping the car
 * back, restarting, a chrono time-out, the last lap, the top-speed goal and recording a new
 * waypoint path. Judged by the tests, mission 1 is a lap race and mission 2 a chrono run with a
 * clock that pickups change. Commands such as "enter", "exit" and "collide" send trigger and
 * collision messages between objects named by path, and each test starts from StartRace's fresh
 * data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceEventTests
{
	/// <summary>
	/// The mission is stored before the scene loads, the track is set after loading, and the 3.5 s
	/// wait covers the countdown to GO!.
	/// </summary>
	static GameController StartRace(int mission, int track = 1)
	{
		TestGame.Fresh();
		PlayerPrefs.SetInt("SelectedMission", mission);
		Scenes.Register();
		Engine.LoadScene(Scenes.Race);
		DataManagerController.Instance.queryTracks.setActiveTrack("track" + track);
		TestGame.Run("frames 3", "click /MissionInfoPopup/Popup/StartButton", "wait 3.5");
		return GameController.Instance;
	}

	[Fact]
	public void ChronoPickupsChangeTheClockOnceAndRepairClearsTheDamage()
	{
		var game = StartRace(mission: 2);
		// The clock's end time is read before the pickups, to measure their change.
		float end = countDownTimer.endTime;
		TestGame.Run("enter /Pickups/MoreSeconds /playerCar1");
		Assert.Equal(end + 5, countDownTimer.endTime);
		Assert.True(Host.Find("/HUD/Plus5").activeSelf);
		Assert.True(game.moreSecondsSoundAudio.isPlaying);
		// Leaving and entering the same pickup again adds nothing, so each pickup counts once.
		TestGame.Run("exit /Pickups/MoreSeconds /playerCar1", "enter /Pickups/MoreSeconds /playerCar1");
		Assert.Equal(end + 5, countDownTimer.endTime);
		// LessSeconds takes 3 seconds: end + 5 - 3 = end + 2.
		TestGame.Run("enter /Pickups/LessSeconds /playerCar1");
		Assert.Equal(end + 2, countDownTimer.endTime);
		Assert.True(Host.Find("/HUD/Minus3").activeSelf);

		// The hit adds damage, and the repair pickup takes it back to 0 % and also turns nitro on.
		TestGame.Run("collide /playerCar1 /AICar3(Clone)", "enter /Pickups/Repair /playerCar1", "frames 1");
		Assert.Equal("0 %", TestGame.Text("/GUIPlayInfo/Damage"));
		Assert.True(Host.Find("/HUD/Nitro").activeSelf);
		Assert.True(game.RCCCarPlayerController.nitroOn);
	}

	[Fact]
	public void InARaceMissionTimePickupsChangeNoTime()
	{
		// In the lap race both pickups leave the clock as it was, and the +5 sign stays hidden.
		StartRace(mission: 1);
		float end = countDownTimer.endTime;
		TestGame.Run("enter /Pickups/MoreSeconds /playerCar1", "enter /Pickups/LessSeconds /playerCar1");
		Assert.Equal(end, countDownTimer.endTime);
		Assert.False(Host.Find("/HUD/Plus5").activeSelf);
	}

	/// <summary>
	/// Track 1 counts both the AI hit and the terrain hit (2 %), track 2 only the AI hit (1 %); the
	/// log line names the terrain's tag.
	/// </summary>
	[Theory]
	[InlineData(1, "2 %")]
	[InlineData(2, "1 %")]
	public void AICarAndTerrainHitsAddDamageWhereTheTrackCountsTerrain(int track, string damage)
	{
		StartRace(mission: 1, track: track);
		TestGame.Run("collide /playerCar1 /AICar3(Clone)", "collide /playerCar1 /Terrain");
		Assert.Equal(damage, TestGame.Text("/GUIPlayInfo/Damage"));
		Assert.Contains(TestGame.Log, l => l == "Colision con :Untagged");
	}

	[Fact]
	public void TheDamageLabelStopsAtOneHundred()
	{
		StartRace(mission: 1);
		// 102 hits would come to over 100 %, yet the label stops at 100.
		for (int i = 0; i < 102; i++) Engine.Message(Host.Find("/playerCar1"), "OnCollisionEnter", new Collision(Host.Find("/AICar3(Clone)")));
		Assert.Equal("100 %", TestGame.Text("/GUIPlayInfo/Damage"));
	}

	[Fact]
	public void MorePoliceHitsThanTheGoalReportThePoliceAchievement()
	{
		// A signed-in local user is needed for achievements to be reported.
		Social.localUser.Authenticate(ok => { });
		StartRace(mission: 1);
		// Three police hits are not yet over the goal; the fourth is, and police hits add no
		// damage.
		for (int i = 0; i < 3; i++) TestGame.Run("collide /playerCar1 /AICar16(Clone)");
		Assert.DoesNotContain(TestGame.Log, l => l.Contains("fdhitpolicecar"));
		TestGame.Run("collide /playerCar1 /AICar16(Clone)", "frames 2");
		Assert.Contains(TestGame.Log, l => l.Contains("reported for grp.com.quadabex.fdhitpolicecar"));
		Assert.Equal("0 %", TestGame.Text("/GUIPlayInfo/Damage"));
	}

	[Fact]
	public void AFlippedCarGoesBackToTheWaypointNearestTheLastCheckpointFacingTheNext()
	{
		var game = StartRace(mission: 1);
		var car = Host.Find("/playerCar1");
		// Checkpoint 2 becomes the last checkpoint passed before the car is moved, turned upside
		// down and set moving.
		TestGame.Run("enter /Checkpoints/CheckPoint2 /playerCar1");
		car.transform.position = new Vector3(40, 5, 120);
		car.transform.rotation = Quaternion.Euler(0, 0, 180);
		car.rigidbody.velocity = new Vector3(3, 0, 3);
		TestGame.Run("click /GUI/FlipButton");
		// The button puts the car on the waypoint nearest checkpoint 2, at (0, 0.05, 200), stops
		// it and turns it to face +x toward the next one.
		Assert.Equal(new Vector3(0, 0.05f, 200), car.transform.position);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
		Assert.True(Vector3.Dot(car.transform.forward, Vector3.right) > 0.99f);

		// The car is upright after the first flip, so this click leaves it where it was put.
		car.transform.position = new Vector3(40, 5, 120);
		TestGame.Run("click /GUI/FlipButton");
		Assert.Equal(new Vector3(40, 5, 120), car.transform.position);
	}

	[Fact]
	public void ARestartSpawnsTheCarsAgainResetsTheLabelsAndCountsDownAgain()
	{
		var game = StartRace(mission: 1);
		var oldCar = Host.Find("/playerCar1");
		// The reset destroys the old car, spawns it again with two AI cars and resets the labels
		// and the countdown.
		TestGame.Run("collide /playerCar1 /AICar3(Clone)", "click /GUI/ResetButton", "frames 5");
		Assert.False(oldCar);
		Assert.Equal("0 %", TestGame.Text("/GUIPlayInfo/Damage"));
		Assert.Equal("1 / 3", TestGame.Text("/GUIPlayInfo/Laps"));
		Assert.NotEqual("GO!", game.startStatus);
		Assert.Equal(2, game.AICarsInstantiated.Count(a => a));
		TestGame.Run("wait 4");
		Assert.Equal("GO!", game.startStatus);
		Assert.True(Host.Find("/playerCar1").GetComponent<RCCCarControllerV2>().canControl);
	}

	[Fact]
	public void AChronoTimeOutTakesControlStoresTheResultAndLoadsTheResults()
	{
		var game = StartRace(mission: 2);
		var controller = game.RCCCarPlayerController;
		// Two hits are stored as lastCollisionsGame "2" when the time runs out.
		TestGame.Run("collide /playerCar1 /AICar3(Clone)", "collide /playerCar1 /AICar3(Clone)");
		Host.Find("/playerCar1").rigidbody.velocity = new Vector3(0, 0, 10);
		// The chrono lasts 90 s: at 89.5 s the player still drives, at 90 s control is taken, and
		// 10 units per second give a distance near 900.
		TestGame.Run("wait 89.5");
		Assert.True(controller.canControl);
		TestGame.Run("wait 0.5");
		Assert.False(controller.canControl);
		Assert.Equal("2", TestGame.Config.getConfigValue("lastCollisionsGame"));
		var result = DataManagerController.Instance.queryResults.getResults()[0];
		Assert.Equal(90f, float.Parse(result.time_played, System.Globalization.CultureInfo.InvariantCulture), 0);
		Assert.Equal(2, result.collisions);
		Assert.Equal(1, result.laps);
		Assert.InRange(result.distance, 850, 910);
		Assert.Equal("3", TestGame.Config.getConfigValue("rankingPosition"));
		// One more second and the results scene is loaded.
		TestGame.Run("wait 1");
		Assert.Equal(Scenes.Results, Application.loadedLevelName);
	}

	[Fact]
	public void TheLastLapOfARaceMissionEndsTheRace()
	{
		StartRace(mission: 1);
		// Three rounds of checkpoints 2, 3, 4 and 1 finish the race: the stored result counts 4
		// laps while the results label shows 3.
		for (int lap = 0; lap < 3; lap++)
			foreach (var n in new[] { 2, 3, 4, 1 }) TestGame.Run("enter /Checkpoints/CheckPoint" + n + " /playerCar1");
		TestGame.Run("frames 1");
		Assert.Equal(4, DataManagerController.Instance.queryResults.getResults()[0].laps);
		TestGame.Run("wait 1.1");
		Assert.Equal(Scenes.Results, Application.loadedLevelName);
		Assert.Equal("3", TestGame.Text("/GUI/Laps"));
	}

	[Fact]
	public void ReachingTheTopSpeedGoalReportsItAndMarksItAchievedButNotInPractise()
	{
		Social.localUser.Authenticate(ok => { });
		var game = StartRace(mission: 1);
		// 121 / 3.6 is 121 km/h given in units per second.
		Host.Find("/playerCar1").rigidbody.velocity = new Vector3(0, 0, 121 / 3.6f);
		TestGame.Run("frames 3");
		string id = DataManagerController.Instance.queryAchievements.buildAchievementIDString(1, 0, "topspeed");
		Assert.True(DataManagerController.Instance.queryAchievements.getAchievementData(id).achieved);
		Assert.Equal("1", TestGame.Config.getConfigValue("AchievementsInRace"));

		// The same run with practise mode stored after loading and before the first frames must
		// leave the achievement unmarked.
		TestGame.Fresh();
		PlayerPrefs.SetInt("SelectedMission", 1);
		Engine.LoadScene(Scenes.Race);
		TestGame.Config.updateConfigValue("practiseMode", "1");
		TestGame.Run("frames 3", "click /MissionInfoPopup/Popup/StartButton", "wait 3.5");
		Host.Find("/playerCar1").rigidbody.velocity = new Vector3(0, 0, 121 / 3.6f);
		TestGame.Run("frames 3");
		Assert.False(DataManagerController.Instance.queryAchievements.getAchievementData(id).achieved);
	}

	[Fact]
	public void WithCreateNewPathTheCarLeavesAWaypointAboutEveryFourteenUnits()
	{
		StartRace(mission: 1);
		var car = Host.Find("/playerCar1");
		// Recording is turned on a frame before the car moves; 20 units per second for 3 s is 60
		// units, about every 14 units gives 4 waypoints.
		car.GetComponent<CarAdditionalController>().CreateNewPath = true;
		TestGame.Run("frames 1");
		car.rigidbody.velocity = new Vector3(0, 0, 20);
		TestGame.Run("wait 3");
		var path = Host.Find("/NewWaypointPath");
		Assert.Equal(4, path.transform.childCount);
		Assert.NotNull(path.transform.GetChild(0).GetComponent<WaypointBase>());
	}
}
