/*
 * Handles two buttons. One asks UnlockCarController to offer the unlock-all purchase. The other
 * opens rating through UniRate, hides itself, and two seconds later adds 2,000,000 to the stored
 * total score.
 */
using UnityEngine;
using System.Collections;

public class UnlockEverythingManager : MonoBehaviour {
	
	public GameObject BotonUnlockCarManager;
	public UILabel scoring;
	public GameObject RateButton;

	public void onClick()
	{
		// The flag must be set before onClick, which shows the offer dialog only when no purchase
		// is active.
		BotonUnlockCarManager.GetComponent<UnlockCarController>().askForUnlockEverything = true;
		BotonUnlockCarManager.GetComponent<UnlockCarController>().onClick();
	}

	public void rateClick()
	{
		UniRate.Instance.RateIfNetworkAvailable ();
		PlayerPrefs.SetInt("ALREADY_RATED",1);
		RateButton.SetActive (false);
		StartCoroutine(increaseScore());
	}

	IEnumerator increaseScore()
	{
		yield return new WaitForSeconds(2);
		int totalScore = 2000000;
		PlayerPrefs.SetInt("TOTAL_POINTS_GAME",PlayerPrefs.GetInt("TOTAL_POINTS_GAME")+totalScore);
		scoring.text = string.Format("{0:n0}",PlayerPrefs.GetInt("TOTAL_POINTS_GAME"));
		RateButton.SetActive (false);
	}
}
