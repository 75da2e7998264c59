/*
 * Shows its renderer while at least one collider is inside its trigger, hiding it otherwise.
 */
using UnityEngine;

public class ToggleObjectTrigger : MonoBehaviour {

	int inside;

	void Awake ()
	{
		renderer.enabled = false;
	}

	void OnTriggerEnter() 
	{
		inside++;
		renderer.enabled = true;
	}

	void OnTriggerExit() 
	{
		inside--;
		renderer.enabled = inside > 0;
	}
}
