using UnityEngine;

/// <summary>
/// The track's weather effects; a race restart puts them back as the level starts.
/// </summary>
public class WeatherController : MonoBehaviour {

	public GameObject[] effects;

	private static WeatherController _instance;
	public static WeatherController Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}

	public void ResetWeather () {
		foreach (GameObject effect in effects) {
			effect.SetActive(false);
		}
	}
}
