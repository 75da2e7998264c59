/*
 * Drives the results scene from stored race data and checks what it shows and awards. StoreResult
 * writes a finished race through the data manager while the car selection scene is loaded, then
 * reloads into Results on the same stored data. Each test then advances game time with
 * TestGame.Run and reads labels, player totals, dialogs and the log. Time strings are compared
 * through Seconds so that the rival rows can be checked by gap.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsTests
{
	/// <summary>
	/// The track number is read from the sixth character on, so track must look like "track3",
	/// which gives 3. perfectLaps and ranking also go into config, because the results scene reads
	/// them from there.
	/// </summary>
	static void StoreResult(string track, string seconds, float distance, int damage, int laps, int perfectLaps, string ranking = "2")
	{
		TestGame.Load(Scenes.CarSelection);
		var data = DataManagerController.Instance;
		data.queryTracks.setActiveTrack(track);
		data.queryResults.updateCurrentResults(int.Parse(track.Substring(5)), seconds, damage, laps, ranking, 0, distance);
		data.queryConfig.updateConfigValue("perfectLaps", perfectLaps.ToString());
		data.queryConfig.updateConfigValue("rankingPosition", ranking);
		TestGame.Reload(Scenes.Results);
	}

	/// <summary>
	/// Parses an "hh:mm:ss" label into whole seconds. For example, "01:02:05" gives 3725.
	/// </summary>
	static int Seconds(string hms) { return (int)System.TimeSpan.ParseExact(hms, "hh\\:mm\\:ss", CultureInfo.InvariantCulture).TotalSeconds; }

	[Fact]
	public void TheTableShowsTheLastResultAndFourRivalsBehind()
	{
		// The stored "3725.9" seconds must show as "01:02:05", so the fraction is dropped. 12500
		// is expected as "12.5 km".
		StoreResult("track3", "3725.9", 12500f, 4, 3, 2, "4");
		TestGame.Run("frames 1");
		Assert.Equal("EXPERT", TestGame.Text("/GUI/Track"));
		Assert.Equal("01:02:05", TestGame.Text("/GUI/Time"));
		Assert.Equal("12.5 km", TestGame.Text("/GUI/Distance"));
		Assert.Equal("2", TestGame.Text("/GUI/Laps"));
		Assert.Equal("4", TestGame.Text("/GUI/Ranking"));
		Assert.Equal("Player", TestGame.Text("/GUI/PlayerName"));
		Assert.Equal("2", TestGame.Text("/GUI/PerfectLaps"));
		Assert.Equal("Level 7", TestGame.Text("/GUI/Level"));
		for (int i = 1; i <= 4; i++)
		{
			// Each rival row must be 10 to 44 seconds behind the row above it. Row 0 is the
			// player's own time.
			Assert.InRange(Seconds(TestGame.Text("/GUI/Drivers/Time" + i)) - Seconds(TestGame.Text("/GUI/Drivers/Time" + (i - 1))), 10, 44);
			Assert.NotEqual("", TestGame.Text("/GUI/Drivers/Name" + i));
			Assert.StartsWith("74310_", TestGame.Get<UI2DSprite>("/GUI/Drivers/Flag" + i).sprite2D.name);
		}
	}

	[Fact]
	public void ZeroLapsShowNoneAndTheLapTermNeverTakesTheScoreBelowZero()
	{
		StoreResult("track1", "0", 0f, 0, 0, 0);
		// Six seconds lets the whole score sequence finish before points are read.
		TestGame.Run("wait 6");
		Assert.Equal("0", TestGame.Text("/GUI/Laps"));
		Assert.Equal(0, PlayerData.Instance.points);
	}

	[Fact]
	public void ScoringAddsTheTrackMultipliedScoreToPointsAndCoinsForTheNextRun()
	{
		// The stored laps of 3 are expected to show as "2" in the first test, and 0 laps show as
		// "0" here, so the label never goes negative.
		StoreResult("track2", "75.3", 1234.4f, 12, 3, 1);
		PlayerData.Instance.points = 1000;
		// At 1.3 seconds the total and the time are revealed but the laps are not yet, which pins
		// the order of the reveal.
		TestGame.Run("wait 1.3");
		Assert.Equal("75000", TestGame.Text("/GUI/TotalScore"));
		Assert.True(Host.Find("/GUI/Time").activeSelf);
		Assert.False(Host.Find("/GUI/Laps").activeSelf);
		TestGame.Run("wait 4");
		// These exact totals are pinned for this input: 135768 points are added on top of the
		// preset 1000, and the player has 135 coins.
		Assert.Equal(1000 + 135768, PlayerData.Instance.points);
		Assert.Equal(135, PlayerData.Instance.coins);
		Assert.Contains(TestGame.Log, l => l == "Heyzap: showing HZInterstitialAd FD_INTERSTITIAL_GAME");
		Assert.False(Host.Find("/GUI/RestartButton").activeSelf);
		// The restart and car buttons appear only after the ad, about 8.3 seconds in.
		TestGame.Run("wait 3");
		Assert.True(Host.Find("/GUI/RestartButton").activeSelf);
		Assert.True(Host.Find("/GUI/SelectCar").activeSelf);

		// The coins must survive a reload, which proves they were stored and not only held in
		// memory.
		TestGame.Reload(Scenes.Results);
		TestGame.Run("frames 1");
		Assert.Equal("135", TestGame.Text("/GUI/TotalCoins"));
	}

	[Fact]
	public void ANewBadgeGivesFiveCoinsTheDialogAndThenTheRewardedVideo()
	{
		StoreResult("track1", "1000", 0f, 0, 1, 0);
		TestGame.Run("wait 6");
		Assert.Equal(1005, PlayerData.Instance.coins);
		Assert.Equal("Congratulations! New badge achieved!!", NativeDialogs.Instance.openTitle);
		TestGame.Run("answer OK");
		Assert.Contains(TestGame.Log, l => l == "Heyzap: showing HZIncentivizedAd FD_INTERSTITIAL_REWARDEDVIDEO");
		Assert.Equal("Level 2", TestGame.Text("/GUI/Level"));
	}

	[Fact]
	public void TheBadgeAndLevelFollowTheAccumulatedPointsOnTheTracksOwnBadges()
	{
		StoreResult("track2", "500", 0f, 0, 1, 0);
		// Points are set after the reload, so the badge check uses the accumulated total with
		// track 2's own thresholds.
		PlayerData.Instance.points = 6000000;
		TestGame.Run("wait 6");
		Assert.Equal("Congratulations! New badge achieved!!", NativeDialogs.Instance.openTitle);
		Assert.Equal("Level 5", TestGame.Text("/GUI/Level"));
	}
}
