using UnityEngine;

/// <summary>
/// The player car's checkpoints and which of them it passed on this lap. firstTimeStart holds until
/// the race starts.
/// </summary>
public class CarCheckpoint : MonoBehaviour {

	public static bool firstTimeStart = true;

	public Transform[] checkPointArray;
	public bool[] CheckPointsPassed;

	void OnEnable () {
		firstTimeStart = true;
		GameController.OnStartRace += HandleOnStartRace;
	}

	void OnDisable () {
		GameController.OnStartRace -= HandleOnStartRace;
	}

	void Start () {
		CarAdditionalController.latestPositionRestart = checkPointArray[0];
	}

	void HandleOnStartRace () {
		firstTimeStart = false;
	}
}
