using UnityEngine;

/// <summary>
/// The restart button of the race: asks GameController for a restart.
/// </summary>
public class ResetManager : MonoBehaviour {

	public bool resetStatus;

	void OnClick () {
		resetStatus = true;
	}
}
