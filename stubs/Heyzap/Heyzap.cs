// Stand-in for the Heyzap ad SDK: a fetch makes a tag available and tells the listener "available";
// show tells "show" then "hide" (a rewarded one "incentivized_result_complete" before "hide"); with
// nothing fetched, show tells "failed". failFetches makes the next fetches fail, as a network would.
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds
{
	public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
	public static int failFetches;
	public static void start(string publisherId, int flags) { Debug.Log("Heyzap: started for publisher " + publisherId + " (flags " + flags + ")"); }
	public static void showMediationTestSuite() { Debug.Log("Heyzap: mediation test suite"); }
}

public abstract class HZAd<T>
{
	public delegate void AdDisplayListener(string adState, string adTag);
	static AdDisplayListener listener;
	static readonly HashSet<string> available = new HashSet<string>();

	public static void setDisplayListener(AdDisplayListener l) { listener = l; }
	static void Tell(string state, string tag) { if (listener != null) listener(state, tag); }
	public static bool isAvailable(string tag) { return available.Contains(tag); }

	public static void fetch(string tag)
	{
		if (HeyzapAds.failFetches > 0) { HeyzapAds.failFetches--; Tell("fetch_failed", tag); return; }
		available.Add(tag);
		Tell("available", tag);
	}

	public static void show(string tag)
	{
		if (!available.Remove(tag)) { Tell("failed", tag); return; }
		Debug.Log("Heyzap: showing " + typeof(T).Name + " " + tag);
		Tell("show", tag);
		if (typeof(T) == typeof(HZIncentivizedAd)) Tell("incentivized_result_complete", tag);
		Tell("hide", tag);
	}
}

public class HZInterstitialAd : HZAd<HZInterstitialAd> { }
public class HZVideoAd : HZAd<HZVideoAd> { }
public class HZIncentivizedAd : HZAd<HZIncentivizedAd> { }
