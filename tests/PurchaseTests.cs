/*
 * Tests locked-item notices and the purchase flows in car and track selection, reading the open
 * dialog's title from NativeDialogs.Instance and the rest from the log, the config and the
 * UnlockCarController found at /BotonUnlockCarManager. Purchases end cancelled unless
 * Billing.SetPaidForTest(true) is called first. The flags purchaseProcessActive and
 * askForUnlockEverything show whether a flow is still running, and the rating test checks a
 * delayed points reward.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	[Fact]
	public void TheLockedCarNoticeNamesTheSelectedCarsUnlockScore()
	{
		TestGame.Load(Scenes.CarSelection);
		// Car 2 is locked and its notice names 250,000 points; two Previous steps reach car 16,
		// whose notice names 15,000,000.
		TestGame.Run("click /GUI/Next", "click /GUI/ButtonUnlock/Info");
		Assert.Equal("Car still locked", NativeDialogs.Instance.openTitle);
		Assert.Contains(TestGame.Log, l => l.Contains("your score reaches: 250,000 points"));
		TestGame.Run("click /GUI/Previous", "click /GUI/Previous", "click /GUI/ButtonUnlock/Info");
		Assert.Contains(TestGame.Log, l => l.Contains("your score reaches: 15,000,000 points"));
	}

	[Fact]
	public void AnUnpaidCarPurchaseEndsCanceledAndFreesTheFlow()
	{
		TestGame.Load(Scenes.CarSelection);
		var unlock = TestGame.Get<UnlockCarController>("/BotonUnlockCarManager");
		// Without a paid flag the purchase is cancelled, and the flow ends with status 10, no
		// active purchase and "rb" still "0".
		TestGame.Run("click /GUI/Next", "click /GUI/ButtonUnlock");
		Assert.Contains("Billing: purchase playerCar2 cancelled", TestGame.Log);
		Assert.Equal("Information", NativeDialogs.Instance.openTitle);
		Assert.Contains(TestGame.Log, l => l.Contains("Purchase canceled."));
		Assert.False(unlock.purchaseProcessActive);
		Assert.Equal(10, unlock.resultStatus);
		Assert.Equal("0", TestGame.Config.getConfigValue("rb"));
	}

	[Fact]
	public void ClicksWhileAPurchaseIsActiveAreIgnored()
	{
		TestGame.Load(Scenes.CarSelection);
		var unlock = TestGame.Get<UnlockCarController>("/BotonUnlockCarManager");
		// Setting the flag by hand acts as a purchase already under way, so the unlock click must
		// start no billing.
		unlock.purchaseProcessActive = true;
		TestGame.Run("click /GUI/Next", "click /GUI/ButtonUnlock", "frames 2");
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Billing"));
	}

	[Fact]
	public void APaidPurchaseStoresTheNoAdsFlagAndHidesTheUnlockAllButton()
	{
		TestGame.Load(Scenes.CarSelection);
		Billing.SetPaidForTest(true);
		// Answering "Remove Ads" to the offer starts the paid purchase, which stores "rb" as "1"
		// and hides the unlock-all button.
		TestGame.Run("click /GUI/BotonUnlockAll", "answer Remove Ads", "frames 2");
		Assert.Contains("Billing: purchase com.quadabex.ios.fdunlockall paid", TestGame.Log);
		Assert.Equal("1", TestGame.Config.getConfigValue("rb"));
		Assert.False(Host.Find("/GUI/BotonUnlockAll").activeSelf);
	}

	[Fact]
	public void TheRemoveAdsOfferCanBePutOff()
	{
		TestGame.Load(Scenes.CarSelection);
		var unlock = TestGame.Get<UnlockCarController>("/BotonUnlockCarManager");
		TestGame.Run("click /GUI/BotonUnlockAll");
		Assert.Equal("Today's offer!", NativeDialogs.Instance.openTitle);
		// Putting the offer off clears both flags and starts no billing.
		TestGame.Run("answer Remind me later!", "frames 2");
		Assert.False(unlock.purchaseProcessActive);
		Assert.False(unlock.askForUnlockEverything);
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Billing"));
	}

	[Fact]
	public void RatingAddsTwoMillionPointsTwoSecondsLaterAndHidesTheButton()
	{
		TestGame.Load(Scenes.CarSelection);
		// The reward arrives two seconds after the click: at 1.5 s the points are still 500, at
		// 2.1 s they are 2,000,500, shown with thousands separators.
		PlayerData.Instance.points = 500;
		TestGame.Run("click /GUI/RateButton");
		Assert.Contains("UniRate: rate prompt", TestGame.Log);
		Assert.Equal(1, PlayerPrefs.GetInt("ALREADY_RATED"));
		TestGame.Run("wait 1.5");
		Assert.Equal(500, PlayerData.Instance.points);
		TestGame.Run("wait 0.6");
		Assert.Equal(2000500, PlayerData.Instance.points);
		Assert.Equal("2,000,500", TestGame.Text("/GUI/Score"));
		Assert.False(Host.Find("/GUI/RateButton").activeSelf);
	}

	[Fact]
	public void TheLockedTrackNoticeNamesTheSelectedTracksUnlockScore()
	{
		TestGame.Load(Scenes.TrackSelection);
		// Track 3 is locked, and its notice names 10,000,000 points.
		TestGame.Run("click /GUI/Tracks/Track3", "click /GUI/ButtonUnlock");
		Assert.Equal("Track still locked", NativeDialogs.Instance.openTitle);
		Assert.Contains(TestGame.Log, l => l.Contains("your score reaches: 10,000,000 points"));
	}
}
