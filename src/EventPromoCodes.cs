/*
 * Manages a player's promo coupon through PlayerPrefs and three HTTP endpoints. Start picks which
 * container to show from the stored exchanged flag, shows the stored generated code or fetches a
 * new one, and fills a grid with the apps that carry coupons. exchangePromoCode, called from an
 * NGUI input, sends the typed code; on success it persists the flag and swaps the containers. Both
 * outcomes are announced through the static events. Every request runs as a coroutine, so its
 * result arrives on a later frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventPromoCodes : MonoBehaviour {
	
	public delegate void promoAction();
	public static event promoAction promoCodeExchanged;         // Evento empleado para comprobar que se ha recibido respuesta del Codigo Promocional
	public static event promoAction promoCodeFailedToExchange;  // Evento empleado para comprobar que NO se ha recibido respuesta del Codigo Promocional

	private const string _usePromoCodeBaseUrl = "http://api.publisher.example/promoCoupons/useCoupon.php";
	private const string _getPromoCodeBaseUrl = "http://api.publisher.example/promoCoupons/generateCoupon.php";
	private const string _getCouponAppsBaseUrl = "http://api.publisher.example/promoCoupons/getCouponApps.php";

	public UIWidget exchangeCouponContainer;
	public UIWidget exchangedCouponContainer;
	public UILabel availableCoupon;

	public UIGrid couponAppsGrid;
	public GameObject couponAppRow;

    // Current References
    private UIInput _currentInput;
	private bool _couponAppsObtained;

	void Start() {
		//Si el cupón ya está canjeado, mostrar el contenedor del cupón canjeado
		if (this.promoCodeAlreadyExchanged ()) {
			this.exchangeCouponContainer.gameObject.SetActive(false);
			this.exchangedCouponContainer.gameObject.SetActive(true);
		}
		//En caso ontrario, mostrar la posibilidad de canjear el promoCode
		else {
			this.exchangeCouponContainer.gameObject.SetActive(true);
			this.exchangedCouponContainer.gameObject.SetActive(false);
		}

		//Si el cupón está generado, mostrarlo en el UILabel
		if (this.promoCodeIsSet ()) {
			this.availableCoupon.text = this.getPromoCode();
		}
		//Si no está generado, generarlo mediante una petición remota
		else{
			this.StartCoroutine (this.generatePromoCode ());
		}

		//3. Aplicaciones que contienen cupones
		if (!_couponAppsObtained) {
			this.StartCoroutine (this.getCouponApps ());
		}
	}

	public void exchangePromoCode() {
		// UIInput.current is read here, so this must be called from an input's event callback; the
		// input is kept so it can be re-enabled when the request ends.
		this._currentInput = UIInput.current;
		
		if (_currentInput.value != string.Empty) {
			// Disabling the input blocks a second submission while the request is in flight; it is
			// re-enabled once the response arrives, whatever the outcome.
			this._currentInput.enabled = false;
			StartCoroutine(sendPromoCode(UIInput.current.value));
		}
	}

	//Petición remota para que un servidor capture el comando
	private IEnumerator sendPromoCode(string promoCode) {
		string usePromoCodeUrl = EventPromoCodes._usePromoCodeBaseUrl
									+ "?coupon=" + WWW.EscapeURL(promoCode)
									+ "&appId=" + CLSingleton.sharedInstance.appId
									+ "&platform=" + CLSingleton.sharedInstance.currentPlatform.ToString();
		
		WWW www = new WWW (usePromoCodeUrl);
		yield return www;
		
		Debug.Log ("HTTP Request: " + usePromoCodeUrl + " - Response: " + www.text);

		this._currentInput.enabled = true;
		
		// Only an error-free body of exactly "OK" counts as success. Any other text, including an
		// empty body, takes the failure path and nothing is stored.
		if (www.error == null && www.text == "OK") {
			// Read back by promoCodeAlreadyExchanged, so the exchanged container stays shown on
			// later launches.
			PlayerPrefs.SetInt("PROMO_CODE_EXCHANGED", 1);
			this.exchangeCouponContainer.gameObject.SetActive(false);
			this.exchangedCouponContainer.gameObject.SetActive(true);
			
			//Notificar evento de canje
			if (promoCodeExchanged != null) {
				promoCodeExchanged();
			}
		}
		else{
			//Notificar evento de fallo en canje
			if (promoCodeFailedToExchange != null) {
				promoCodeFailedToExchange();
			}
		}
	}

	private IEnumerator generatePromoCode() {
		string getPromoCodeUrl = EventPromoCodes._getPromoCodeBaseUrl
			+ "?&appId=" + CLSingleton.sharedInstance.appId
				+ "&platform=" + CLSingleton.sharedInstance.currentPlatform.ToString();
		
		WWW www = new WWW (getPromoCodeUrl);
		yield return www;
		
		// Any body other than the two rejection words is taken as the code itself. An empty body
		// is stored, but promoCodeIsSet still reports it unset, so the next Start asks again.
		if (www.error == null && www.text != "INVALID" && www.text != "NOK") {
			this.setPromoCode(www.text);
			this.availableCoupon.text = www.text;
		}
		else{
			Debug.LogWarning("No se pudo obtener un cupón");
		}
	}

	private IEnumerator getCouponApps() {
		string getCouponAppsUrl = EventPromoCodes._getCouponAppsBaseUrl
			+ "?&appId=" + CLSingleton.sharedInstance.appId
				+ "&platform=" + CLSingleton.sharedInstance.currentPlatform.ToString();
		
		WWW www = new WWW (getCouponAppsUrl);
		yield return www;
		
		// Expected body: records split by '|', each with fields split by ';' in the order
		// name;icon;link;text, so "A;i;l;t|B;j;m;u" gives two rows. Records with fewer than four
		// fields are skipped and extra fields are ignored.
		if (www.error == null && www.text != "INVALID" && www.text != "NOK") {
			this._couponAppsObtained = true;
			string[] apps = www.text.Split('|');
			foreach(string app in apps) {
				string[] appFields = app.Split(';');
				if (appFields.Length < 4) continue;
				string appName = appFields[0];
				string appIcon = appFields[1];
				string appLink = appFields[2];
				string appText = appFields[3];
				GameObject gridItem = NGUITools.AddChild(couponAppsGrid.gameObject, couponAppRow);
				gridItem.SetActive(true);
				gridItem.transform.FindChild("Label - Game Name").gameObject.GetComponent<UILabel>().text = appName;
				List<EventDelegate> eventList = new List<EventDelegate>();
				// NGUI resolves clickButton by name on this component and passes the stored link
				// as its single argument.
				EventDelegate clickDelegate = new EventDelegate(this, "clickButton");
				clickDelegate.parameters[0] = new EventDelegate.Parameter(appLink);
				eventList.Add(clickDelegate);
				gridItem.GetComponent<UIButton>().onClick = eventList;
				// Each icon loads in its own coroutine, so rows appear with empty textures that
				// fill in as each download ends.
				StartCoroutine(setRemoteImageToTexture(appIcon, gridItem.transform.FindChild("Texture - Game Icon").gameObject.GetComponent<UITexture>()));
			}
			// Runs once after all rows are added, so the grid lays them out together.
			couponAppsGrid.Reposition();
		}
		else{
			Debug.LogWarning("No se pudo obtener el listado de Apps con cupones");
		}
	}

	private void clickButton(string linkUrl) {
		Application.OpenURL (linkUrl);
	}

	private IEnumerator setRemoteImageToTexture(string remoteImageUrl, UITexture texture) {
		WWW www = new WWW(remoteImageUrl);
		yield return www;

		if (www.error == null && www.texture != null) {
			texture.mainTexture = www.texture;
		}
	}
		
	//DATOS
	private bool promoCodeAlreadyExchanged() {
		return PlayerPrefs.GetInt ("PROMO_CODE_EXCHANGED", 0) == 1;
	}

	private bool promoCodeIsSet() {
		// Empty string is the default for a missing key, so "never generated" and "stored empty"
		// look the same here.
		return this.getPromoCode () != string.Empty;
	}

	private void setPromoCode(string promoCode) {
		PlayerPrefs.SetString ("PROMO_CODE_GENERATED", promoCode);
	}

	private string getPromoCode() {
		return PlayerPrefs.GetString ("PROMO_CODE_GENERATED", string.Empty);
	}
}
