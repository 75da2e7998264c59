using Xunit;

public class DataTests
{
	[Fact]
	public void AnUnsetKeyReadsEmptyAndAWrittenOneLastsIntoTheNextRun()
	{
		TestGame.Load(Scenes.CarSelection);
		Assert.Equal("", TestGame.Config.getConfigValue("neverWritten"));
		TestGame.Config.updateConfigValue("playerName", "Ana");
		TestGame.Reload(Scenes.Results);
		Assert.Equal("Ana", TestGame.Config.getConfigValue("playerName"));
	}

	[Fact]
	public void CarsAndTracksStayLockedUntilBought()
	{
		TestGame.Load(Scenes.TrackSelection);
		var cars = DataManagerController.Instance.queryCars;
		var tracks = DataManagerController.Instance.queryTracks;
		Assert.Equal(1, cars.isPurchasedCar("playerCar1"));
		Assert.Equal(0, cars.isPurchasedCar("playerCar2"));
		Assert.Equal(0, tracks.isPurchasedTrack("track2"));
		tracks.purchaseTrack("track2");
		Assert.Equal(1, tracks.isPurchasedTrack("track2"));
		Assert.Equal(0, tracks.isPurchasedTrack("track3"));
		cars.purchaseAllCars();
		Assert.Equal(1, cars.isPurchasedCar("playerCar2"));
	}
}
