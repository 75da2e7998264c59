using UnityEngine;

/// <summary>
/// The mission popup shown before a race; its start button starts the race.
/// </summary>
public class MissionInfoPopupController : MonoBehaviour {

	public delegate void StartRaceClicked();
	public static event StartRaceClicked OnStartRaceClicked;

	public GameObject popup;

	private static MissionInfoPopupController _instance;
	public static MissionInfoPopupController Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}

	public void show () {
		popup.SetActive(true);
		Debug.Log("Mission popup shown");
	}

	public void OnClickStart () {
		popup.SetActive(false);
		if (OnStartRaceClicked != null) {
			OnStartRaceClicked();
		}
	}
}
