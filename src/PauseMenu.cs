using UnityEngine;

public class PauseMenu : MonoBehaviour {

	public bool pauseEnabled;
}
