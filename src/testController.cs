/*
 * Opens the exit popup when Escape (the Android back key) is pressed, and forwards the promo-code
 * events to its own handlers while enabled.
 */
using UnityEngine;
using System.Collections;

public class testController : MonoBehaviour {
	private const float _TIME_TO_ENABLE_ESCAPE_KEY = 0.75f;
	private bool _escapeKeyPressedRecently = false;
	private ExitPopup _exitPopup;
	public UIPanel exitPopupPanel;

	void Start() {
		this._exitPopup = this.exitPopupPanel.GetComponent<ExitPopup> ();
	}

	void Update() {
		//Comprobar si se ha dado a ESCAPE en Android para mostrar el Popup de Salida de Juego
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Both branches show the popup. The first also starts the 0.75 s window, but only when
			// the popup is closed and no window is running.
			if (!this._escapeKeyPressedRecently && !this._exitPopup.isPopupEnabled()) {
				Debug.Log("ESCAPE: showPopup()");
				this._escapeKeyPressedRecently = true;
				this.StartCoroutine(this.enableEscapeKeyDelayed(_TIME_TO_ENABLE_ESCAPE_KEY));
				this._exitPopup.showPopup();
			}
			else{
				this._exitPopup.showPopup();
			}
	   }
	}

	private IEnumerator enableEscapeKeyDelayed(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		// Cleared after the delay, so a new window can start on the next press.
		this._escapeKeyPressedRecently = false;
	}

	
	void OnEnable() {
		// Subscribed in OnEnable and removed in OnDisable, so the static events never hold a
		// disabled or destroyed instance.
		EventPromoCodes.promoCodeExchanged += promoCodeExchanged;
		EventPromoCodes.promoCodeFailedToExchange += promoCodeFailedToExchange;
	}
	
	void OnDisable() {
		EventPromoCodes.promoCodeExchanged -= promoCodeExchanged;
		EventPromoCodes.promoCodeFailedToExchange -= promoCodeFailedToExchange;
	}
	
	public void promoCodeExchanged() {
	}
	
	public void promoCodeFailedToExchange() {
	}
}
