/*
 * Activates or deactivates every object in the lights array at once.
 */
using UnityEngine;

public class LightsManager : MonoBehaviour {

	public GameObject[] lights;

	public void SwitchOnLights () {
		setLights(true);
	}

	public void SwitchOffLights () {
		setLights(false);
	}

	private void setLights (bool on) {
		foreach (GameObject light in lights) {
			light.SetActive(on);
		}
	}
}
