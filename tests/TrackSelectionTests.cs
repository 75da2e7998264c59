using UnityEngine;
using Xunit;

public class TrackSelectionTests
{
	[Fact]
	public void ChoosingAnUnlockedTrackMakesItActiveAndMovesTheMask()
	{
		TestGame.Load(Scenes.TrackSelection);
		PlayerData.Instance.points = 6000000;
		TestGame.Run("click /GUI/Tracks/Track2");
		Assert.Equal("track2", DataManagerController.Instance.queryTracks.getActiveTrack());
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedTrack"));
		Assert.Equal(Host.Find("/GUI/Tracks/Track2").transform.position, Host.Find("/GUI/SelectedMask").transform.position);

		// The race then runs on that track.
		TestGame.Reload(Scenes.Race);
		TestGame.Run("frames 2", "click /MissionInfoPopup/Popup/StartButton");
		Assert.Equal(2, GameController.trackId);
	}

	[Fact]
	public void ALockedTrackIsNotChosen()
	{
		TestGame.Load(Scenes.TrackSelection);
		TestGame.Run("click /GUI/Tracks/Track4");
		Assert.Contains("No se puede desbloquear", TestGame.Log);
		Assert.Equal("track1", DataManagerController.Instance.queryTracks.getActiveTrack());
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedTrack"));
		Assert.NotEqual(Host.Find("/GUI/Tracks/Track4").transform.position, Host.Find("/GUI/SelectedMask").transform.position);
		Assert.True(Host.Find("/GUI/ButtonUnlock").activeSelf);
	}

	[Fact]
	public void ThePaidTrackPurchaseBuysAndActivatesTheSelectedTrackAndWithTheOfferEverything()
	{
		TestGame.Load(Scenes.TrackSelection);
		TestGame.Run("click /GUI/Tracks/Track3");
		var unlock = TestGame.Get<UnlockTrack>("/BotonUnlockTrackManager");
		unlock.processPurchaseApply();
		var tracks = DataManagerController.Instance.queryTracks;
		Assert.Equal("track3", tracks.getActiveTrack());
		Assert.Equal(1, tracks.isPurchasedTrack("track3"));
		Assert.True(Host.Find("/GUI/ButtonSelect").activeSelf);
		Assert.False(Host.Find("/GUI/ButtonUnlock").activeSelf);
		Assert.Equal(0, tracks.isPurchasedTrack("track4"));

		typeof(UnlockTrack).GetField("purchaseEverything", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(unlock, true);
		unlock.processPurchaseApply();
		Assert.Equal(1, tracks.isPurchasedTrack("track4"));
		Assert.Equal(1, DataManagerController.Instance.queryCars.isPurchasedCar("playerCar16"));
	}
}
