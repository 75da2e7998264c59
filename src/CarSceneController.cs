/*
 * Runs the car-selection garage. It loads car prefabs from a downloaded asset bundle, or from
 * Resources in DevelopmentMode, shows one car at a time under CarPosition, and fills labels and
 * progress bars from DataManagerController. Start requests ads, then loads the bundle before
 * calling startCarsSelection, which runs setCar for the stored active car. When a car already
 * exists, setCar destroys it and rebuilds it later through OnDestroyCarController's event, while
 * Move instantiates the next car at once. The selected index and its purchase state are written
 * back through queryCars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarSceneController : MonoBehaviour {

	public GameObject RestorePurchases;
	public GameObject LeaderBoard;

	bool GUIEnabled;

	public GameObject CarPosition;

	public bool DevelopmentMode = false;

	public GameObject[] lightsList;

	public GameObject MainGUI;

	public GameObject ButtonSelect;
	public GameObject ButtonUnlock;

	public GameObject BotonUnlockLabel;

	public GameObject VideoPlayer;

	public GameObject SetupWindow;

	public GameObject Loading;

	public GameObject DataManager;

	public GameObject BotonUnlockAll;

	public UILabel TotalPointsLbl;
	public UILabel TotalCoinsScore;

	#region Update label cars

	public GameObject[] carPlayerList;
	public int SelectedCarPurchased;
	public int SelectedCarActive;
	public int SelectedCarIdx;

	public UILabel speedVar;
	public UILabel powerVar;
	public UILabel rpmVar;
	public UILabel tiretypeVar;
	public UILabel brandVar;
	public UILabel modelVar;
	public bool movingCars = false;
	public bool loadingNextScene = false;

	private string doubleValueString;

	public enum Direction {
		Before = 0,
		Next = 1
	}

	GameObject CarPlayer;

	GameObject CarPreloadedBefore;
	GameObject CarPreloadedNext;

	/// <summary>
	/// Stays -1 until the first car is set up; Move wraps it within 0..15, matching the 16 slots
	/// built by LoadCarPlayerResources.
	/// </summary>
	private int activeObjectIdx = -1;
	public UIProgressBar ProgressBarSpeedVar;
	public UIProgressBar ProgressBarPowerVar;
	public UIProgressBar ProgressBarRPMVar;
	public UIProgressBar ProgressBarTiresVar;

	/// <summary>
	/// Divisors that scale car stats to the 0..1 range of the progress bars; a top speed of 240
	/// fills 240 / 320 = 0.75 of the speed bar.
	/// </summary>
	public int MaxValueProgressBarSpeed = 320;
	public int MaxValueProgressBarPower = 8000;
	public int MaxValueProgressBarRPM = 12000;
	public int MaxValueProgressBarTires = 100;

	public GameObject BackCurtain;

	#endregion

	#region Turntable Setup
	public static Vector3 RotationTurntable;
	public GameObject TurntableObject;
	private GameObject activeObject;
	private Quaternion originalRotation;
	private float size;

	public float cameraDistance = 15f;
	private Camera cameraAnimated;
	public Camera cameraFollowCar;
	public Transform carsPointingToThis;
	public float turnAnglePerSecond = 90f;
	public Vector3 cameraOffset = new Vector3(0, 3, 0);

	Vector3 initialPosition = new Vector3(0,0,0);

	private Camera cameraVideo;
	#endregion

	#region Start Scene Preloader

	private bool startScene = false;
	private GameObject locker;

	Vector3 latestWaypointPosition;

	int timeCounter = 65;

	float endTimeFurious;
	float timeLeft;

	string CarTag = "playerCar";
	string selectedCar = string.Empty;

	#endregion

	public bool FirstTimeVideo = true;

	private bool cancellable = true;

	private CarsTags carInfoData;

	private AudioListener audioListenerCube;

	private GameObject cubeObject;

	private UnlockCarController unlockCarScript;

	private StoreKitEventListener storeKitListener;

	public GameObject AdvertiseChangeColor;

	public string currentSoundStatusStored;

	float direction;

	public GameObject[] buttonsManager;

	public GameObject Garage;

	public GameObject RateButton;

	public GameObject BodyCarTunning;
	public GameObject[] WheelsTunning;

	#region Singleton Setup

	public delegate void CarInstantiateFinished();
	public static event CarInstantiateFinished OnCarInstantiateFinished;

	/// <summary>
	/// Set in Awake. Instance logs an error and returns null if it is read earlier.
	/// </summary>
	private static CarSceneController _instance = null;

	public static CarSceneController Instance{
		get { 
			if(_instance==null) {
				Debug.LogError("ERROR: No se puede llamar a la instancia de CarSceneController hasta que no se haya hecho el Awake del gameobject que contiene el script de CarSceneController. Una causa probable es que se esté llamando a CarSceneController desde un método Awake.");
			}
			return _instance;
		}
	}

	#endregion

	/// <summary>
	/// Carries the requested index from setCar, which destroys the old car, to
	/// HandleOnCarDestroyed, which builds the new one.
	/// </summary>
	private int NewCarIdxToBeInstantiated;

	void OnEnable() {
		OnDestroyCarController.OnCarDestroyed += HandleOnCarDestroyed;
		NotificationsPushController.OnNotificationReceived += OnNotificationPushReceived;
	}

	void OnDisable() {
		NotificationsPushController.OnNotificationReceived -= OnNotificationPushReceived;
		OnDestroyCarController.OnCarDestroyed -= HandleOnCarDestroyed;
	}

	#region FastBundle
	WWW www;
	AssetBundle bundle;
	#endregion

	void OnDestroy() {
		
		if (DevelopmentMode == false) {
			
			if (bundle != null) {
				// Unload(false) releases the bundle but keeps any objects already loaded from it.
				bundle.Unload (false);
			}
			if (www != null) {
				www.Dispose ();
			}
		}
	}

	public bool ApplicationIsQuiting = false;
	void OnApplicationQuit()
	{
		// Checked by HandleOnCarDestroyed so that objects destroyed during shutdown do not trigger
		// new instantiation.
		ApplicationIsQuiting = true;
	}

	private void OnNotificationPushReceived(Dictionary<string, string> Data)
	{
	}

	private void initButtonsTopNGUI(){
		Debug.Log ("Objeto: " + gameObject.name);
	}

	IEnumerator load(string url, int version) {
		// LoadFromCacheOrDownload requires the cache system to be ready.
		while (!Caching.ready)
			yield return null;

		www = WWW.LoadFromCacheOrDownload(url, version);
			
			yield return www;
			// On an error the coroutine stops before startCarsSelection, so no car is shown.
			if (www.error != null) {
				Debug.LogError("Bundle not loaded: " + www.error);
				yield break;
			}
			Debug.Log("Loaded ");
			bundle = www.assetBundle;
			startCarsSelection();

		yield break;
	}

	void Awake() {
		_instance = this;

		loadingNextScene = false;
		GUIEnabled = true;

		Time.timeScale = 1f; //just to be sure that restablish time scale to 1

		// TurntableObject must be assigned in the inspector, because Awake reads it.
		RotationTurntable = TurntableObject.transform.eulerAngles;
	}

	private void initScene(){
	}

	IEnumerator PrefetchHeyzapData()
	{
		yield return new WaitForFixedUpdate ();
		// The requests run one fixed update after Start.
		InitHeyZap.AdRequest(InitHeyZap.AdsType.Interstitial, "FD_INTERSTITIAL_GAME", true);
		InitHeyZap.AdRequest(InitHeyZap.AdsType.Video, "FD_INTERSTITIAL_VIDEO", true);
		InitHeyZap.AdRequest(InitHeyZap.AdsType.RewardedVideo, "FD_INTERSTITIAL_REWARDEDVIDEO", true);
	}

	void Start() {
		StartCoroutine (PrefetchHeyzapData ());

		initScene ();

		if (DevelopmentMode == false) {
			StartCoroutine(load (GeneralFunctions.GetAssetBundlePackageURL(), 100));
		} else {
			startCarsSelection();
		}
			
	}

	/** Instantiating Car*/
	GameObject InstantiateCarPlayer (int idx, bool preload = false) {
		
		// Reads carPlayerList[idx], which LoadCarPlayerResources(idx) must have filled first. The
		// added OnDestroyCarController is what raises OnCarDestroyed when this car is destroyed.
		GameObject played = Instantiate (carPlayerList [idx], CarPosition.transform.position, Quaternion.identity) as GameObject;
		played.transform.parent = CarPosition.transform;
		played.AddComponent<OnDestroyCarController> ();

		OrientateCarPlayer (played, idx);

		return played;
	}

	//Event launched from OnDestroyCarController class. 
	void HandleOnCarDestroyed()
	{
		// Skips rebuilding while quitting, when destroyed objects would trigger a fresh
		// instantiate, and after Move, which has already put the next car in place.
		if(!ApplicationIsQuiting && CarPlayer == null) {
			DoCarSetup(NewCarIdxToBeInstantiated);
		}
	}

	void SetTunningParts(){ //Search game objects to replace color using button GUI (no prefabs means there is no disk needed for those changes and will be applied in runtime)
		// Searches the whole scene and takes the first object tagged BodyMeshRender, so it must
		// run after the new car exists.
		BodyCarTunning = GameObject.FindGameObjectWithTag ("BodyMeshRender");
		WheelsTunning = GameObject.FindGameObjectsWithTag ("WheelMeshRender");

		//Getting Colors for body car and wheels if there are any stored
		BodyCarColorController.Instance.GetCarColorStored (SelectedCarIdx);
		WheelsColorController.Instance.GetCarColorStored (SelectedCarIdx);

		if (BodyCarTunning != null) {
			Debug.Log ("Body Car Tunning Found");
		}

		Debug.Log ("Body Wheels Count: " + WheelsTunning.Length);

	}

	void OrientateCarPlayer(GameObject CarPlayer, int idx){
		Debug.Log ("Orientating Car");

		// Copies the prefab's local position and zeroes the rotation relative to CarPosition.
		CarPlayer.transform.localPosition = carPlayerList[idx].transform.localPosition;
		CarPlayer.transform.localEulerAngles = Vector3.zero;
	}

	/* Moving Car */
	IEnumerator Move(Direction dir) {

		// Destroy takes effect at the end of the frame, and CarPlayer is reassigned to the new car
		// before that, so HandleOnCarDestroyed finds it non-null and does not build a second car.
		// Moving back from 0 gives 15, and moving forward from 15 gives 0.
		turnLights (false);

		yield return new WaitForFixedUpdate ();

		switch (dir) {
		case Direction.Before:
			activeObjectIdx -= 1;

			if (activeObjectIdx < 0) {
				activeObjectIdx = 15;
			}

			if (CarPlayer != null) {
				Destroy (CarPlayer);
			}
			break;
		case Direction.Next:
			activeObjectIdx += 1;

			if (activeObjectIdx > 15) {
				activeObjectIdx = 0;
			}

			if (CarPlayer != null) {
				Destroy (CarPlayer);
			}
			break;
		}

		LoadCarPlayerResources (activeObjectIdx);
		CarPlayer = InstantiateCarPlayer (activeObjectIdx, false);

		turnLights (true);

		SetActiveObject(carPlayerList [activeObjectIdx]);

		SetTunningParts ();

		//Once car is set fill the information text over it.
		updateInfoCarData();

		yield break;
	}

	public IEnumerator setCar(int carIndex) {
		
		turnLights (false);

		yield return new WaitForFixedUpdate ();

		// Setting up is left to HandleOnCarDestroyed, which fires once the old car is really gone.
		if (CarPlayer != null) {
			Destroy (CarPlayer); CarPlayer = null;
			NewCarIdxToBeInstantiated = carIndex;
		}else{
			DoCarSetup (carIndex);
		}
	}

	void DoCarSetup(int carIndex){

		// The order matters: the prefab slot must be filled before instantiation, and
		// SetActiveObject sets SelectedCarIdx, which updateInfoCarData and SetTunningParts then
		// read.
		activeObjectIdx = carIndex;

		LoadCarPlayerResources (activeObjectIdx);
		CarPlayer = InstantiateCarPlayer (carIndex,false);
		turnLights (true);
		SetActiveObject(carPlayerList [carIndex]);

		//Once car is set fill the information text over it.
		updateInfoCarData();

		SetTunningParts ();

		if (OnCarInstantiateFinished != null) {
			OnCarInstantiateFinished ();
		}
	}

	public void MoveNext() {
		StartCoroutine (Move(Direction.Next));
	}

	public void MovePrevious() {
		StartCoroutine (Move(Direction.Before));
	}

	void startCarsSelection()
	{
		Debug.Log ("******************** BUNDLE CARGADO **********************");

		UnityEngine.Screen.showCursor = true;

		startScene = true;

		// Begins with the car index that queryCars stored as active.
		StartCoroutine(setCar(DataManagerController.Instance.queryCars.getActiveCar()));
	}
		

	#region 'GooglePlayServices'
	public void requestGameCenterAuthentication() {
		// Signs in the local user through Unity's Social API; a failure is only logged.
		Social.localUser.Authenticate (success => {
			if (success) {
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id + 
					"\nIsUnderage: " + Social.localUser.underage; 

			} else {
				Debug.Log ("Authentication failed");
			}
		});
	}
	#endregion

	private void SetActiveObject(GameObject go) {
			int idx = activeObjectIdx;

			Debug.Log ("Activando Coche: " + idx);

			SelectedCarIdx = idx;
			// Car tags are numbered from 1, so index 0 maps to "playerCar1".
			selectedCar = CarTag + (idx + 1).ToString ();

		DataManagerController.Instance.queryCars.setActiveCar (idx);

		// A car counts as available if it was bought or if the player has enough points; 5000
		// points against a price of 4000 gives 1.
		SelectedCarPurchased = DataManagerController.Instance.queryCars.isPurchasedCar (selectedCar) == 1 || PlayerData.Instance.points >= DataManagerController.Instance.queryCars.getMoneyToUnlockCar (selectedCar) ? 1 : 0;
		refreshSelectPurchaseButtons (SelectedCarPurchased);

		if (SelectedCarPurchased == 1) {

			DataManagerController.Instance.queryCars.setActiveCar (idx);

			SelectedCarActive = 1;
		} else {
			SelectedCarActive = 0;
		}

	}

	private void refreshSelectPurchaseButtons(int SelectedCarPurchased){
		ButtonSelect.SetActive(SelectedCarPurchased == 1);
		ButtonUnlock.SetActive(SelectedCarPurchased != 1);
	}

	private void turnLights(bool turnOn) {
		
		if (CarPlayer != null) {
			if (turnOn) {
				// Every car prefab needs a LightsManager component.
				CarPlayer.GetComponent<LightsManager> ().SwitchOnLights ();
			} else {
				CarPlayer.GetComponent<LightsManager> ().SwitchOffLights ();
			}
		}
	}

	public void updateInfoCarData()
	{
		// SelectedCarIdx must already be set by SetActiveObject.
		carInfoData = DataManagerController.Instance.queryCars.getCarInfo(SelectedCarIdx);

		brandVar.text = carInfoData.brand;
		modelVar.text = carInfoData.model;
		speedVar.text = carInfoData.topspeed + " km/h";
		powerVar.text = carInfoData.power.ToString();
		rpmVar.text = carInfoData.rpm.ToString();
		tiretypeVar.text = carInfoData.traction.ToString();

		ProgressBarSpeedVar.value = (float)carInfoData.topspeed / MaxValueProgressBarSpeed;
		ProgressBarPowerVar.value = (float)carInfoData.power / MaxValueProgressBarPower;
		ProgressBarRPMVar.value = (float)carInfoData.rpm / MaxValueProgressBarRPM;
		ProgressBarTiresVar.value = (float)carInfoData.tires / MaxValueProgressBarTires;
	}

	public void setMuteSound(){
		
		// A stored status that is empty or "0" leaves the sound on; any other value mutes it.
		if (currentSoundStatusStored == string.Empty || currentSoundStatusStored == "0") {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
	}

	#region Game Controller
	public void LoadCarPlayerResources(int idx){

		Resources.UnloadUnusedAssets ();

		// The array is rebuilt with 16 empty slots on each call, so only the slot for idx holds a
		// prefab afterwards.
		carPlayerList = new GameObject[16];

		if (DevelopmentMode) {
			string path = "Prefabs/GUI/PlayerCarsGUI/playerCar" + (idx + 1).ToString ();
			path = "AssetBundleGameBase/" + path;
			carPlayerList[idx] = Resources.Load(path, typeof(GameObject)) as GameObject;
		} else {
			// Bundle paths keep the .prefab extension, whereas Resources paths omit it. This
			// branch needs the bundle that load has stored.
			string path = "Prefabs/GUI/PlayerCarsGUI/playerCar" + (idx + 1).ToString ()+".prefab";
			carPlayerList[idx] = bundle.Load(path, typeof(GameObject)) as GameObject;
		}
	}

	public void GoToTrackScene(){

		Debug.Log ("Selected Car Active: " + SelectedCarActive);

		// Only an available car, as set by SetActiveObject, lets the player move on to track
		// selection.
		if (SelectedCarActive != 0) {
            Application.LoadLevel("GameTitleSelectionTracks");
		}
	}
	#endregion
}
