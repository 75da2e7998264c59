/*
 * Wraps the HZ ad classes behind one static request method and one static event. Awake starts the
 * SDK and installs one display listener per ad type. Each listener turns the SDK's state strings
 * into an AdsType and EventType pair and raises OnHeyZapActivity. AdRequest either only fetches
 * (prefetch) or asks for an ad to be shown. A cached ad is shown at once; otherwise the static
 * RequestBanner flag stays set, so the listener shows the ad when its "available" state arrives.
 * Awake must run before any AdRequest.
 */
using UnityEngine;

public class InitHeyZap : MonoBehaviour {
	
	[Header ("HeyZap Publisher ID")]
	public string PublisherID;
    /// <summary>
    /// Shared by all three ad types. It is set by a show request and cleared by any show, failure
    /// or available callback, so only one pending show is tracked at a time.
    /// </summary>
    public static bool RequestBanner = false;

    public delegate void HeyZapActivity(AdsType adType, EventType eventType, string adTag);
	public static event HeyZapActivity OnHeyZapActivity;
	public enum AdsType { Interstitial, Video, RewardedVideo };
	public enum EventType { Show, Hide, Click, Failed, Available ,FetchFailed ,AudioStarting ,AudioFinished , IncentievedSuccess, IncentievedFailed};


	//Overwrite Ad Display Listeners
	private static HZInterstitialAd.AdDisplayListener interstitialDisplayListener;
	private static HZVideoAd.AdDisplayListener videoDisplayListener;
	private static HZIncentivizedAd.AdDisplayListener incentivizedDisplayListener;

	void Awake () {
		// Automatic fetching is turned off by the flag, so every fetch in this class is explicit:
		// prefetches, requests and retries after fetch_failed.
		HeyzapAds.start (this.PublisherID, HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
		//Create New Listener
		HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag) 
		{
			// State strings are compared exactly and case-sensitively; any state not listed here
			// is ignored. Every branch raises the event only when at least one handler is
			// attached.
			if (adState.Equals("show"))
			{
				Debug.Log("Showing Interstitial");
				if (OnHeyZapActivity != null) 
				{
					OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.Show, adTag);			
				}
			}
				
			if (adState.Equals("hide"))
			{
				Debug.Log("Hiding Interstitial");
				if (OnHeyZapActivity != null) 
				{
					OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.Hide, adTag); 			
				}
			}
			
			if (adState.Equals("click"))
			{
				Debug.Log("Clicking Interstitial");
				if (OnHeyZapActivity != null) 
				{
					OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.Click, adTag); 			
				}
			}
			
			if (adState.Equals("failed"))
			{
				Debug.Log("Failed to show Interstitial");
				// Clearing the flag drops the pending show request, so a later "available" will
				// not display the ad.
				RequestBanner = false;
				if (OnHeyZapActivity != null) 
				{
					OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.Failed, adTag); 			
				}
			}
			
			if (adState.Equals("available"))
			{
				Debug.Log("Already fetched Interstitial");
                // Only a request made through AdRequest without prefetch leaves the flag set, so
                // prefetched ads become available silently and wait for a request. Example:
                // RequestInterstitialAd with nothing cached sets the flag and fetches; when
                // "available" arrives, the Available event is raised, the ad is shown and the flag
                // is cleared.
                if (RequestBanner)
                {
										if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.Available, adTag); 			
					}
					HZInterstitialAd.show(adTag);
                }
				RequestBanner = false;
			}
			
			if (adState.Equals("fetch_failed"))
			{
					Debug.Log("Fail Fetched Interstitial");
                    RequestBanner = false;
					// Fetches again with the same tag right after a failure, so a fetch is retried
					// each time fetch_failed is reported.
					HZInterstitialAd.fetch(adTag);
                    
										if (OnHeyZapActivity != null) 
						{
							OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.FetchFailed, adTag);
						}
			}
			
			if (adState.Equals("audio_starting"))
			{
				Debug.Log("Audio begin Interstitial");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.AudioStarting, adTag); 			
					}
			}
			
			if (adState.Equals("audio_finished"))
			{
				Debug.Log("Audio stop Interstitial");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Interstitial,InitHeyZap.EventType.AudioFinished, adTag); 			
					}
			}
		};
		
		// Same mapping as the interstitial listener, but it reports AdsType.Video and shows or
		// refetches through HZVideoAd.
		HZVideoAd.AdDisplayListener videoListener = delegate (string adState, string adTag) 
		{
			if (adState.Equals("show"))
			{
				Debug.Log("Showing Video");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.Show, adTag);			
					}
			}
			
			if (adState.Equals("hide"))
			{
				Debug.Log("Hiding Video");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.Hide, adTag); 			
					}
			}
			
			if (adState.Equals("click"))
			{
				Debug.Log("Clicking Video");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.Click, adTag); 			
					}
			}
			
			if (adState.Equals("failed"))
			{
				Debug.Log("Failed to show Video");
				RequestBanner = false;
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.Failed, adTag); 			
					}
			}
			
			if (adState.Equals("available"))
			{
				Debug.Log("Already fetched Video");
                if (RequestBanner)
                {
										if (OnHeyZapActivity != null) 
						{
							OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.Available, adTag); 			
						}
					// Because RequestBanner is shared, a pending request of any type is answered
					// by whichever ad type reports available first.
					HZVideoAd.show(adTag);
                }
				RequestBanner = false;
            }
			
			if (adState.Equals("fetch_failed"))
			{
					Debug.Log("Fail Fetched Interstitial");
                    RequestBanner = false;
					HZVideoAd.fetch(adTag);
                    
										if (OnHeyZapActivity != null) 
						{
							OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.FetchFailed, adTag);
						}
			}
			
			if (adState.Equals("audio_starting"))
			{
				Debug.Log("Audio begin Interstitial");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.AudioStarting, adTag); 			
					}
			}
			
			if (adState.Equals("audio_finished"))
			{
				Debug.Log("Audio stop Interstitial");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.Video,InitHeyZap.EventType.AudioFinished, adTag); 			
					}
			}
		};

		// Mirrors the other listeners for rewarded ads and adds two result states that report
		// whether the video was watched to the end.
		HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag) 
		{
			if (adState.Equals("show"))
			{
				Debug.Log("Showing Video");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.Show, adTag);
					}
			}

			if (adState.Equals("hide"))
			{
				Debug.Log("Hiding Video");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.Hide, adTag);
					}
			}

			if (adState.Equals("click"))
			{
				Debug.Log("Clicking Video");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.Click, adTag);
					}
			}

			if (adState.Equals("failed"))
			{
				Debug.Log("Failed to show Video");
				RequestBanner = false;
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.Failed, adTag);
					}
			}

			if (adState.Equals("available"))
			{
				Debug.Log("Already fetched Video");
                if (RequestBanner)
                {
										if (OnHeyZapActivity != null) 
						{
							OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.Available, adTag);
						}
					HZIncentivizedAd.show(adTag);
                }
				RequestBanner = false;
			}

			if (adState.Equals("fetch_failed"))
			{
					Debug.Log("Fail Fetched Video");
                    RequestBanner = false;
					HZIncentivizedAd.fetch(adTag);
                    
										if (OnHeyZapActivity != null) 
						{
							OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.FetchFailed, adTag);
						}
			}
			
			//Warning Audios are not fired in Incentived Ads
			
			if (adState.Equals("incentivized_result_complete"))
			{
				Debug.Log("User viewed the video completely");
				if (OnHeyZapActivity != null) 
					{
						// IncentievedSuccess is the only signal in these listeners that the video
						// was watched completely; ClickObject matches it for its rewarded tag.
						OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.IncentievedSuccess, adTag);
					}
			}
			
			if (adState.Equals("incentivized_result_incomplete"))
			{
				Debug.Log("User not viewed the video completely");
				if (OnHeyZapActivity != null) 
					{
						OnHeyZapActivity(InitHeyZap.AdsType.RewardedVideo,InitHeyZap.EventType.IncentievedFailed, adTag);
					}
			}
		};

        //Make Them default for the whole app
		HZIncentivizedAd.setDisplayListener (incentivizedListener);
        // Together with the call above, these replace the display listeners for the whole app, so
        // every ad event from any tag passes through the three listeners built here.
        HZInterstitialAd.setDisplayListener(interstitialListener);
        HZVideoAd.setDisplayListener(videoListener);
	}

	
	void Start () 
	{
		
	}
	
	/// <summary>
	/// With PreloadFetch true it only fetches and returns without touching RequestBanner, so the ad
	/// is not shown when it arrives.
	/// </summary>
	public static void AdRequest(AdsType adType,string TrackingReference, bool PreloadFetch = false)
	{
		if (PreloadFetch)
		{
            Debug.Log("******************************************* Doing a PreFetch:" + adType + " request ...");
			switch(adType)
			{
				case AdsType.Interstitial:
					HZInterstitialAd.fetch(TrackingReference);
					break;
				case AdsType.Video:
					HZVideoAd.fetch(TrackingReference);
					break;
				case AdsType.RewardedVideo:
					HZIncentivizedAd.fetch(TrackingReference);
					break;
			}
			return;
		}

        Debug.Log("Doing a:" + adType + " request ...");
        // Set before checking the cache, so a later "available" callback shows the ad if nothing
        // is cached now.
        RequestBanner = true;
		switch (adType) 
		{
			case AdsType.Interstitial:
				if (HZInterstitialAd.isAvailable(TrackingReference))
				{
					// A cached ad is shown right away and the flag cleared, so the refill fetch
					// below never triggers a second show.
					RequestBanner = false;
					HZInterstitialAd.show(TrackingReference);
				}
				HZInterstitialAd.fetch(TrackingReference);
				break;
			case AdsType.Video:
				if (HZVideoAd.isAvailable(TrackingReference))
				{
					RequestBanner = false;
					HZVideoAd.show(TrackingReference);
				}
				HZVideoAd.fetch(TrackingReference);
				break;
			case AdsType.RewardedVideo:
				if (HZIncentivizedAd.isAvailable(TrackingReference))
				{
					RequestBanner = false;
					HZIncentivizedAd.show(TrackingReference);
				}
				HZIncentivizedAd.fetch(TrackingReference);
				break;
		}
		
    }  

}
