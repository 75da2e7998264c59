using System.IO;
using UnityEngine;
using Xunit;

public class PublisherTests
{
	[Fact]
	public void ACouponIsFetchedOnceKeptAndTheAppsAreListed()
	{
		TestGame.Load(Scenes.CarSelection);
		// Three frames let the coupon and app requests complete.
		TestGame.Run("frames 3");
		// The coupon is kept in PlayerPrefs and must begin with "FD".
		string coupon = PlayerPrefs.GetString("PROMO_CODE_GENERATED");
		Assert.StartsWith("FD", coupon);
		Assert.Equal(coupon, TestGame.Text("/GUI/PromoCodes/Coupon"));
		Assert.True(Host.Find("/GUI/PromoCodes/Exchange").activeSelf);
		Assert.False(Host.Find("/GUI/PromoCodes/Exchanged").activeSelf);
		var apps = Host.Find("/GUI/PromoCodes/Apps").transform;
		Assert.Equal(2, apps.childCount);
		// The second of the two app rows holds the name and icon; the click below goes to the
		// CouponAppRow row.
		Assert.Equal("Night Rally", apps.GetChild(1).Find("Label - Game Name").GetComponent<UILabel>().text);
		Assert.NotNull(apps.GetChild(1).Find("Texture - Game Icon").GetComponent<UITexture>().mainTexture);
		TestGame.Run("click /GUI/PromoCodes/Apps/CouponAppRow");
		Assert.Contains("http://www.publisher.example/app/1", TestGame.Urls);

		// The reload keeps PlayerPrefs, so the same coupon is shown again instead of a new one.
		TestGame.Reload(Scenes.CarSelection);
		TestGame.Run("frames 3");
		Assert.Equal(coupon, TestGame.Text("/GUI/PromoCodes/Coupon"));
	}

	/// <summary>A player's run: a data folder of its own, and the server started anew on the coupons file.</summary>
	static PublisherServer PlayerRun(string couponsFile)
	{
		var server = new PublisherServer(couponsFile);
		// TestGame's first use points the proxy at its own server, so it comes before the proxy is set.
		TestGame.Fresh();
		WWW.proxy = server.Url;
		// The scene is loaded only after the proxy is set, so its requests reach this run's
		// server.
		Host.Load(Scenes.CarSelection);
		TestGame.Run("frames 3");
		return server;
	}

	[Fact]
	public void ACouponShownInOnePlayersRunIsExchangedOnceInAnothersLaterRun()
	{
		// GetTempFileName creates the file, which all three servers share so that the coupon's
		// state carries from run to run.
		string couponsFile = Path.GetTempFileName(), input = "/GUI/PromoCodes/Exchange/Input", code;
		int exchanged = 0, failed = 0;
		EventPromoCodes.promoAction ok = () => exchanged++, nok = () => failed++;
		EventPromoCodes.promoCodeExchanged += ok;
		EventPromoCodes.promoCodeFailedToExchange += nok;
		try
		{
			// The first player's run only reads its coupon; disposing the server ends that run.
			using (PlayerRun(couponsFile)) code = TestGame.Text("/GUI/PromoCodes/Coupon");

			using (PlayerRun(couponsFile))
			{
				// An empty submit raises neither event.
				TestGame.Run("type " + input, "submit " + input);
				Assert.Equal(0, exchanged + failed);
				// A wrong code fails once and leaves the input enabled and the exchange panel
				// shown, so the player can try again.
				TestGame.Run("type " + input + " NOTACODE", "submit " + input, "frames 1");
				Assert.Equal(1, failed);
				Assert.True(TestGame.Get<UIInput>(input).enabled);
				Assert.True(Host.Find("/GUI/PromoCodes/Exchange").activeSelf);
				// The first player's code works in the second player's run: the exchange is stored
				// as 1 and the panels switch.
				TestGame.Run("type " + input + " " + code, "submit " + input, "frames 1");
				Assert.Equal(1, exchanged);
				Assert.Equal(1, PlayerPrefs.GetInt("PROMO_CODE_EXCHANGED"));
				Assert.False(Host.Find("/GUI/PromoCodes/Exchange").activeSelf);
				Assert.True(Host.Find("/GUI/PromoCodes/Exchanged").activeSelf);
			}

			using (PlayerRun(couponsFile))
			{
				// The same code in a third run fails, since the shared coupons file now holds it
				// as used.
				TestGame.Run("type " + input + " " + code, "submit " + input, "frames 1");
				Assert.Equal(2, failed);
			}
		}
		finally
		{
			// Points the proxy back at TestGame's own server, since this test's servers are
			// disposed by now.
			WWW.proxy = TestGame.Server.Url;
			EventPromoCodes.promoCodeExchanged -= ok;
			EventPromoCodes.promoCodeFailedToExchange -= nok;
		}
	}

	[Fact]
	public void ThePromoBannerOpensItsLinkOnlyOnceItsImageIsReady()
	{
		TestGame.Load(Scenes.CarSelection);
		int clicks = TestGame.Server.promoClicks;
		// Clicking before the image has loaded opens nothing.
		TestGame.Run("click /GUI/PromoBanner");
		Assert.Empty(TestGame.Urls);
		TestGame.Run("frames 3");
		Assert.Equal("http://api.publisher.example/images/promo.png", TestGame.Get<UITexture>("/GUI/PromoBanner").mainTexture.name);
		TestGame.Run("click /GUI/PromoBanner");
		Assert.Equal(new[] { "http://www.publisher.example/promo?platform=Android&from=1" }, TestGame.Urls);
		// The click reaches the server later, so frames run until the count rises or ten seconds
		// pass.
		for (var end = System.DateTime.Now.AddSeconds(10); TestGame.Server.promoClicks == clicks && System.DateTime.Now < end; ) TestGame.Run("frames 1");
		Assert.Equal(clicks + 1, TestGame.Server.promoClicks);
	}

	[Fact]
	public void MoreGamesOpensThePublishersPageForThisPlatformAndApp()
	{
		TestGame.Load(Scenes.CarSelection);
		TestGame.Run("click /GUI/MoreGames");
		// The link carries the platform (Android) and the app id 1.
		Assert.Equal(new[] { "http://www.publisher.example/more_games.php?platform=Android&appIdFrom=1" }, TestGame.Urls);
	}
}
