using UnityEngine;

/// <summary>
/// The race's pause button. GameController stops time while pauseEnabled; the click that clears the
/// pause starts it again.
/// </summary>
public class PauseMenu : MonoBehaviour {

	public bool pauseEnabled;

	void OnClick () {
		pauseEnabled = !pauseEnabled;
		if (!pauseEnabled) {
			Time.timeScale = 1f;
		}
	}
}
