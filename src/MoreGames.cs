/*
 * Builds the more-games link once in Start from the current platform and app id, then opens it
 * when NGUI sends OnClick.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {

	public string moreGamesBaseUrl = "http://www.publisher.example/more_games.php";
	private string _platform;
	private string _appId;
	private string _moreGamesFullUrl;

	void Start() {
		//Montar la URL --> http://www.publisher.example/more_games.php?platform=Android&appIdFrom=0
		this._platform = CLSingleton.sharedInstance.currentPlatform.ToString ();
		this._appId = CLSingleton.sharedInstance.appId;
		// Built only once, so later changes to moreGamesBaseUrl or the singleton's values are not
		// picked up.
		this._moreGamesFullUrl = this.moreGamesBaseUrl
			+ "?platform="+ this._platform 
				+ "&appIdFrom=" + this._appId;
	}

	void OnClick() {
		Debug.Log ("CLICK: " + this._moreGamesFullUrl);
		Application.OpenURL (this._moreGamesFullUrl);
	}
	
}
