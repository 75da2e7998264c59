using UnityEngine;

/// <summary>
/// The player's progress. Points live in PlayerPrefs "TOTAL_POINTS_GAME" (where the rate reward adds
/// them), coins in "TOTAL_COINS_GAME", the practise mode in the config's "practiseMode" and the
/// chosen track in "SelectedTrack", so each value has one place.
/// </summary>
public class PlayerData {

	private static PlayerData _instance;

	public static PlayerData Instance {
		get {
			if (_instance == null) {
				_instance = new PlayerData();
			}
			return _instance;
		}
	}

	public int points {
		get { return PlayerPrefs.GetInt("TOTAL_POINTS_GAME"); }
		set { PlayerPrefs.SetInt("TOTAL_POINTS_GAME", value); }
	}

	public int coins {
		get { return PlayerPrefs.GetInt("TOTAL_COINS_GAME"); }
		set { PlayerPrefs.SetInt("TOTAL_COINS_GAME", value); }
	}

	public bool practiceMode {
		get { return DataManagerController.Instance.queryConfig.getConfigValue("practiseMode") == "1"; }
	}

	public int missionSelected {
		get { return PlayerPrefs.GetInt("SelectedMission", 1); }
	}

	public int circuitSelected {
		get { return PlayerPrefs.GetInt("SelectedTrack", 1); }
	}
}
