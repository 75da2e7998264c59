/*
 * Fills the race results screen at scene start. It reads the active track, the player's stored
 * points and coins, and the last race results from components on the same object, then picks a cup
 * texture and a level from the score. The player's own time comes from the first result row, and
 * four rival rows get a random flag, a random name and a later time. getInterval and
 * SetPlayerStatus are public so the stats scene can recompute the cup after adding this race's
 * points. It compares the new cup against the static CurrentLevelBeforeSumStats that Start
 * records.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class CodeDataResults : MonoBehaviour {
	public List<LastResults> dataResults;
	public UILabel timeVar;
	public UILabel distanceVar;
	public UILabel collisionsVar;
	public UILabel lapsVar;
	public UILabel rankingVar;
	public UILabel circuitVar;
	public UILabel playerNameVar;
	public UILabel perfectLapsVar;
	private string trackName;
	private GameObject texturaFondo;
	public Texture[] texturasFondo;
	private int trackIDX;
	public string[] tracksNames = new string[] {"AMATEUR", "ADVANCED", "EXPERT", "PRO"};

	private string hoursString;
	private string minutesString;
	private string secondsString;
	private int timePlayed;

	//Stats levels achievements
	int[] UnlockTrackPoints = new int[] { 5000000, 10000000, 50000000 };
	/// <summary>
	/// Score thresholds per track. getInterval compares a score only against the first two values
	/// of the track's row.
	/// </summary>
	int[] CupsIntervalesTrack1 = new int[] { 1000000, 2500000, 5000000 };
	int[] CupsIntervalesTrack2 = new int[] { 6500000, 8500000, 10000000 };
	int[] CupsIntervalesTrack3 = new int[] { 12500000, 15000000, 18000000 };	

	//Labels Status Achievemets
	public UILabel TotalPointsScore;
	public UILabel TotalCoinsScore;
	public UILabel LevelGame;
	public UILabel LevelDriver;
	public UITexture CupChampionship;
	/// <summary>
	/// Indexed by interval plus (track - 1) * 3, so track 4 needs at least twelve textures.
	/// </summary>
	public Texture2D[] CupsChampionships;
	/// <summary>
	/// Static so CodeStatsScene can read the cup index shown before this race's points were added.
	/// </summary>
	public static int CurrentLevelBeforeSumStats;
	private int currentTotalScore;

	//Driver achievements
	private string[] DriverNames = new string[] {"Allen", "Samara", "Yen", "Chere", "Verline", "Emanuel", "Cyrus", "Kathi", "Mei", "Scotty", "Maye", "Latrice", "Kallie", "Ramon", "Jenine", "Vincent", 
		"Antionette", "Agnus", "Loan", "Apryl", "Alexandra", "Rolando", "Alvina", "Tom", "Sharolyn", "Akiko", "Leigh", "Wilburn", "Fausto", "Sharell", "Rosalee", "Fallon", "Leon", "Anderson",
		"Andy", "Jasmine", "Stephanie", "Tran", "Audrie", "Margarett", "Nita", "Yolonda", "Brynn", "Davis", "Ellan", "Sunshine", "Eliz", "Ling", "Ariel", "Dion"
	};
	/// <summary>
	/// Row 0 of these arrays is the player and Start fills rows 1 to 4, so each array needs at
	/// least five entries.
	/// </summary>
	public UILabel[] DriverLabels;
	public UI2DSprite[] DriverFlags;
	public UILabel[] TimeDrivers;

	
	void Start () {
		//Trabajando con el Track
		trackName = GetComponent<QueryTracks>().getActiveTrack();
		// Stripping the "track" prefix leaves the number, e.g. "track3" becomes "3". That number
		// indexes tracksNames after subtracting one.
		trackName = trackName.Replace("track", string.Empty);

		trackIDX = int.Parse(trackName);
		Debug.Log( "Active Track:[" + trackIDX + "]");

		trackName = this.tracksNames[trackIDX - 1];
		

		//Trabajando con los Flags

		Sprite[] TextureFlags= Resources.LoadAll<Sprite>("74310");
		print("Numero de Sprites:" + TextureFlags.Length);
		
		//Stats Code

		currentTotalScore = PlayerData.Instance.points;
		Debug.Log("*********** TOTAL SCORE: " + currentTotalScore);

		TotalCoinsScore.text = string.Format("{0:n0}", PlayerData.Instance.coins);

		Debug.Log("*********** TOTAL COINS: " + TotalCoinsScore.text);

		TotalPointsScore.text = string.Format("{0:n0}", currentTotalScore);
		// Example: 3,000,000 points on track 2 is below 6,500,000, so the interval is 0, the cup
		// index is 0 + 3 = 3, and the label shows Level 4.
		int intCurrentInterval = getInterval(currentTotalScore, trackIDX);
		int intNewCup = intCurrentInterval + ((trackIDX - 1) * 3);

		CupChampionship.mainTexture = CupsChampionships[intNewCup];
		CurrentLevelBeforeSumStats = intNewCup;

		LevelGame.text = "Level " + (intNewCup + 1);
		
		dataResults = GetComponent<QueryResults>().getResults();
		
		playerNameVar.text = GetComponent<QueryConfig>().getConfigValue("playerName");
		perfectLapsVar.text = GetComponent<QueryConfig>().getConfigValue("perfectLaps");

		//Trabajando con el primer tiempo
		int timePlayed = getTimePlayedInteger(dataResults[0].time_played);
		TimeDrivers[0].text = getTimePlayedString(timePlayed);

		//Trabajando con los otros tiempos de Driver
		for(int idx = 1; idx <= 4; idx++) {

			// The int overload of Random.Range excludes its upper bound, so every index is valid,
			// but names and flags can repeat across rows.
			DriverFlags[idx].sprite2D = TextureFlags[UnityEngine.Random.Range(0,TextureFlags.Length)];
			DriverLabels[idx].text = DriverNames[UnityEngine.Random.Range(0, DriverNames.Length)];

			// Each rival finishes 10 to 44 seconds after the row above, so the times stay in
			// ascending order.
			timePlayed += UnityEngine.Random.Range(10,45);
			TimeDrivers[idx].text = getTimePlayedString(timePlayed);
		}

		timeVar.text = TimeDrivers[0].text;

		distanceVar.text = dataResults[0].distance / 1000 + " km";
		// The lap count minus one is floored at zero, so a result of 0 laps shows 0 rather than
		// -1.
		int laps = dataResults[0].laps - 1; 
		if(laps < 0) laps = 0;

		lapsVar.text = laps.ToString();
		rankingVar.text = GetComponent<QueryConfig>().getConfigValue("rankingPosition");

		LevelDriver.text = trackName;
	}

	/// <summary>
	/// Recomputes the cup and the level from a new score without touching
	/// CurrentLevelBeforeSumStats.
	/// </summary>
	public void SetPlayerStatus(int currentScore, int trackIDX) {
		int intCurrentInterval = getInterval(currentScore, trackIDX);

		Debug.Log("CurrentLevelInterval-SetPlayerStatus:" + intCurrentInterval + " TrackID:" + trackIDX);
		int intNewCup = intCurrentInterval + ((trackIDX - 1) * 3);

		CupChampionship.mainTexture = CupsChampionships[intNewCup];
		LevelGame.text = "Level " + (intNewCup + 1);
	}

	/// <summary>
	/// Formats seconds as zero-padded HH:MM:SS. For example, 3725 gives 1 hour, 125 / 60 = 2
	/// minutes and 5 seconds, so "01:02:05".
	/// </summary>
	private string getTimePlayedString(int timePlayed) {
		int hours = timePlayed / 3600;
		if(hours < 10) {
			this.hoursString = "0" + hours.ToString();
		}
		else {
			this.hoursString = hours.ToString();
		}
		
		
		int minutes = timePlayed % 3600 / 60;
		if(minutes < 10) {
			this.minutesString = "0" + minutes.ToString();
		}
		else {
			this.minutesString = minutes.ToString();
		}
		
		int seconds = timePlayed % 3600 % 60;
		if(seconds < 10) {
			this.secondsString = "0" + seconds.ToString();
		}
		else {
			this.secondsString = seconds.ToString();
		}

		return(this.hoursString + ":" + this.minutesString + ":" + this.secondsString);
	}

	/// <summary>
	/// Parses the digits before the first dot. A dot at index 0 falls through to parsing the whole
	/// string.
	/// </summary>
	private int getTimePlayedInteger(string timePlayed) {
		int intMiliseconds = 0;
		
		if(timePlayed.IndexOf(".") > 0) {
			intMiliseconds = int.Parse(timePlayed.Substring(0, timePlayed.IndexOf(".")));
		}
		else {
			intMiliseconds = int.Parse(timePlayed);
		}

		return(intMiliseconds);
	}

	/// <summary>
	/// Returns 0 below the first threshold, 1 below the second and 2 otherwise, and 0 for negative
	/// scores. On track 1, 2,000,000 gives 1. Track ids without a table keep the zero-filled array,
	/// so any non-negative score returns 2.
	/// </summary>
	public int getInterval(int currentScore, int trackID) {
		
		Debug.Log("Score-getInterval: " + currentScore);

		int[] currentIntervales = new int[3];

		switch(trackID) {
		case 1:	
			currentIntervales = CupsIntervalesTrack1;
			break;
		case 2:	
			currentIntervales = CupsIntervalesTrack2;
			break;
		case 3:	
			currentIntervales = CupsIntervalesTrack3;
			break;
		}
		
		// {1000000, 2500000, 5000000}
		// {6500000, 8500000, 10000000}
		// {12500000, 15000000, 18000000}
		if(currentScore >= 0 && currentScore	 < currentIntervales[0]) {
			return 0;
		}
		else if(currentScore >= currentIntervales[0] && currentScore < currentIntervales[1]) {
			return 1;
		}
		else if(currentScore >= currentIntervales[1]) {
			return 2;
		}
		return 0;
	}	
}
