/*
 * Lets the Player collect a pickup once. On a trigger entry while RepairObject is still rendered,
 * it hides both renderers, sets GameController.Instance.objectCaptured to 3, counts the item and
 * raises a static event. The hidden renderer makes later entries fail the check.
 */
using UnityEngine;

public class TriggerRepairObject : MonoBehaviour
{
	private bool catchObject = false;
	public GameObject RepairObject;
	public int itemsCounter=0;
	private bool coroutineRunning=false;
	private AudioSource audioSourceObject;

	public static event RepairObjectCaptured OnRepairObjectCaptured;
	public delegate void RepairObjectCaptured();

	void OnTriggerEnter(Collider other)
		
	{
		
		if (RepairObject.renderer.enabled==true && other.CompareTag("Player"))
		{
			catchObject = true;
			transform.renderer.enabled = false;
			showInfoRepair();

			// The event is null when nothing has subscribed; because it is static, handlers cannot
			// tell which pickup fired it.
			if (OnRepairObjectCaptured != null)
			{
				OnRepairObjectCaptured();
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

	void showInfoRepair()
	{
		GameController.Instance.objectCaptured=3;
		itemsCounter=itemsCounter+1;
		catchObject=false;
		RepairObject.renderer.enabled=false;
	}
}
