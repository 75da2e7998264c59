/*
 * Keeps the "muteSoundFX" config value, CarSceneController's sound state and a button texture in
 * step. Start copies the stored value into CarSceneController.Instance, applies it and then picks
 * the texture. OnClickSound flips the value, saves it, and repeats the same two steps.
 */
using UnityEngine;

public class ToggleSoundGUI : MonoBehaviour 
{
	public string currentSoundStatusStored;
	public Texture[] soundOnOff;
	public GameObject toggleSoundButtonGUI;
	private static bool muted =false;


	// Use this for initialization
	void Start () 
	{
		// The click handler and texture read CarSceneController.Instance.currentSoundStatusStored.
		CarSceneController.Instance.currentSoundStatusStored=getAudioSoundStatus();
		CarSceneController.Instance.setMuteSound();
		setTextureImageOnGUIButton();
	}

	public void OnClickSound()
	{
		// Only "0" switches to "1"; any other value, including an empty one, switches back to "0".
		if (CarSceneController.Instance.currentSoundStatusStored=="0")
		{
			DataManagerController.Instance.queryConfig.updateConfigValue("muteSoundFX","1");
			CarSceneController.Instance.currentSoundStatusStored="1";
			Debug.Log("Desactivando Sonido");

		}
		else
		{
			DataManagerController.Instance.queryConfig.updateConfigValue("muteSoundFX","0");
			CarSceneController.Instance.currentSoundStatusStored="0";
			Debug.Log("Reactivando Sonido");	
		}
		CarSceneController.Instance.setMuteSound();
		setTextureImageOnGUIButton();
	}

	private string getAudioSoundStatus()
	{
		return DataManagerController.Instance.queryConfig.getConfigValue("muteSoundFX");
	}

	private void setTextureImageOnGUIButton()
	{
		// "1" shows soundOnOff[1] and anything else shows soundOnOff[0], so the array needs at
		// least two textures.
		if (CarSceneController.Instance.currentSoundStatusStored=="1")
			toggleSoundButtonGUI.GetComponent<UITexture>().mainTexture=soundOnOff[1];
		else
			toggleSoundButtonGUI.GetComponent<UITexture>().mainTexture=soundOnOff[0];	
	}	
}
