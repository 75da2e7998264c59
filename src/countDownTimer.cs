using UnityEngine;
using System.Collections;

/// <summary>
/// The race clock. It starts at "GO!", shows the time left, and in a Chrono mission ends the race
/// when the time runs out. It also measures the time played and the distance driven, which the
/// race end stores.
/// </summary>
public class countDownTimer : MonoBehaviour {

	public delegate void EndTimeGame();
	public static event EndTimeGame OnEndTimeGame;

	public static float endTime;

	public float raceSeconds = 90f;
	public string resultsScene = "GameResults";
	public UILabel timeLeftLabel;
	public GameObject MoreSecondsObject;
	public GameObject LessSecondsObject;
	public GameObject RepairObject;

	private bool running;
	private float startTime;
	private float distance;
	private Vector3 lastCarPosition;
	private bool carPlaced;

	void OnEnable () {
		GameController.OnStartRace += StartCountDownTimer;
	}

	void OnDisable () {
		GameController.OnStartRace -= StartCountDownTimer;
	}

	public void StartCountDownTimer () {
		endTime = Time.time + raceSeconds;
		startTime = Time.time;
		distance = 0f;
		// The car's position is taken in Update once the car is there: a restart calls this before
		// it makes the new car.
		carPlaced = false;
		MoreSecondsObject.renderer.enabled = true;
		LessSecondsObject.renderer.enabled = true;
		RepairObject.renderer.enabled = true;
		running = true;
	}

	void Update () {
		if (!running) {
			return;
		}
		GameObject car = GameController.Instance.CarPlayer;
		if (car != null) {
			Vector3 carPosition = car.transform.position;
			if (carPlaced) {
				distance += (carPosition - lastCarPosition).magnitude;
			}
			lastCarPosition = carPosition;
		}
		carPlaced = car != null;

		float timeLeft = Mathf.Max(0f, endTime - Time.time);
		timeLeftLabel.text = ((int)timeLeft / 60).ToString("00") + ":" + ((int)timeLeft % 60).ToString("00");

		if (timeLeft <= 0f && GameController.Instance.RaceMission == Mission.Type.Chrono) {
			if (OnEndTimeGame != null) {
				OnEndTimeGame();
			}
			StartCoroutine(EndRace());
		}
	}

	/// <summary>
	/// Stores the result (the damage shown, the final position, time, laps and distance) and loads
	/// the results scene.
	/// </summary>
	public IEnumerator EndRace () {
		if (!running) {
			yield break;
		}
		running = false;
		GameController.endGame = true;
		GameController game = GameController.Instance;
		CarAdditionalController car = game.CarPlayer.GetComponent<CarAdditionalController>();
		int laps = GameObject.Find("/Checkpoints/CheckPoint1").GetComponent<checkpoint>().lapNumberGUI;
		QueryConfig config = DataManagerController.Instance.queryConfig;
		config.updateConfigValue("lastCollisionsGame", game.damageVarLbl.text.Replace("%", string.Empty).Trim());
		config.updateConfigValue("rankingPosition", car.PositionTakeover.ToString());
		string timePlayed = (Time.time - startTime).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
		Debug.Log("Race ended: " + timePlayed + " s, lap " + laps + ", position " + car.PositionTakeover + ", " + Mathf.RoundToInt(distance) + " m");
		game.updateDBDataRace(GameController.trackId, timePlayed, 0, laps, car.PositionTakeover, car.currentWaypoint, distance);
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(resultsScene);
	}
}
