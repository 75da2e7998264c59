/*
 * Bridges UI buttons to the static InitHeyZap ad helper. While enabled it listens to its activity
 * event; at Start it prefetches an interstitial and a video without showing them. Its public
 * methods request ads, which show at once if cached or as soon as a fetch completes.
 */
using UnityEngine;

public class ClickObject : MonoBehaviour {
	void OnEnable() {
		InitHeyZap.OnHeyZapActivity += OnReceiveHeyZapNotification; //listen to those activity of HeyZap	
	}

	void OnDisable() {
		InitHeyZap.OnHeyZapActivity -= OnReceiveHeyZapNotification; //stop listening	
	}

	void Start() {
		//Start with an Interstitial and Video Prefetch
		InitHeyZap.AdRequest(InitHeyZap.AdsType.Interstitial,"Interstitial-Arranque-Juego", true);
		InitHeyZap.AdRequest(InitHeyZap.AdsType.Video,"Video-No-Incentivo-Publicitario-Fin-Fase-I", true);
	}
	public void RequestInterstitialAd() {
		InitHeyZap.AdRequest(InitHeyZap.AdsType.Interstitial,"Interstitial-Arranque-Juego");
	}
	
	public void RequestIncentivedVideoAd() {
		InitHeyZap.AdRequest(InitHeyZap.AdsType.RewardedVideo, "Video-Continuar-Partida-Juego");
	}
	
	public void RequestVideoAd() {
		InitHeyZap.AdRequest(InitHeyZap.AdsType.Video, "Video-No-Incentivo-Publicitario-Fin-Fase-I");
	}

	public void MediationTest() {
		HeyzapAds.showMediationTestSuite();
	}

	private void OnReceiveHeyZapNotification(InitHeyZap.AdsType adType, InitHeyZap.EventType eventType, string adTag) {
		// Each check needs exactly the tag string that was passed to AdRequest; any other tag
		// never matches.
		if (adType == InitHeyZap.AdsType.RewardedVideo && eventType == InitHeyZap.EventType.IncentievedSuccess && adTag == "Video-Continuar-Partida-Juego") {
		}
		if (adType == InitHeyZap.AdsType.Interstitial && eventType == InitHeyZap.EventType.Show   && adTag == "Interstitial-Arranque-Juego") {
		}
		if (adType == InitHeyZap.AdsType.Video && eventType == InitHeyZap.EventType.Show && adTag == "Video-No-Incentivo-Publicitario-Fin-Fase-I") {
		}
	}
}
