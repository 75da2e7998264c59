using UnityEngine;

public class ToggleObjectTrigger : MonoBehaviour {

	/// <summary>
	/// The renderer is visible only while something is inside this trigger.
	/// </summary>
	void Awake ()
	{
		renderer.enabled = false;
	}

	void OnTriggerEnter() 
	{
		renderer.enabled = true;
	}

	void OnTriggerExit() 
	{
		renderer.enabled = false;
	}
}
