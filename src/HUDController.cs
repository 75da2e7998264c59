/*
 * Keeps the last awakened instance as a static. Each show call turns the given HUD object on, logs
 * its name and turns it off again after showSeconds of game time, using a coroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a pickup's effect on the HUD for a moment.
/// </summary>
public class HUDController : MonoBehaviour {

	public GameObject plus5Seconds;
	public GameObject minus3Seconds;
	public GameObject nitro;
	public float showSeconds = 1.5f;

	private static HUDController _instance;
	public static HUDController Instance { get { return _instance; } }

	void Awake () {
		_instance = this;
	}

	public void showPlus5Seconds () {
		StartCoroutine(show(plus5Seconds));
	}

	public void showMinus3Seconds () {
		StartCoroutine(show(minus3Seconds));
	}

	public void showNitro () {
		StartCoroutine(show(nitro));
	}

	IEnumerator show (GameObject item) {
		item.SetActive(true);
		Debug.Log("HUD: " + item.name);
		yield return new WaitForSeconds(showSeconds);
		item.SetActive(false);
	}
}
