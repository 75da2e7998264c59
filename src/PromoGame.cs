/*
 * Shows a cross-promotion image on this object's UITexture. Start requests promo data, expecting
 * "imageUrl;linkUrl", then downloads the image. A click counts only once the image has loaded, and
 * it fires a tracking request before opening the link.
 */
using UnityEngine;
using System.Collections;

public class PromoGame : MonoBehaviour {

    public bool Debugging;

	private UITexture _texture;
	
	public string promoImageBaseUrl = "http://api.publisher.example/promoGame/getPromo.php";
	public string promoTrackBaseUrl = "http://api.publisher.example/promoGame/trackPromo.php";
	public float width = 128;
	public float height = 128;
	private string _promoImageUrl;
	private string _promoTrackUrl;
	private WWW _wwwPromoData;
	private WWW _wwwPromoImage;
	private bool _promoImageReady = false;

	private string _imageUrl;
	private string _linkUrl;

	private string _platform;

	IEnumerator Start() {
		this._texture = this.GetComponent<UITexture> ();
		// Cleared first, so nothing is shown until a promo image arrives.
		this._texture.mainTexture = null;
		this._platform = CLSingleton.sharedInstance.currentPlatform.ToString();
		this._promoImageUrl = this.promoImageBaseUrl 
									+ "?platform=" + this._platform
										+ "&appId=" + CLSingleton.sharedInstance.appId;
		this._promoTrackUrl = this.promoTrackBaseUrl 
									+ "?platform=" + this._platform
										+ "&appId=" + CLSingleton.sharedInstance.appId;
		this._wwwPromoData = new WWW (this._promoImageUrl);
		yield return this._wwwPromoData;
		this.log ("Promo data: " + this._wwwPromoData.text);
		if (this._wwwPromoData != null && this._wwwPromoData.error == null) {
			this.log("Trying to set image and track URLs");
			string[] urls = this._wwwPromoData.text.Split(';');
			// Exactly two parts are required. A body with no ';' or with more than one gives
			// nothing, leaving the texture empty and clicks ignored.
			if (urls.Length == 2) {
				this._imageUrl = urls[0];
				this._linkUrl = urls[1];
				this.log("Image URL: " + this._imageUrl);
				this.log("Track URL: " + this._linkUrl);
				StartCoroutine(this.loadPromoImageFromUrl());
			}
		}
	}

	private IEnumerator loadPromoImageFromUrl() {
		this._wwwPromoImage = new WWW (this._imageUrl);
		yield return this._wwwPromoImage;
		// On a failed download the ready flag stays false, so OnClick keeps doing nothing.
		if (this._wwwPromoImage.error != null) yield break;
		this._promoImageReady = true;
		this._texture.mainTexture = this._wwwPromoImage.texture;
	}

	void OnClick() {
		this.log ("Click");
		if (this._promoImageReady && this._linkUrl != null) {
			this.log("Async WWW: " + this._promoTrackUrl);
			this.log("OpenURL: " + this._linkUrl);
			// The tracking request is not awaited, so the link opens without waiting for it.
			new WWW(this._promoTrackUrl);
			Application.OpenURL(this._linkUrl);
		}
	}

	private void log(object message) {
		if (this.Debugging) {
			Debug.Log(message);
		}
	}
}
