/*
 * Tests the ad requests made through InitHeyZap by recording every OnHeyZapActivity event as a
 * "type event tag" string in heard and comparing the list with the expected order. Each test loads
 * a scene before subscribing and always unsubscribes in finally, so a later test's events never
 * reach this instance's list. The tests cover prefetch-only requests, showing an ad at once,
 * fetching before showing, failures forced through HeyzapAds.failFetches, and the ad buttons of
 * the car-selection GUI.
 */
using System.Collections.Generic;
using Xunit;

public class AdsTests
{
	readonly List<string> heard = new List<string>();

	/// <summary>
	/// Gives strings such as "Video Show prefetch-only", the exact form the assertions compare
	/// with.
	/// </summary>
	void Listen(InitHeyZap.AdsType type, InitHeyZap.EventType e, string tag) { heard.Add(type + " " + e + " " + tag); }

	[Fact]
	public void RequestsPrefetchShowAtOnceOrShowWhenFetchedAndFetchAgainOnFailure()
	{
		// The start line in the log shows the ad system was set up by the scene before any request
		// is made.
		TestGame.Load(Scenes.TrackSelection);
		Assert.Contains("Heyzap: started for publisher fd-publisher (flags 1)", TestGame.Log);
		InitHeyZap.OnHeyZapActivity += Listen;
		try
		{
			// The third argument true only prefetches: the ad becomes available and no event is
			// raised.
			InitHeyZap.AdRequest(InitHeyZap.AdsType.Video, "prefetch-only", true);
			Assert.Empty(heard);
			Assert.True(HZVideoAd.isAvailable("prefetch-only"));

			InitHeyZap.AdRequest(InitHeyZap.AdsType.Video, "prefetch-only");
			Assert.Equal(new[] { "Video Show prefetch-only", "Video Hide prefetch-only" }, heard);

			heard.Clear();
			// An interstitial that was never fetched is fetched first, so Available comes before
			// Show and Hide.
			InitHeyZap.AdRequest(InitHeyZap.AdsType.Interstitial, "not-fetched-yet");
			Assert.Equal(new[] { "Interstitial Available not-fetched-yet", "Interstitial Show not-fetched-yet", "Interstitial Hide not-fetched-yet" }, heard);

			heard.Clear();
			// One forced failure: the single FetchFailed event is heard, yet the ad is available
			// afterwards, so the failed fetch is tried again.
			HeyzapAds.failFetches = 1;
			InitHeyZap.AdRequest(InitHeyZap.AdsType.RewardedVideo, "flaky", true);
			Assert.Equal(new[] { "RewardedVideo FetchFailed flaky" }, heard);
			Assert.True(HZIncentivizedAd.isAvailable("flaky"));

			// A failed request's fetch is told, and leaves no request behind for a later prefetch to show.
			foreach (var type in new[] { InitHeyZap.AdsType.Interstitial, InitHeyZap.AdsType.Video })
			{
				heard.Clear();
				HeyzapAds.failFetches = 1;
				InitHeyZap.AdRequest(type, "offline");
				// The prefetch of another type must not show the failed "offline" request, so only
				// its failure is heard.
				InitHeyZap.AdRequest(InitHeyZap.AdsType.RewardedVideo, "later", true);
				Assert.Equal(new[] { type + " FetchFailed offline" }, heard);
			}
		}
		finally { InitHeyZap.OnHeyZapActivity -= Listen; }
	}

	[Fact]
	public void TheAdButtonsRequestTheirAdsAndTheRewardedOneIsCompleted()
	{
		TestGame.Load(Scenes.CarSelection);
		// One frame lets the scene prefetch the tags the buttons use, which the next two lines
		// check.
		TestGame.Run("frames 1");
		Assert.True(HZInterstitialAd.isAvailable("Interstitial-Arranque-Juego"));
		Assert.True(HZVideoAd.isAvailable("Video-No-Incentivo-Publicitario-Fin-Fase-I"));
		InitHeyZap.OnHeyZapActivity += Listen;
		try
		{
			// The test-suite button raises no ad event, so it is checked through the log instead.
			TestGame.Run("click /GUI/Ads/Interstitial", "click /GUI/Ads/Video", "click /GUI/Ads/RewardedVideo", "click /GUI/Ads/TestSuite");
			Assert.Contains("Interstitial Show Interstitial-Arranque-Juego", heard);
			Assert.Contains("Video Show Video-No-Incentivo-Publicitario-Fin-Fase-I", heard);
			Assert.Contains("RewardedVideo IncentievedSuccess Video-Continuar-Partida-Juego", heard);
			Assert.Contains("Heyzap: mediation test suite", TestGame.Log);
		}
		finally { InitHeyZap.OnHeyZapActivity -= Listen; }
	}
}
