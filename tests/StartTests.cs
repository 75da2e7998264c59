/*
 * Checks the per-track badge thresholds, checks that every scene starts without logging an
 * exception, and checks that a bundle that fails to load leaves both the car turntable and the
 * race popup unbuilt.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void ResultsBadgeIntervalFollowsEachTracksThresholds()
	{
		TestGame.Fresh();
		var results = new GameObject("Results").AddComponent<CodeDataResults>();
		// The threshold counts as reached at its exact value: on track 1, 999999 gives 0 and
		// 1000000 gives 1.
		Assert.Equal(0, results.getInterval(999999, 1));
		Assert.Equal(1, results.getInterval(1000000, 1));
		Assert.Equal(2, results.getInterval(2500000, 1));
		Assert.Equal(1, results.getInterval(8000000, 2));
		Assert.Equal(0, results.getInterval(12499999, 3));
		// Track 4 has no thresholds: every score is the top badge.
		Assert.Equal(2, results.getInterval(0, 4));
	}

	[Theory]
	[InlineData(Scenes.CarSelection)]
	[InlineData(Scenes.TrackSelection)]
	[InlineData(Scenes.Race)]
	[InlineData(Scenes.Results)]
	[InlineData(Scenes.UnitsAndProps)]
	public void EachSceneLoadsAndStartsWithoutException(string scene)
	{
		TestGame.Load(scene);
		TestGame.Run("frames 5");
		// Any log line starting with "Exception" fails the test for that scene.
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void ABundleThatFailsToLoadIsReportedAndNothingIsBuiltFromIt()
	{
		Scenes.Register();
		// Bundle loading from the environment URL only happens when development mode is off. The
		// finally block restores both settings, because the other tests run one after another in
		// the same process.
		Scenes.DevelopmentMode = false;
		System.Environment.SetEnvironmentVariable("GAME_BUNDLE_URL", "http://cdn.publisher.example/bundles/missing.unity3d");
		try
		{
			TestGame.Load(Scenes.CarSelection);
			TestGame.Run("frames 2");
			Assert.Contains("Error: Bundle not loaded: Bundle not found: http://cdn.publisher.example/bundles/missing.unity3d", TestGame.Log);
			Assert.Equal(0, Host.Find("/Turntable/CarPosition").transform.childCount);
			TestGame.Load(Scenes.Race);
			TestGame.Run("frames 3");
			Assert.False(Host.Find("/MissionInfoPopup/Popup").activeSelf);
			Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
		}
		finally
		{
			Scenes.DevelopmentMode = true;
			System.Environment.SetEnvironmentVariable("GAME_BUNDLE_URL", null);
		}
	}
}
