/*
 * Runs the car and unlock-all purchase flow as a flag-driven state machine that OnGUI steps
 * forward. onClick, or an accepted offer from wantUnlockEverythingPurchase, sets starting to 1,
 * and the next OnGUI pass turns that into a doPurchase call. The Billing callback then sets either
 * readyForPurchase or resultStatus. Later passes apply the purchase through processPurchaseApply,
 * or show a canceled or unavailable dialog. purchaseProcessActive blocks a second click while a
 * purchase is in progress.
 */
using UnityEngine;
using System.Collections;

public class UnlockCarController : MonoBehaviour {

	private const string STORE_CUSTOM = "store";
	private const string SKU = "sku";
	private CarSceneController viewerScript;
	public Product[] _products;
	public Product[] _productFull;
	public int purchaseStart;
	public bool askForUnlockEverything=false;
	private int result = 0;
	/// <summary>
	/// starting is 0 when idle, 1 after a purchase is requested, and 2 or more once OnGUI has
	/// started that purchase.
	/// </summary>
	private int starting;
	public bool purchaseProcessActive;
	public bool readyForPurchase;
	public Camera cameraAudio;
	public GameObject ButtonSelectCar;
	public GameObject ButtonUnlockCar;
	public GameObject ButtonSelectTrack;
	public GameObject ButtonUnlockTrack;
	public GameObject ButtonUnlockAll;
	public RestorePurchases scriptRestorePurchases;
	private bool restorePurchasesFlag = false;
	public string productIdentifierPurchased;
	/// <summary>
	/// 10 means no pending result. A value of 0 or -1 makes OnGUI show the unavailable or canceled
	/// dialog once and then reset the value to 10.
	/// </summary>
	public int resultStatus=10;
	private bool purchaseEverything=false;

	private bool cancellable;


	void Start () 
	{
		Debug.Log("**** Preparando IAP");
		starting = 0;
		purchaseStart = 0;
		result = 0;
		purchaseProcessActive = false;
		readyForPurchase = false;
		purchaseEverything=false;
		resultStatus=10;
		StartCoroutine (prepareIAPCoroutineAndroid());
	}

	private void restoreGame()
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

	IEnumerator prepareIAPCoroutineAndroid()
	{
		yield return new WaitForSeconds(0);
	}

	private void requestProducts()
	{

	}

	private void launchObserver()
	{
		Debug.Log("**** Lanzo un observer");
	}

	public void onClick()
	{

			purchaseEverything=false;
			// When askForUnlockEverything is set, the click opens the offer dialog instead, and
			// the purchase starts only if the player accepts.
			if(!purchaseProcessActive)
			{
				if(askForUnlockEverything)
					wantUnlockEverythingPurchase();
				else
				{
					purchaseProcessActive=true;
					Debug.Log("Pulsando Click para hacer compra");
					starting = 1;
					purchaseStart =0;
					result = 0;
					readyForPurchase=false;
					resultStatus=10;
				}
			}

	}

	public void onClickInfoLocked()
	{
		string moneyToUnlockCarStr;
		// The key is "playerCar" plus the 1-based car number, and n0 adds group separators for the
		// current culture, so 2500000 becomes "2,500,000".
		moneyToUnlockCarStr = string.Format("{0:n0}",DataManagerController.Instance.queryCars.getMoneyToUnlockCar("playerCar"+(CarSceneController.Instance.SelectedCarIdx+1).ToString()));
		
		NativeDialogs.Instance.ShowMessageBox("Car still locked", "This car will remind locked until your score reaches: "+ moneyToUnlockCarStr+" points", new string[]{"Ok"}, cancellable, delegate(string button)
		                                      {
			
			return;
		});
		
	}


	private void wantUnlockEverythingPurchase()
	{

		
		string message="As special offer, we suggest to you to remove all ads included in the game.";
		
		
		NativeDialogs.Instance.ShowMessageBox("Today's offer!", message, new string[]{"Remove Ads", "Remind me later!"}, cancellable, delegate(string button)
		                                      
		{
			
			
			
			// Only the "Remove Ads" label starts the unlock-all purchase; any other answer clears
			// the flags so that onClick works again.
			if (button == "Remove Ads")
			{
				purchaseEverything=true;
				askForUnlockEverything=false;
				purchaseProcessActive = true;
				Debug.Log("Pulsando Click para hacer compra");
				starting = 1;
				purchaseStart =0;
				result = 0;
				readyForPurchase=false;
				resultStatus=10;
				
			}
			else
			{
				purchaseProcessActive = false;
				askForUnlockEverything=false;
				purchaseEverything=false;
			}
			
			return;
			
			
		});
		
	}



	private void doPurchase()
	{
		// A paid answer applies the purchase on the next OnGUI pass; any other shows the canceled
		// notice.
		string sku = purchaseEverything ? "com.quadabex.ios.fdunlockall" : "playerCar" + (CarSceneController.Instance.SelectedCarIdx + 1);
		Billing.Purchase(sku, delegate(bool paid)
		{
			productIdentifierPurchased = sku;
			if (paid)
				readyForPurchase = true;
			else
				resultStatus = -1;
		});
	}

	public  string  getPriceCurrencyOfFullProduct()
	{
		return "0";
	}

	public  string getPriceCurrencyOfProduct(int productID)
	{
		string priceCurrency;
		// Without a product list, the button text falls back to "buy".
		if (_products==null)
				return "buy";
		// productID indexes productListString, so it must be 0 to 4.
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
		// If no ID matches, productFound stays 0 and the first product's price is returned, so
		// _products needs at least one entry. For example, Price 0.99 with Currency "USD" gives
		// "0.99  USD".
		Product product = _products[productFound];
		string price = System.Convert.ToString(product.Price);
		string unidad=product.Currency;
		priceCurrency=price+"  "+unidad;
		return priceCurrency;
	}

	
	void OnGUI()
	{
		// A new request moves to stage 2 and sets result, so doPurchase runs further down in this
		// same pass.
		if (starting==1)
		{
			starting++;
			result = 1;
			Debug.Log("Inicializando Compra.Obteniendo productos");
			
		}
		// A purchaseStart of 1 set from outside triggers doPurchase again, but only after the
		// first stage has run.
		if(purchaseStart==1)
		{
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
			Debug.Log("Llamando al proceso de compra doPurchase");
			doPurchase();
		}
		
		if(readyForPurchase)
		{
			readyForPurchase=false;
			Debug.Log("Llamando al proceso para aplicar los cambios a la compra correcta");
			processPurchaseApply();
			
		}
		
		
		
		// Both failure codes also clear purchaseProcessActive, which lets the player click again.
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
		
		// Records the purchase as config value "rb" set to "1" and hides the unlock-all button,
		// whichever SKU was bought.
		DataManagerController.Instance.queryConfig.updateConfigValue("rb","1");
		purchaseEverything=false;
		ButtonUnlockAll.SetActive (false);
		
	}

}
