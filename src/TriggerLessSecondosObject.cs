/*
 * Lets the Player collect a pickup once. On a trigger entry while LessSecondsObject is still
 * rendered, it hides both renderers, sets GameController.Instance.objectCaptured to 2 and raises a
 * static event. The hidden renderer makes later entries fail the check.
 */
using UnityEngine;

public class TriggerLessSecondosObject : MonoBehaviour
{
	private bool catchObject = false;
	public GameObject LessSecondsObject;
	public int itemsCounter=0;
	private bool coroutineRunning=false;

	public static event LessSecondsCaptured OnLessSecondsCaptured;
	public delegate void LessSecondsCaptured();
	
	void OnTriggerEnter(Collider other)
		
	{
		Debug.Log("Objeto Colision: "+other.tag) ;
		if (LessSecondsObject.renderer.enabled==true && other.CompareTag("Player"))
		{
			catchObject = true;
			transform.renderer.enabled = false;
			ShowInfoLessSeconds();

			// The event is null when nothing has subscribed; because it is static, handlers cannot
			// tell which pickup fired it.
			if (OnLessSecondsCaptured != null)
			{
				OnLessSecondsCaptured();
			}
		}
	}

	void OnTriggerExit(Collider other)
		
	{
		if (other.CompareTag("Player"))
		{
			catchObject = false;
		}
	}

	void ShowInfoLessSeconds()
	{
		GameController.Instance.objectCaptured=2;
		catchObject=false;
		LessSecondsObject.renderer.enabled=false;

	}
}
