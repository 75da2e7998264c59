/*
 * Handles locked tracks in the selection scenes. onClick shows the score a track needs, and a
 * purchase state machine stepped by OnGUI applies a bought track. Start caches scene objects found
 * by path, choosing the track set or the car set from the loaded scene name. OnGUI does nothing
 * until _products holds entries. It then works through the starting, purchaseStart and result
 * flags and reacts to readyForPurchase and resultStatus. processPurchaseApply marks the track as
 * bought and active and swaps the select and unlock buttons.
 */
using UnityEngine;
using System.Collections;

public class UnlockTrack : MonoBehaviour {

	private ViewerTrack viewerScript;
	
	public Product[] _products;
	public int purchaseStart;
	public bool readyForPurchase;
	private int result = 0;
	private int starting;
	public  bool purchaseProcessActive;
	private UnlockTrack unlockTrackScript;
	private Camera cameraAudio;
	public GameObject ButtonSelectCar;
	public GameObject ButtonUnlockCar;
	public GameObject ButtonSelectTrack;
	public GameObject ButtonUnlockTrack;
	private QueryCars scriptQueryCars;
	private QueryTracks scriptQueryTracks;
	private UnlockTrack scriptUnlockTrack;
	private UnlockCarController scriptUnlockCar;
	private CarSceneController scriptViewer;
	private ViewerTrack scriptViewerTrack;
	private RestorePurchases scriptRestorePurchases;
	private bool restorePurchasesFlag = false;
	private Camera CameraCar;
	private Camera CameraTrack;
	public string productIdentifierPurchased;
	public int resultStatus=10;
	private bool purchaseEverything=false;

	private bool cancellable;


	
	// Use this for initialization
	void Start () 
	{
		// GameObject.Find returns null for a missing path, so each of these objects must exist in
		// the loaded scene or the chained call throws.
		viewerScript = GameObject.Find("/Viewer").GetComponent<ViewerTrack>();
		unlockTrackScript = GameObject.Find("/BotonUnlockTrackManager").GetComponent<UnlockTrack>();
		cameraAudio = GameObject.Find ("/Camera0").camera;
		starting = 0;
		purchaseStart = 0;
		result = 0;
		purchaseProcessActive = false;
		readyForPurchase = false;
		purchaseEverything=false;
		resultStatus=10;
		StartCoroutine (prepareIAPCoroutine());


		// Only the track scene sets scriptViewerTrack and scriptUnlockTrack, which onClick and
		// processPurchaseApply rely on; in any other scene those fields stay null.
		if (Application.loadedLevelName=="GameTitleSelectionTracks")
		{
						scriptUnlockTrack=GameObject.Find ("/BotonUnlockTrackManager").GetComponent<UnlockTrack> ();
						scriptViewerTrack=GameObject.Find ("/Viewer").GetComponent<ViewerTrack> ();
						scriptRestorePurchases = GameObject.Find ("/Viewer").GetComponent<RestorePurchases> ();
						CameraTrack=GameObject.Find ("/Camera0").camera;
		}
		else
		{
						scriptUnlockCar=GameObject.Find ("/BotonUnlockCarManager").GetComponent<UnlockCarController> ();
						scriptViewer=GameObject.Find ("/CodeSelectionCars").GetComponent<CarSceneController> ();
						scriptRestorePurchases = GameObject.Find ("/BotonRestorePurchasesAppManager").GetComponent<RestorePurchases> ();
						CameraCar=GameObject.Find ("/Camera").camera;

		}
		scriptQueryCars=GameObject.Find ("/GameDataManager").GetComponent<QueryCars> ();
		scriptQueryTracks=GameObject.Find ("/GameDataManager").GetComponent<QueryTracks> ();

	}
		
	public void onClick()
	{
		string moneyToUnlockTrackStr;
		// The key uses SelectedTrackIdx as is, so index 2 reads "track2". n0 adds group
		// separators, so 1500000 becomes "1,500,000".
		moneyToUnlockTrackStr = string.Format("{0:n0}",scriptQueryTracks.getMoneyToUnlockTrack("track"+scriptViewerTrack.SelectedTrackIdx.ToString()));
		
		NativeDialogs.Instance.ShowMessageBox("Track still locked", "This track will remind locked until your score reaches: "+ moneyToUnlockTrackStr+" points", new string[]{"Ok"}, cancellable, delegate(string button)
		                                      {
			
			return;
		});

	}

	private void launchObserver()
	{
	}
	
		private void restoreGame()
	{
	}

	
	private void wantUnlockEverythingPurchase()
	{

		
		string message="As special offer, we suggest to you to unlock all cars and all tracks of Furious Driving game for only ";
		message=message+this.getPriceCurrencyOfFullProduct()+". All ads will be removed with any purchase.";
		
		NativeDialogs.Instance.ShowMessageBox("Today's offer!", message, new string[]{"Unlock Everything", "Unlock this track"}, cancellable, delegate(string button)
		                                      
		{
			
			
			
			// Only the "Unlock Everything" label sets purchaseEverything, which makes
			// processPurchaseApply also unlock all cars and tracks; any other answer ends the
			// purchase process.
			if (button == "Unlock Everything")
			{
				purchaseEverything=true;
			}
			else
			{
				purchaseProcessActive = false;
			}
			return;
			
			
		});

	}

	private void doPurchase()
	{
	}
	
	string getPriceCurrencyOfFullProduct()
	{
		// idx comes from the product count, so _products must hold 1 to 3 entries. With 3
		// products, idx is 2 and the last ID in the list is looked up.
		int idx=_products.Length-1;
		string[] productListString = new string[3] {"com.quadabex.ios.downtown","com.quadabex.ios.desertroad","com.quadabex.ios.fdunlockall"};
		int productFound=0;
		for(int i=0; i<_products.Length; i++)
		{
			Debug.Log("****** Comparando: "+_products[i].ID+" con: "+productListString[idx]);
			if(_products[i].ID == productListString[idx])
			{
				productFound=i;
				break;
			}
		}
		// With no match, productFound stays 0, so the first product's price and currency are
		// returned, joined by two spaces.
		Product product = _products[productFound];
		string price = System.Convert.ToString(product.Price);
		string unidad=product.Currency;
		string priceCurrency=price+"  "+unidad;
		return priceCurrency;
	}
	
	public string getPriceCurrencyOfProduct(int productID)
	{
		// Unlike UnlockCarController.getPriceCurrencyOfProduct, this method does not check
		// _products for null. It must hold at least one entry, and productID must be 0 to 4.
		int idx=productID;
		string[] productListString = new string[] {"com.quadabex.ios.fdxsportz435","com.quadabex.ios.v8f540","com.quadabex.ios.z9x780","com.quadabex.ios.cvr175","com.quadabex.ios.fdunlockall"};
		int productFound=0;
		for(int i=0; i<_products.Length; i++)
		{
			Debug.Log("****** Comparando: "+_products[i].ID+" con: "+productListString[idx]);
			if(_products[i].ID == productListString[idx])
			{
				productFound=i;
				break;
			}
		}
		Product product = _products[productFound];
		string price = System.Convert.ToString(product.Price);
		string unidad=product.Currency;
		string priceCurrency=price+"  "+unidad;
		return priceCurrency;
	}

	private void requestProducts()
	{

	}

	void prepareIAP()
	{
		requestProducts();
	}
	
	IEnumerator prepareIAPCoroutine()
	{
		yield return new WaitForSeconds(0);
		requestProducts ();
	}
	
	void OnGUI()
	{

		// The whole state machine waits for a non-empty product list, and no flag is consumed
		// before then.
		if(_products == null)
		{
			return;
		}
		else
		{
			if (_products.Length<=0)
			{
				return;
			}
		}
		// Reaching stage 2 only requests products. Here result is set only when purchaseStart
		// later becomes 1.
		if (starting==1)
		{
			starting++;
			prepareIAP();
			Debug.Log("****** Inicializando Compra.Obteniendo productos");
			
		}
		if(purchaseStart==1)
			{
			Debug.Log("******* PurchaseStart = 1 cambiando valor result ******");
			purchaseStart=0;
			if(starting > 1)
			{
				result = 1;
			}
			else
			{

			}
			}
		// Each flag is cleared before its action, so the several OnGUI calls made per frame run
		// each step only once.
		if(result==1)
			{
			result = 0;
			Debug.Log("****** Llamando al proceso de compra doPurchase");
			doPurchase();
			}

		if(readyForPurchase)
		{
			readyForPurchase=false;
			Debug.Log("****** Llamando al proceso para aplicar los cambios a la compra correcta");
			processPurchaseApply();
			
		}

		// Codes 0 and -1 show the unavailable or canceled dialog once, reset resultStatus to the
		// idle value 10 and free purchaseProcessActive.
		if(resultStatus==0)
		{
			resultStatus=10;
			purchaseProcessActive=false;
			
			NativeDialogs.Instance.ShowMessageBox("Information", "AppStore not currently available. Try again!", new string[]{"Ok"}, cancellable, delegate(string button)
			                                      {
				readyForPurchase=false;
				return;
			});
			
		}
		
		if(resultStatus==-1)
		{
			resultStatus=10;
			purchaseProcessActive=false;
			NativeDialogs.Instance.ShowMessageBox("Information", "Purchase canceled.", new string[]{"Ok"}, cancellable, delegate(string button)
			                                      {
				readyForPurchase=false;
				return;
			});
			
		}


	}

	
	public void processPurchaseApply()
	{
		Debug.Log ("****** Activando cambios Interfaz");
		// For index 3 the key is "track3". The track is recorded as bought first and then set
		// active, before the viewer and buttons are updated.
		int c = scriptViewerTrack.SelectedTrackIdx;
		string idTrack="track"+c.ToString();
		Debug.Log ("*********** Activando compra del circuito: "+idTrack);
		scriptQueryTracks.purchaseTrack (idTrack);
		Debug.Log ("*********** Marcando como comprado en la base de datos *****************");
		scriptQueryTracks.setActiveTrack (idTrack);
		Debug.Log ("*********** Marcando como activo el nuevo circuito en la base de datos *****************");
		scriptViewerTrack.SelectedTrackActive=1;
		Debug.Log ("*********** Marcando como SelectedTrackActive a 1 *****************");
		ButtonSelectTrack.SetActive (true);
		Debug.Log ("*********** Activando Boton SELECT *****************");
		ButtonUnlockTrack.SetActive (false);
		Debug.Log ("*********** Desactivando Boton Unlock *****************");
		// This flag is cleared on the UnlockTrack found at /BotonUnlockTrackManager, which need
		// not be this instance.
		scriptUnlockTrack.purchaseProcessActive=false;
		Debug.Log ("*********** Desbloqueando el proceso de compra para hacer otra compra *****************");
		// purchaseEverything is cleared afterwards, so an unlock-all answer affects only this one
		// apply.
		if(purchaseEverything)
		{
			Debug.Log ("************** Esta activado PurchaseEverything ************************");
			scriptQueryCars.purchaseAllCars();
			scriptQueryTracks.purchaseAllTracks();
		}
		purchaseEverything=false;
		
		
	}
}
