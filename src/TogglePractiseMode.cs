/*
 * Mirrors the "practiseMode" config value in a UI toggle: Start loads it into the toggle, and
 * Toggle writes the toggle's current state back as "1" or "0".
 */
using UnityEngine;

public class TogglePractiseMode : MonoBehaviour 
{
	public UIToggle togglePractise;


	private string CurrentResolution;

	public int qualityLevel;
	private float listenerVolume;
	private bool started=true;

	// Use this for initialization
	void Start () 
	{
		string value = GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().getConfigValue("practiseMode");
		Debug.Log("Valor de practiseMode : ["+value+"]");
		// An empty value counts as off, so any text other than "" or "0" turns the toggle on.
		if(value==string.Empty || value=="0")
			togglePractise.value=false;
		else
			togglePractise.value=true;
		started =false;
	}


	public void Toggle () 
	{

		// started stays true until Start ends, so a Toggle call before then only clears the flag
		// and writes nothing.
		if (!started)
		{
				bool toggleOrNo=UIToggle.current.value;
				if(toggleOrNo)
				{
					GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().updateConfigValue("practiseMode","1");
					Debug.Log("************************* ACTIVANDO PRACTISE MODE ************************");
				}	
				else
				{
					GameObject.Find("/GameDataManager").GetComponent<QueryConfig>().updateConfigValue("practiseMode","0");
					Debug.Log("************************* DESACTIVANDO PRACTISE MODE ************************");
				}


		}
		else
			started =false;
	}
}
