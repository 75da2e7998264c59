using UnityEngine;

/// <summary>
/// A checkpoint of the track. The player passes them in order; crossing CheckPoint1 after all the
/// others counts a lap, and the lap after the last ends a Race mission. Each passed checkpoint is
/// where a flipped car is put back.
/// </summary>
public class checkpoint : MonoBehaviour {

	public delegate void FinishLineCrossed();
	public static event FinishLineCrossed OnFinishLineCrossed;

	public int lapNumberGUI = 1;

	void OnEnable () {
		GameController.OnCarPlayerCreated += HandleOnCarPlayerCreated;
	}

	void OnDisable () {
		GameController.OnCarPlayerCreated -= HandleOnCarPlayerCreated;
	}

	void HandleOnCarPlayerCreated () {
		lapNumberGUI = 1;
	}

	void OnTriggerEnter (Collider other) {
		CarCheckpoint car = other.GetComponent<CarCheckpoint>();
		if (car == null || !other.CompareTag("Player")) {
			return;
		}
		int idx = System.Array.IndexOf(car.checkPointArray, transform);
		for (int i = 1; i < idx; i++) {
			if (!car.CheckPointsPassed[i]) {
				return;
			}
		}
		if (idx > 0) {
			car.CheckPointsPassed[idx] = true;
			CarAdditionalController.latestPositionRestart = transform;
			return;
		}
		if (idx < 0 || car.CheckPointsPassed.Length < 2 || !car.CheckPointsPassed[car.CheckPointsPassed.Length - 1]) {
			return;
		}
		for (int i = 0; i < car.CheckPointsPassed.Length; i++) {
			car.CheckPointsPassed[i] = false;
		}
		CarAdditionalController.latestPositionRestart = transform;
		GameController game = GameController.Instance;
		lapNumberGUI++;
		Debug.Log("Lap " + lapNumberGUI);
		if (OnFinishLineCrossed != null) {
			OnFinishLineCrossed();
		}
		if (lapNumberGUI > game.MAX_LAPS && game.RaceMission == Mission.Type.Race) {
			StartCoroutine(game.CountDownTimer.EndRace());
			return;
		}
		game.lapsLbl.text = lapNumberGUI + " / " + game.MAX_LAPS;
	}
}
