using UnityEngine;

/// <summary>
/// The exit popup of the car selection: shown on Escape.
/// </summary>
public class ExitPopup : MonoBehaviour {

	public GameObject popup;

	public bool isPopupEnabled () {
		return popup.activeSelf;
	}

	public void showPopup () {
		popup.SetActive(true);
		Debug.Log("Exit popup shown");
	}
}
