/*
 * Lets the Player collect a pickup once. On a trigger entry while MoreSecondsObject is still
 * rendered, it hides both renderers, sets GameController.Instance.objectCaptured to 1, counts the
 * item and raises a static event. The hidden renderer makes later entries fail the check.
 */
using UnityEngine;

public class TriggerMoreSecondosObject : MonoBehaviour
{
	private bool catchObject = false;
	public GameObject MoreSecondsObject;
	public int itemsCounter=0;
	private bool coroutineRunning=false;
	private AudioSource audioSourceObject;

	public static event MoreSecondsCaptured OnMoreSecondsCaptured;
	public delegate void MoreSecondsCaptured();
	
	void OnTriggerEnter(Collider other)
		
	{
		Debug.Log("Objeto Colision: "+other.tag) ;
		if (MoreSecondsObject.renderer.enabled==true && other.CompareTag("Player"))
		{
			catchObject = true;
			transform.renderer.enabled = false;
			showInfoMoreSeconds();

			// The event is null when nothing has subscribed; because it is static, handlers cannot
			// tell which pickup fired it.
			if (OnMoreSecondsCaptured != null)
			{
				OnMoreSecondsCaptured();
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

	void showInfoMoreSeconds()
	{
		GameController.Instance.objectCaptured=1;
		itemsCounter=itemsCounter+1;
		catchObject=false;
		MoreSecondsObject.renderer.enabled=false;
	}
}
