/*
 * Runs the post-race stats screen. Start reads the active track, the practice flag, the extras
 * counters and the last results from the GameDataManager object, increments a stored play counter,
 * hides the stat labels and starts showStats. showStats reveals labels in one-second steps while
 * building this race's score from time, distance, damage, laps and perfect laps, then applies a
 * per-track multiplier. The score and a coin reward go into PlayerData, and the shared
 * CodeDataResults labels are refreshed. Its getInterval then decides whether a new badge was
 * reached compared with CurrentLevelBeforeSumStats. The restart and car-select buttons appear
 * three seconds after scoring ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CodeStatsScene : MonoBehaviour {
	public GameObject CollisionsLbl;
	public GameObject CollisionsVar;
	public GameObject PlayTimeLbl;
	public GameObject PlayTimeVar;
	public GameObject DistanceLbl;
	public GameObject DistanceVar;
	public GameObject LapsLbl;
	public GameObject LapsVar;
	public GameObject LessSeconds;
	public GameObject MoreSeconds;
	public GameObject Repair;
	public GameObject TotalScoreLbl;
	public GameObject TotalScoreVar;
	public GameObject TopSpeedVar;
	public GameObject TopSpeedLbl;
	public GameObject PerfectLapsVar;
	public GameObject PerfectLapsLbl;
	public GameObject PlayerNameVar;
	public GameObject MoreSecondsMultiplierLbl;
	public GameObject LessSecondsMultiplierLbl;
	public GameObject RepairMultiplierLbl;
	public GameObject AchievementsBadge;
	public GameObject TickerText;
	public GameObject RestartButton;
	public GameObject SelectCar;
	public GameObject Achievements;
	public GameObject LeaderBoard;

	private bool cancellable = false;

	int lessSecondsCounter = 0;
	int moreSecondsCounter = 0;
	int repairCounter = 0;
	int topSpeedValue = 0;
	int totalScore = 0;
	List<LastResults> dataResults;
	int totalDamage = 0;

	private int trackId;


	int timePlayed;
	private string rateRequest;
	public string urlRate;
	private string suggestionMessage;
	private string rateGameCounter;
	private int rateGameCounterInteger;
	private int track2Purchased;
	private int track3Purchased;
	private string practiseMode;
	
	public CodeDataResults codeDataResults;
	
	void Awake () {
		// AudioListener.volume is global, and 1 is full volume, so this scene's sounds play
		// whatever value was set earlier.
		AudioListener.volume = 1;
	}

	private static Action<bool> agb;

	// Use this for initialization
	void Start () {
		
		Debug.Log("Comenzando");
		
		// Time.timeScale is also global. The WaitForSeconds delays in showStats use scaled time
		// and would never finish at a scale of 0.
		Time.timeScale = 1;

		//Datos de tracks
		string trackName = GameObject.Find("/GameDataManager").GetComponent<QueryTracks>().getActiveTrack();
		practiseMode = GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("practiseMode"); 

		Debug.Log("******************** TRACK NAME : " + trackName + " ***********************");
		
		// The number from e.g. "track3" selects both the score multiplier and the badge
		// thresholds.
		trackId = int.Parse(trackName.Replace("track", string.Empty));

		//Google PLUS Autentication
		UnityEngine.Social.localUser.Authenticate((bool success) => {
			if (success) {
				Debug.Log("Authentication successful");
				string userInfo = "Username: " + UnityEngine.Social.localUser.userName +
					"\nUser ID: " + UnityEngine.Social.localUser.id +
						"\nIsUnderage: " + UnityEngine.Social.localUser.underage;
				Debug.Log(userInfo);
			} else {
				Debug.Log("Authentication failed");
			}
		});
	
		this.Achievements.SetActive(false);
		this.LeaderBoard.SetActive(false);
		
		PlayerNameVar.gameObject.GetComponent<BoxCollider>().enabled = true;

		//Iniciar todos los labels invisibles
		hideStatsLabels();

		lessSecondsCounter = int.Parse(GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("extraLessSeconds"));
		Debug.Log("Comenzando 1");
		
		moreSecondsCounter = int.Parse(GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("extraMoreSeconds"));
		Debug.Log("Comenzando 2");

		repairCounter = int.Parse(GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("extraRepair"));
		Debug.Log("Comenzando 3");

		Debug.Log("Comenzando 4");

		dataResults = GameObject.Find("/GameDataManager").GetComponent<QueryResults>().getResults();
		Debug.Log("Comenzando 5");

		rateRequest = GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("rateAlreadyRequested");
		Debug.Log("Comenzando 6");

		this.rateGameCounter = GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("rateGameCounter");
		// An empty stored value counts as zero, so int.Parse does not throw when no counter exists
		// yet.
		if(this.rateGameCounter == string.Empty) {
			this.rateGameCounter = "0";
		}
		
		this.rateGameCounterInteger = int.Parse(this.rateGameCounter);
		
		// The counter grows by one on each visit to this scene and is written back straight away.
		this.rateGameCounterInteger++;
		GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().updateConfigValue("rateGameCounter", this.rateGameCounterInteger.ToString());

		this.TotalScoreVar.GetComponent<UILabel>().text = "0";

		Debug.Log("Llamar a mostrar stats");
		
		//Show Stats Coroutine
		StartCoroutine(showStats());
	}

	IEnumerator showStats() {		
		Debug.Log("Entro a mostrar Stats");
		
		yield return new WaitForSeconds(0.25f);

		PlayTimeLbl.SetActive(true);
		PlayTimeVar.SetActive(true);
		TotalScoreLbl.SetActive(true);
		TotalScoreVar.SetActive(true);
		audio.Play();
		
		yield return new WaitForSeconds(1);
		
		//Calcular el score total
		//Primero por tiempo

		if(dataResults[0].time_played.IndexOf(".") > 0) {
			timePlayed = int.Parse(dataResults[0].time_played.Substring(0, dataResults[0].time_played.IndexOf(".")));
		}
		else {
			timePlayed = int.Parse(dataResults[0].time_played);
		}
		

		
		// Example: 95 seconds gives 95,000 points before the other terms are added.
		totalScore = timePlayed * 1000;
		Debug.Log("************** TOTAL SCORE: " + totalScore + " *********************");
		Debug.Log("*************** TIME PLAYED: " + dataResults[0].time_played + " *********************");
		TotalScoreVar.GetComponent<UILabel>().text = totalScore.ToString();

		//YIELD 1
		yield return new WaitForSeconds(1);

		//La distancia recorrida
		DistanceLbl.SetActive(true);
		DistanceVar.SetActive(true);
		// Distance is rounded to a whole number and is worth 10 points per unit, e.g. 1234.6
		// rounds to 1235 and adds 12,350.
		totalScore = totalScore + (Mathf.RoundToInt(dataResults[0].distance) * 10);
		TotalScoreVar.GetComponent<UILabel>().text = totalScore.ToString();


		audio.Play();


		//El daño recibido
		
		totalDamage = Mathf.RoundToInt(dataResults[0].collisions);
		// The clamp to 0–100 keeps the value a percentage, so this term adds at most 5,000 points.
		if(totalDamage < 0) totalDamage = 0;
		if(totalDamage > 100) totalDamage = 100;

		CollisionsVar.GetComponent<UILabel>().text =  totalDamage.ToString() + " %";
		CollisionsLbl.SetActive(true);
		CollisionsVar.SetActive(true);

		
		//YIELD 2
		yield return new WaitForSeconds(1);

		// Each damage percent adds 50 points, e.g. 40 % adds 2,000.
		totalScore = totalScore + (totalDamage * 50);
		TotalScoreVar.GetComponent<UILabel>().text = totalScore.ToString();

		audio.Play();



		//Laps Recorridas
		LapsLbl.SetActive(true);
		LapsVar.SetActive(true);

		// Each lap after the first adds 100, while zero laps subtracts 100. The running total is
		// then floored at 0.
		totalScore = totalScore + ((dataResults[0].laps - 1) * 100);
		
		if(totalScore < 0) {
			totalScore = 0;
		}

		TotalScoreVar.GetComponent<UILabel>().text = totalScore.ToString();
		
		//YIELD 3
		yield return new WaitForSeconds(1);

		audio.Play();

		// The perfect-lap count is read from the label's displayed text and worth 25,000 each, so
		// that text must parse as an integer.
		totalScore = totalScore + (int.Parse(PerfectLapsVar.GetComponent<UILabel>().text) * 25000);
        TotalScoreVar.GetComponent<UILabel>().text = totalScore.ToString();

		//Multiplicador multiTrack
		// Multipliers 1.0, 1.2, 1.4 and 1.8 for tracks 1 to 4; for example 50000 on track 3
		// becomes 70000.
		switch(trackId) {
		case 1:	
			totalScore = Mathf.RoundToInt(totalScore * 1.0f);	
			break;
		case 2:
			totalScore = Mathf.RoundToInt(totalScore * 1.2f);	
			break;
		case 3:
			totalScore = Mathf.RoundToInt(totalScore * 1.4f);	
			break;
		case 4:
			totalScore = Mathf.RoundToInt(totalScore * 1.8f);	
			break;
		}

		//Moneda del Gotcha
		int coinsReward = totalScore / 1000;
		
		// PlayerData keeps running totals across races, so the total label below shows the
		// accumulated points, not this race's score.
		PlayerData.Instance.points += totalScore;
		
		PlayerData.Instance.coins += coinsReward;

		this.codeDataResults.TotalCoinsScore.text = string.Format("{0:n0}",  PlayerData.Instance.coins);
		
		this.TotalScoreVar.GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.Instance.points);

		this.TopSpeedVar.GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.Instance.points.ToString());

		//Update score total
		this.codeDataResults.TotalPointsScore.text = string.Format("{0:n0}", PlayerData.Instance.points);

		// The badge after this race, from the accumulated total with the track's offset, is
		// compared to the badge index stored in Start.
		int CurrentIntervalGame = codeDataResults.getInterval(PlayerData.Instance.points, trackId) + ((trackId - 1) * 3);
		Debug.Log("CurrentIntervalGame:" + CurrentIntervalGame);
		Debug.Log("LevelBeforeSumStats:" + CodeDataResults.CurrentLevelBeforeSumStats);


		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Stats Level", "Points Achieved", string.Format("{0:n0}", totalScore));
		

		// A higher index means the accumulated points crossed a threshold during this race. The
		// player then gets 5 extra coins and a dialog whose button requests a rewarded video;
		// otherwise an interstitial is requested.
		if(CurrentIntervalGame > CodeDataResults.CurrentLevelBeforeSumStats ) {
			PlayerData.Instance.coins += 5;
			
			this.codeDataResults.TotalCoinsScore.text = string.Format("{0:n0}", PlayerData.Instance.coins);

			NativeDialogs.Instance.ShowMessageBox("Congratulations! New badge achieved!!", "A new badge has been achieved. Your player rises one level.",  new string[] { "OK" }, cancellable, (string button) => {
				
				InitHeyZap.AdRequest(InitHeyZap.AdsType.RewardedVideo, "FD_INTERSTITIAL_REWARDEDVIDEO", false);
				
				Debug.Log("Show Video");
			});
		}
		else {
			InitHeyZap.AdRequest(InitHeyZap.AdsType.Interstitial, "FD_INTERSTITIAL_GAME", false);
		}
		//Levels only with Tickets, we update the code Data Results
		this.codeDataResults.SetPlayerStatus(PlayerData.Instance.points, this.trackId);

		SuggestPurchases();
		
		// The buttons are started only after every score step above has finished.
		StartCoroutine(EnableButtons());
	}

	private IEnumerator EnableButtons() {
		yield return new WaitForSeconds(3);
		this.RestartButton.SetActive(true);
		this.SelectCar.SetActive(true);
		


	}
	
	/// <summary>
	/// Stores "1" and opens urlRate when the player answers Yes, otherwise stores "2", under
	/// rateAlreadyRequested.
	/// </summary>
	private void rateApp() {
		NativeDialogs.Instance.ShowMessageBox("Rate our Game!", "Do you like our game? Please support us with 5 star rating.", new string[] { "Yes", "No, thanks" }, cancellable, (string button) => {
			if(button == "Yes") {
				GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().updateConfigValue("rateAlreadyRequested", "1");
				Application.OpenURL(urlRate);
			}
			else {
				GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().updateConfigValue("rateAlreadyRequested", "2");
			}
		});
	}
	
	private void SuggestPurchases() {
	}
	
	/// <summary>
	/// Of these objects, showStats turns back on only play time, total score, distance, collisions
	/// and laps.
	/// </summary>
	public void hideStatsLabels() {
		Debug.Log("Ocultar etiquetas");
		
		//Hide Labels Stats
		CollisionsLbl.SetActive(false);
		CollisionsVar.SetActive(false);
		PlayTimeLbl.SetActive(false);
		PlayTimeVar.SetActive(false);
		DistanceLbl.SetActive(false);
		DistanceVar.SetActive(false);
		LapsLbl.SetActive(false);
		LapsVar.SetActive(false);
		LessSeconds.SetActive(false);
		MoreSeconds.SetActive(false);
		Repair.SetActive(false);
		TotalScoreLbl.SetActive(false);
		TotalScoreVar.SetActive(false);
		TopSpeedVar.SetActive(false);
		TopSpeedLbl.SetActive(false);
		PerfectLapsVar.SetActive(false);
		PerfectLapsLbl.SetActive(false);
		LessSecondsMultiplierLbl.SetActive(false);
		MoreSecondsMultiplierLbl.SetActive(false);
		RepairMultiplierLbl.SetActive(false);

	}
}
