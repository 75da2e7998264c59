/*
 * Checks track selection. An unlocked track becomes active, is saved to player prefs and moves the
 * selection mask, and the race then uses it. A locked track leaves everything unchanged and shows
 * the unlock button.
 */
using UnityEngine;
using Xunit;

public class TrackSelectionTests
{
	[Fact]
	public void ChoosingAnUnlockedTrackMakesItActiveAndMovesTheMask()
	{
		TestGame.Load(Scenes.TrackSelection);
		// Points are set after the scene loads and before the click, so the unlock check sees
		// them.
		PlayerData.Instance.points = 6000000;
		TestGame.Run("click /GUI/Tracks/Track2");
		Assert.Equal("track2", DataManagerController.Instance.queryTracks.getActiveTrack());
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedTrack"));
		Assert.Equal(Host.Find("/GUI/Tracks/Track2").transform.position, Host.Find("/GUI/SelectedMask").transform.position);

		// The race then runs on that track.
		TestGame.Reload(Scenes.Race);
		TestGame.Run("frames 2", "click /MissionInfoPopup/Popup/StartButton");
		// Reload keeps the stored choice, so the race reads track 2.
		Assert.Equal(2, GameController.trackId);
	}

	[Fact]
	public void ALockedTrackIsNotChosen()
	{
		TestGame.Load(Scenes.TrackSelection);
		TestGame.Run("click /GUI/Tracks/Track4");
		Assert.Contains("No se puede desbloquear", TestGame.Log);
		Assert.Equal("track1", DataManagerController.Instance.queryTracks.getActiveTrack());
		// The pref stays at its default of 0 when a locked track is clicked.
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedTrack"));
		Assert.NotEqual(Host.Find("/GUI/Tracks/Track4").transform.position, Host.Find("/GUI/SelectedMask").transform.position);
		Assert.True(Host.Find("/GUI/ButtonUnlock").activeSelf);
	}
}
