/*
 * When ViewerTrack accepts this button's tagID, moves the selection mask onto this button and
 * stores the ID in PlayerPrefs and in a static field shared by every instance.
 */
using UnityEngine;

public class TrackSelection : MonoBehaviour 
{
	public int tagID;
	public GameObject SelectedMask;
	[HideInInspector]
	public static int SelectedControlMode;
	public ViewerTrack TrackController;

	public void OnClickMode()
	{
		if(TrackController.SetTrackInfo(tagID))
		{
			doSelect();
		}
		else
		{
			Debug.Log("No se puede desbloquear");
		}
	}

	private void doSelect()
	{
		SelectedMask.transform.position = transform.position;
		SelectedControlMode = tagID;
		PlayerPrefs.SetInt("SelectedTrack", tagID);
	}
}
