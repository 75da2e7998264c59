/*
 * Runs one race session in a Unity scene. It keeps the single live instance and listens to static
 * events from cars, pickups, checkpoints, the countdown timer and the level loader, turning them
 * into HUD updates, sounds, effects and stored stats. InitRealLevelController.OnStartRealLevel
 * opens the mission popup, and its start button calls StartRacingGame. That loads and places the
 * player and AI cars, wires touch input and audio, and runs the WaitToStart countdown, which sets
 * started and hands control to the player. While stopLoops is false, FixedUpdate and Update
 * refresh speed, music, achievements and resets, and once started is true EvalTakeOver ranks every
 * car on each physics step; reset() destroys the cars and calls StartRacingGame again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Reign;
using Reign.Core;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton race controller; Awake publishes it through Instance, and the rest of the class reads
/// and writes shared race state through the public and static fields below.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Parameterless static events; each is raised only after a null check, so having no
	/// subscribers is allowed. OnStartRace fires when the countdown ends and OnCarPlayerCreated
	/// fires after each player car is built.
	/// </summary>
	public static event StartRace OnStartRace;
	public static event CarPlayerCreated OnCarPlayerCreated;
	public static event SlowMotionCrash OnSlowMotionCrash;
	public static event FinishSlowMotionCrash OnFinishSlowMotionCrash;
	
	public bool DevelopmentMode;
	public bool DebugMode;
	/// <summary>
	/// Set from the selected mission in HandleOnStartRealLevel; Chrono enables time pickups and
	/// hides the position labels, and Race hides the timer labels.
	/// </summary>
	public Mission.Type RaceMission;
	
	/// <summary>
	/// Assigned in Awake, so any access before this object's Awake finds null and logs an error.
	/// </summary>
	private static GameController _instance = null;
	public static GameController Instance {
		get {
			// The getter still returns the null after logging, so callers reached this early will
			// fail at their next member access.
			if(_instance == null) {
				Debug.LogError("ERROR: No se puede llamar a la instancia de GameController hasta que no se haya hecho el Awake del gameobject que contiene el script de GameController. Una causa probable es que se esté llamando a GameController desde un método Awake.");
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Lets callers test for the controller without the error log that Instance writes when it is
	/// missing.
	/// </summary>
	public static bool HasInstance()
	{
		return _instance != null;
	}
	
	/// <summary>
	/// Timer state for the pickup message label: FixedUpdate adds each step's time to
	/// deltaTimeOfTextMessageBeingShown and hides the label once it passes
	/// maxTimeOfTextMessageToBeShown, which is 1 second.
	/// </summary>
	private bool enabledTextMessage = false;
	private float maxTimeOfTextMessageToBeShown = 1f;
	private float deltaTimeOfTextMessageBeingShown = 0f;
	
	[HideInInspector]
	public TextMesh textMesh;
	/// <summary>
	/// Counts terrain and AI-car impacts in this race; updateDamageProgress shows it as a
	/// percentage capped at 100, and reset() sets it back to 0.
	/// </summary>
	private int totalImpacts;
	
	[HideInInspector]
	public Quaternion initial;
	
	[Header("GUI Objects")]
	public UILabel speedVarLbl;
	public UILabel damageVarLbl;
	public UILabel lapsLbl;
	public UILabel lapsLabelText;
	public UILabel posLabelText;
	public UILabel posNumLbl;
	public UILabel counterTimerLbl;
	public UILabel counterTimerText;
	public GameObject topSpeedLbl;
	public UILabel topSpeedData;
	public UILabel perfectLapLbl;
	public UILabel DistanceLbl;
	public GameObject extendedTimeLbl;
	public UITexture WrongDirection;
	
	public GUIStyle customGuiStyle;
	
	/// <summary>
	/// Set to 0 on every started Update before the reset check, so that check only depends on
	/// ResetManager.resetStatus.
	/// </summary>
	private int resetCounterTimes = 0; 
	
	public float moreSecondsVolume = 1f;
	public float lessSecondsVolume = 1f;
	public float repairVolume = 1f;
	
	float speed;
	
	private bool SlowMotionEnabled;
	
	[Space(5)]
	public GameObject counterNumber3;
	public GameObject counterNumber2;
	public GameObject counterNumber1; 
	
	public GameObject RCCMobileController;
	public bool DriftEnabled;
	
	public Flare frontFlareLight;
	
	public SteeringWheelController steeringWheelController;
	
	public GameObject CarPlayer;
	[HideInInspector]
	public RCCCarControllerV2 RCCCarPlayerController;
	
	public string[] SongsList;
	
	public GameObject MainCamera;
	
	
	private float OldFixedDeltaTime = 0;
	
	public MapManager mapManager;
	
	public DynamicCarsAdded ListOfDinamicallyAddedCars;
	
	/// <summary>
	/// Pickup scripts taken from CountDownTimer's pickup objects in StartRacingGame.
	/// </summary>
	private TriggerMoreSecondosObject scriptTriggerMoreSeconds;
	private TriggerLessSecondosObject scriptTriggerLessSeconds;
	private TriggerRepairObject scriptTriggerRepair;
	
	public string msgtext;
	
	public GameObject resetScene; 
	
	[Header("Capture Road Objects")]
	public AudioSource moreSecondsSoundAudio;
	public AudioClip moreSeconds;
	public AudioSource lessSecondsSoundAudio;
	public AudioClip lessSeconds;
	public AudioSource repairSoundAudio;
	public AudioClip repair;
	
	[Header("FX Prefabs")]
	public GameObject[] FXPool;
	
	[HideInInspector]
	public int objectCaptured = 0;
	
	private float scaleTimer = 0;
	
	public PauseMenu scriptPauseMenuGame;
	
	private GameObject CameraObject;

    private int PoliceCarHits = 0;
	
	/// <summary>
	/// Replaced in StartRacingGame by the stored top speed of selectedCar, and topSpeedPlayer is
	/// then 15 above it, so 160 becomes 175.
	/// </summary>
	private float topSpeed = 160;
	private float topSpeedPlayer = 160;
    
	/// <summary>
	/// Game Center achievement ID for police car hits, used by initializeAchievements and
	/// metAchievementGoals.
	/// </summary>
	private string PoliceAchievementID = "grp.com.quadabex.fdhitpolicecar";
	/// <summary>
	/// Counts how long the song title has been shown; FixedUpdate hides it once this passes
	/// MaxLimitToShowMusicTitle (8 seconds).
	/// </summary>
	private float timeResetTimerMusicTitle = 0f;
	/// <summary>
	/// True from the end of the WaitToStart countdown until a reset; it gates EvalTakeOver,
	/// achievement checks and reset handling.
	/// </summary>
	public bool started = false;
	/// <summary>
	/// While true, FixedUpdate, Update and OnGUI skip their race work; StartRacingGame clears it
	/// and reset() sets it again.
	/// </summary>
	private bool stopLoops = true;
	private float topSpeedKm;
	private bool showMusicTitle = false;
	private float MaxLimitToShowMusicTitle = 8f;
	private float accelerationTimer = 0;
	private bool processing = false;
	
    public SoundController sound;
	
    public float skidmarksWidth = .275f;
	
	/// <summary>
	/// Countdown text that WaitToStart steps through "3", "2", "1" and "GO!".
	/// </summary>
	public string startStatus = "";
	/// <summary>
	/// Set true at race start and on reset, and cleared by any terrain, AI-car or police hit.
	/// </summary>
	public bool perfectLap = false;
	GameObject GUIPlayInfo;
	bool canSteer;
	bool canDrive;
	/// <summary>
	/// Zero-based index of the active car; car prefab and object names use index + 1, so index 0 is
	/// "playerCar1".
	/// </summary>
	public static int selectedCarIdx = 0;
	/// <summary>
	/// Numeric track ID parsed from the active track name in StartRacingGame, and used for results,
	/// colours and achievement IDs.
	/// </summary>
	public static int trackId;
	/// <summary>
	/// Highest rounded player speed seen so far; FixedUpdate only raises it.
	/// </summary>
	public int TopSpeedEndRace;
	/// <summary>
	/// Target values for the top-speed and police-hit achievements; 0 means there is nothing left
	/// to report this race.
	/// </summary>
	private int achievementTopSpeed;
    private int achievementPoliceHits;

    private int achievementLaps;

    private int achievementMoreSeconds;

    private int achievementRepair;
    [HideInInspector]
	public CarCheckpoint scriptCarCheckpoint;
	
	[HideInInspector]
	public LayerMask ignoreLayers = -1;
	
	/// <summary>
	/// Lap count shared by the laps label and by EvalTakeOver, which builds one ranking row per
	/// lap.
	/// </summary>
	public int MAX_LAPS = 3;
	
	public countDownTimer CountDownTimer;
	
	public GameObject RCCMainCamera;
	
	public static string selectedCar;
	
	Vector3 currentVelocity = Vector3.zero;
	
	/// <summary>
	/// Checkpoint named CheckPoint1; EvalTakeOver reads the player's current lap from its
	/// lapNumberGUI.
	/// </summary>
	private checkpoint FirstCheckPoint;
	
	public int CarInputControlMode;
	public static int totalWayPoints = 0;
	public static float powerForce = 0f;
	bool followVelocity = true;
	Vector3 lastPos = Vector3.zero;

	private static Rect leftBox = new Rect(0, 0, (Screen.width / 2), Screen.height);
    private static Vector2 leftOrigin;
    private static Vector2 rightOrigin;
    private static float dragSpeed = 2f;
    private static String side = "brake";
    [HideInInspector]
    public static bool endGame = false;
	/// <summary>
	/// Live AI car objects in spawn order; EvalTakeOver uses each list index as that car's ID, so
	/// reset() clears the list before new cars are added.
	/// </summary>
	public List<GameObject> AICarsInstantiated = new List<GameObject>();
	public GameObject[] AICars;
	
	//PERFORMANCE INCREASE:Transform is faster when it is assigned in variable in one go.
	private Transform myTransform;
	public GameObject[] playerCars;
	public static float totalExtendedTime = 0f;
	private string trackName;
	public AudioClip[] musicbg;
	public int currentSong;
	public GameObject[] timesText;
	public GameObject[] lapsText;
	
	public UILabel testLbl;
	
	/// <summary>
	/// Set by EvalTakeOver when the player's waypoint index wraps back to a lower value before the
	/// finish line is crossed, so the player counts as one lap further on;
	/// HandleOnFinishLineCrossed clears it.
	/// </summary>
	private bool _waitingToCrossFinishLine;
	
	/// <summary>
	/// Practice mode as a string, "1" or "0"; comparisons elsewhere use the string form.
	/// </summary>
	public static string practiseMode = "0";
	
	public GameObject BodyOfCurrentCar;
	public GameObject BodyCarTunning;
	public GameObject[] WheelsTunning;
	/// <summary>
	/// Every static event subscribed here is removed in OnDisable; static events hold on to their
	/// handlers, so the two lists must stay matched or a disabled or destroyed controller would
	/// still be called.
	/// </summary>
	void OnEnable()
	{
		
		RCCCarControllerV2.OnCarCollision += OnCarHit;
		RCCCarControllerV2.OnCarGearChange += OnCarShiftGear;
		
		CarAdditionalController.OnEnableWrongDirection += HandleOnEnableWrongDirection;
		CarAdditionalController.OnDisableWrongDirection += HandleOnDisableWrongDirection;
		CarAdditionalController.OnPoliceCarHit += HandleOnPoliceCarHit;
		CarAdditionalController.OnCarHitTerrainOrAICars += HandleOnCarHitTerrainOrAICars;
		
		TriggerLessSecondosObject.OnLessSecondsCaptured += HandleOnLessSecondsCaptured;
		TriggerMoreSecondosObject.OnMoreSecondsCaptured += HandleOnMoreSecondsCaptured;
		TriggerRepairObject.OnRepairObjectCaptured += HandleOnRepairObjectCaptured;
		
		countDownTimer.OnEndTimeGame += HandleOnEndTimeGame;
		
		InitRealLevelController.OnStartRealLevel += HandleOnStartRealLevel;
		
		AICarV2.OnAICarDestroyed += HandleOnAICarDestroyed;
		AICarV2.OnAICarPoliceDestroyed += HandleOnAICarPoliceDestroyed;
		
		checkpoint.OnFinishLineCrossed += HandleOnFinishLineCrossed;
		
		MissionInfoPopupController.OnStartRaceClicked += HandleOnStartRaceClicked;
	}
	
	
	/// <summary>
	/// The mission popup's start button starts the race through the same path that DebugMode uses
	/// in Start.
	/// </summary>
	void HandleOnStartRaceClicked ()
	{
		StartRacingGame();
	}
	
	void HandleOnAICarPoliceDestroyed ()
	{
	}
	
	void HandleOnAICarDestroyed ()
	{
	}
	
	/// <summary>
	/// Restarts the player's waypoint tracking at 0 to 1 after the finish line, so EvalTakeOver no
	/// longer sees a wrap and stops adding the extra lap.
	/// </summary>
	void HandleOnFinishLineCrossed ()
	{
		CarPlayer.GetComponent<CarAdditionalController>().oldCurrentWaypoint=0;
		CarPlayer.GetComponent<CarAdditionalController>().currentWaypoint = 1;
		_waitingToCrossFinishLine = false;
	}
	
	void OnDisable()
	{
		RCCCarControllerV2.OnCarCollision -= OnCarHit;
		RCCCarControllerV2.OnCarGearChange -= OnCarShiftGear;
		
		CarAdditionalController.OnEnableWrongDirection -= HandleOnEnableWrongDirection;
		CarAdditionalController.OnDisableWrongDirection -= HandleOnDisableWrongDirection;
		
		CarAdditionalController.OnPoliceCarHit -= HandleOnPoliceCarHit;
		CarAdditionalController.OnCarHitTerrainOrAICars -= HandleOnCarHitTerrainOrAICars;
		
		TriggerLessSecondosObject.OnLessSecondsCaptured -= HandleOnLessSecondsCaptured;
		TriggerMoreSecondosObject.OnMoreSecondsCaptured -= HandleOnMoreSecondsCaptured;
		TriggerRepairObject.OnRepairObjectCaptured -= HandleOnRepairObjectCaptured;
		
		countDownTimer.OnEndTimeGame -= HandleOnEndTimeGame;
		
		InitRealLevelController.OnStartRealLevel -= HandleOnStartRealLevel;
		
		AICarV2.OnAICarDestroyed -= HandleOnAICarDestroyed;
		AICarV2.OnAICarPoliceDestroyed -= HandleOnAICarPoliceDestroyed;
		
		checkpoint.OnFinishLineCrossed -= HandleOnFinishLineCrossed;
		
		MissionInfoPopupController.OnStartRaceClicked -= HandleOnStartRaceClicked;
	}
	
	/// <summary>
	/// Runs when the real level has loaded: it reads practice mode and mission type from PlayerData
	/// and Missions, hides the HUD labels that the mission does not use, and then opens the mission
	/// popup, which leads to StartRacingGame.
	/// </summary>
	void HandleOnStartRealLevel (){
		practiseMode = (PlayerData.Instance.practiceMode) ? "1" : "0";
		
		RaceMission = Missions.Instance.getMission(PlayerData.Instance.missionSelected).type;
		
		Debug.Log("Practise Mode:" + practiseMode);
		
		// In practice mode both position and timer labels stay visible; mission types other than
		// Chrono and Race also hide nothing.
		if(practiseMode == "0")
		{
			switch(RaceMission)
			{
				case Mission.Type.Chrono:
					posNumLbl.enabled = false;
					posLabelText.enabled = false;
					break;
				case Mission.Type.Race:				
					counterTimerLbl.enabled = false;
					counterTimerText.enabled = false;
					break;
			}
		}
		
		MissionInfoPopupController.Instance.show();
	}
	
	/// <summary>
	/// When time runs out the player car stops taking input; the rest of the race keeps running.
	/// </summary>
	void HandleOnEndTimeGame ()
	{
		RCCCarPlayerController.canControl = false;
	}
	
	/// <summary>
	/// Repair pickups give their effect in every mode, while the time pickups below only do so in
	/// Chrono missions.
	/// </summary>
	void HandleOnRepairObjectCaptured ()
	{
		StartCoroutine(showTextObjectCaptured());
	}
	
	void HandleOnMoreSecondsCaptured ()
	{
		if(RaceMission == Mission.Type.Chrono)
		{
			StartCoroutine(showTextObjectCaptured());
		}
	}
	
	void HandleOnLessSecondsCaptured ()
	{
		if(RaceMission == Mission.Type.Chrono)
		{
			StartCoroutine(showTextObjectCaptured());
		}
	}

    /// <summary>
    /// Any terrain or AI-car hit ends the perfect lap and adds one impact to the damage label;
    /// spark effects appear only when the other object is on the "AICars" layer.
    /// </summary>
    void HandleOnCarHitTerrainOrAICars (Collision coll)
    {

		Debug.Log("Colision con :" + coll.gameObject.tag);
		perfectLap = false;
		totalImpacts++;
		updateDamageProgress();
		if (coll.gameObject.layer == LayerMask.NameToLayer("AICars"))
		{
			StartCoroutine(InstantiateFX(coll, 0));
		}
        
    }
	
	/// <summary>
	/// Police hits are counted separately for the police achievement and always spawn effects, but
	/// they do not add to the damage count.
	/// </summary>
	void HandleOnPoliceCarHit (Collision coll)
	{
		Debug.Log("Colision con :" + coll.gameObject.name);
        PoliceCarHits++;
		perfectLap = false;
        StartCoroutine(InstantiateFX(coll, 0));
	}
	
	/// <summary>
	/// Finds tuning meshes by tag across the whole scene, so any object tagged BodyMeshRender or
	/// WheelMeshRender is picked up, not only the player's; the colour controllers then load the
	/// stored colours for the selected car.
	/// </summary>
	void SetTunningParts()
	{
		BodyCarTunning = GameObject.FindGameObjectWithTag ("BodyMeshRender");
		WheelsTunning = GameObject.FindGameObjectsWithTag ("WheelMeshRender");
				
		BodyCarColorControllerInRace.Instance.GetCarColorStored(selectedCarIdx);
		WheelsColorControllerInRace.Instance.GetCarColorStored(selectedCarIdx);
		
		
		if (BodyCarTunning != null) {
			Debug.Log ("Body Car Tunning Found");		
		}
		Debug.Log ("Body Wheels Count: "+WheelsTunning.Length);
		
	}
	
	void SlowMotionCrashAI(Collision coll)
	{
	}
	
	IEnumerator RestoreTimeScale(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (OnFinishSlowMotionCrash != null)
		{
			OnFinishSlowMotionCrash();
		}
		
        SlowMotionEnabled = false;
        RCCMainCamera.GetComponent<RCCCarCamera>().distance = CarPlayer.GetComponent<RCCCarCameraConfig>().distance;
        
    }
	
	/// <summary>
	/// Spawns FXPool[idx] at the collision contact points, one per frame, and stops after the
	/// third: particles reaches 3 and the check breaks the loop. A collision with two contacts
	/// spawns two effects.
	/// </summary>
	IEnumerator InstantiateFX(Collision coll, int idx)
	{
		int particles = 0;
        foreach (ContactPoint contact in coll.contacts)
        {
			Instantiate(FXPool[idx], contact.point, Quaternion.identity);
			particles++;
			yield return new WaitForEndOfFrame();
			if (particles > 2)
			{
				break;
			}

        }
    }

    void HandleOnDisableWrongDirection()
    {
        WrongDirection.enabled = false;
    }

    void HandleOnEnableWrongDirection()
    {
        WrongDirection.enabled = true;
    }

	void OnCarHit(GameObject car, GameObject collision)
	{
		// INSERT YOUR CODES -----> When the player car hit something. You can check the collision game object with: if(collision.tag == "TagName").
		
	}

	void OnCarShiftGear()
	{
		// INSERT YOUR CODES -----> When the player shifts gear.
	}

    /// <summary>
    /// Wires the on-screen control panel under RCCMobileController that matches the mode and turns
    /// it on. Each mode looks up its buttons by child path, so renaming a child in the prefab
    /// breaks that mode at run time. RCCCarPlayerController must already be set, so this runs after
    /// initCarPlayer.
    /// </summary>
    void enableInputControlMode(JoystickManager.JoystickModes inputControllerMode)
    {
        RCCCarPlayerController.mobileController = true;
        switch (inputControllerMode)
        {
            // Accelerometer mode steers by tilting the device, so only a brake button is taken
            // from its panel.
            case JoystickManager.JoystickModes.Accelerometer:
                RCCMobileController.transform.FindChild("AccelerometerControl").gameObject.SetActive(true);
                RCCCarPlayerController.useAccelerometerForSteer = true;
				RCCCarPlayerController.steeringWheelControl = false;
                RCCCarPlayerController.brakePedal = RCCMobileController.transform.FindChild("AccelerometerControl/BrakeButton").GetComponent<RCCNGUIController>();
                break;
            // The two steering-wheel modes differ only in which panel (right or left) they use for
            // the wheel, brake and accelerator.
            case JoystickManager.JoystickModes.SteeringWheelR:
                RCCCarPlayerController.useAccelerometerForSteer = false;
				RCCCarPlayerController.steeringWheelControl = true;
                steeringWheelController = RCCMobileController.transform.FindChild("SteeringWheelControlR/SteeringWheel").GetComponent<SteeringWheelController>();
                RCCCarPlayerController.NGUISteeringWheelController = steeringWheelController;
                RCCCarPlayerController.brakePedal = RCCMobileController.transform.FindChild("SteeringWheelControlR/Brake").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.gasPedal = RCCMobileController.transform.FindChild("SteeringWheelControlR/Accelerator").GetComponent<RCCNGUIController>();
                RCCMobileController.transform.FindChild("SteeringWheelControlR").gameObject.SetActive(true);
                break;
            case JoystickManager.JoystickModes.SteeringWheelL:
                RCCCarPlayerController.useAccelerometerForSteer = false;
				RCCCarPlayerController.steeringWheelControl = true;
                steeringWheelController = RCCMobileController.transform.FindChild("SteeringWheelControlL/SteeringWheel").GetComponent<SteeringWheelController>();
                RCCCarPlayerController.NGUISteeringWheelController = steeringWheelController;
                RCCCarPlayerController.brakePedal = RCCMobileController.transform.FindChild("SteeringWheelControlL/Brake").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.gasPedal = RCCMobileController.transform.FindChild("SteeringWheelControlL/Accelerator").GetComponent<RCCNGUIController>();
                RCCMobileController.transform.FindChild("SteeringWheelControlL").gameObject.SetActive(true);
                break;
            // Digital modes steer with left and right arrow buttons instead of a wheel or tilt.
            case JoystickManager.JoystickModes.DigitalLeft:
                RCCCarPlayerController.useAccelerometerForSteer = false;
				RCCCarPlayerController.steeringWheelControl = false;
                RCCCarPlayerController.brakePedal = RCCMobileController.transform.FindChild("Digital Left/Brake").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.gasPedal = RCCMobileController.transform.FindChild("Digital Left/Accelerator").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.leftArrow = RCCMobileController.transform.FindChild("Digital Left/Left").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.rightArrow = RCCMobileController.transform.FindChild("Digital Left/Right").GetComponent<RCCNGUIController>();
                RCCMobileController.transform.FindChild("Digital Left").gameObject.SetActive(true);
                break;
            case JoystickManager.JoystickModes.DigitalRight:
                RCCCarPlayerController.useAccelerometerForSteer = false;
				RCCCarPlayerController.steeringWheelControl = false;
                RCCCarPlayerController.brakePedal = RCCMobileController.transform.FindChild("Digital Right/Brake").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.gasPedal = RCCMobileController.transform.FindChild("Digital Right/Accelerator").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.leftArrow = RCCMobileController.transform.FindChild("Digital Right/Left").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.rightArrow = RCCMobileController.transform.FindChild("Digital Right/Right").GetComponent<RCCNGUIController>();
                RCCMobileController.transform.FindChild("Digital Right").gameObject.SetActive(true);
                break;
            case JoystickManager.JoystickModes.DigitalFull:
                RCCCarPlayerController.useAccelerometerForSteer = false;
				RCCCarPlayerController.steeringWheelControl = false;
                RCCCarPlayerController.leftArrow = RCCMobileController.transform.FindChild("Full Digital/Left").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.rightArrow = RCCMobileController.transform.FindChild("Full Digital/Right").GetComponent<RCCNGUIController>();
                RCCCarPlayerController.brakePedal = RCCMobileController.transform.FindChild("Full Digital/Brake").GetComponent<RCCNGUIController>();
                RCCMobileController.transform.FindChild("Full Digital").gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Turns off every control panel and clears the pedal and arrow references, so the car has no
    /// on-screen input until enableInputControlMode wires a mode again.
    /// </summary>
    void disableAllInputControlModes()
    {
        RCCMobileController.transform.FindChild("AccelerometerControl").gameObject.SetActive(false);
        RCCMobileController.transform.FindChild("SteeringWheelControlR").gameObject.SetActive(false);
        RCCMobileController.transform.FindChild("SteeringWheelControlL").gameObject.SetActive(false);
        RCCMobileController.transform.FindChild("Digital Left").gameObject.SetActive(false);
        RCCMobileController.transform.FindChild("Digital Right").gameObject.SetActive(false);
        RCCMobileController.transform.FindChild("Full Digital").gameObject.SetActive(false);

        RCCCarPlayerController.brakePedal = null;
        RCCCarPlayerController.gasPedal = null;
        RCCCarPlayerController.leftArrow = null;
        RCCCarPlayerController.rightArrow = null;
    }

    /// <summary>
    /// Restarts the race in place: it stops the race loops, resets stored stats and the HUD,
    /// destroys the player and AI cars, restarts the countdown timer and weather, and calls
    /// StartRacingGame to build fresh cars and run a new countdown.
    /// </summary>
    public IEnumerator reset()
    {
        started = false;
        stopLoops = true;

        // Picks a new song and reloads achievement targets before the stored stats are cleared.
        setupCarAndRace();

        InitResultsForRaceStats();
		
		for(int i=0;i<timesText.Length;i++)
		{
			textMesh = timesText[i].GetComponent<TextMesh>();
			textMesh.text = "1";			
		}

        Destroy(CarPlayer);
		
		// Destroys one AI car per frame; the list is cleared only after the loop, so
		// AICarsInstantiated never holds cars from two races once StartRacingGame adds the new
		// ones.
		for(int i=0;i<AICarsInstantiated.Count;i++)
		{
			Destroy(AICarsInstantiated[i]);	
			yield return new WaitForEndOfFrame();	
		}
		AICarsInstantiated.Clear();

        damageVarLbl.text = "0 %";
        topSpeedLbl.GetComponent<UILabel>().text = "0";

        lapsLbl.text = "1 / " + MAX_LAPS;

        perfectLap = true;
        totalImpacts = 0;
        yield return new WaitForEndOfFrame();
        
        // Countdown timer restart comes after the HUD reset and before the new cars are created.
        CountDownTimer.StartCountDownTimer();

        stopLoops = true;
		WeatherController.Instance.ResetWeather();
		StartRacingGame();
		yield return new WaitForEndOfFrame();
    }
	
	/// <summary>
	/// Waits the given number of seconds and then spawns the AI cars.
	/// </summary>
	IEnumerator initAICarsDelayed(float time)
	{
		yield return new WaitForSeconds(time);
		initAICars();
	}
	
    /// <summary>
    /// Writes fresh per-race values to the config store: zero collisions and pickup counts, and a
    /// default current result carrying the stored ranking position.
    /// </summary>
    void InitResultsForRaceStats()
    {
        string userRanking = DataManagerController.Instance.queryConfig.getConfigValue("rankingPosition");

        DataManagerController.Instance.queryConfig.updateConfigValue("lastCollisionsGame", "0");
        DataManagerController.Instance.queryResults.updateCurrentResults(trackId, "60", 0, 0, userRanking,0, 0);	//Se guarda un risultato di default (1 minute) per indicare che la corsa è stata completata.
            
        DataManagerController.Instance.queryConfig.updateConfigValue("extraLessSeconds", "0");
        DataManagerController.Instance.queryConfig.updateConfigValue("extraMoreSeconds", "0");
        DataManagerController.Instance.queryConfig.updateConfigValue("extraRepair", "0");
        DataManagerController.Instance.queryConfig.updateConfigValue("perfectLaps", "0");
    }

    /// <summary>
    /// Publishing the instance here is what makes Instance usable; code in other objects' Awake may
    /// run before this one.
    /// </summary>
    void Awake()
    {
		_instance = this;
    }
	
    void Start()
    {
		// Caps rendering at 60 frames per second. DevelopmentMode can only be switched on here,
		// which makes car prefabs load from Resources instead of the level's asset bundle.
		Application.targetFrameRate = 60;
   		
		
		if(InitRealLevelController.Instance.DevelopmentMode)
		{
			DevelopmentMode = true;	
		}
		
		// DebugMode starts the race right away, without waiting for the level loader and mission
		// popup.
		if(DebugMode)
		{
			StartRacingGame();
		}
    }
	
	/// <summary>
	/// Builds a race. The order matters: cars are created before the camera and input are wired,
	/// because both need CarPlayer and RCCCarPlayerController, and trackId is parsed before car
	/// colours and setupCarAndRace, which use it for colours and achievement IDs.
	/// </summary>
	void StartRacingGame ()
	{
		SettingsController.setVolume(SettingsController.getVolume());
		
		// Analytics view and timing names depend on the mode: the circuit for a quick race, the
		// mission number otherwise.
		if(PlayerData.Instance.practiceMode) {
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendView("Quick Race " + PlayerData.Instance.circuitSelected);
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendTiming("QuickRace " + PlayerData.Instance.circuitSelected + " Started",(long)Time.time);
		} else {
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendView("Mission " + PlayerData.Instance.missionSelected);
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendTiming("Mission " + PlayerData.Instance.missionSelected + " Started",(long)Time.time);
		}
		
		extendedTimeLbl.GetComponent<UILabel>().enabled = false;
		
        // Stops the screen from sleeping during the race.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        myTransform = transform;		
		
		// Index of the active car from the car store; selectedCar becomes its "playerCar" name,
		// index 2 giving "playerCar3".
		selectedCarIdx = DataManagerController.Instance.queryCars.getActiveCar();
		Debug.Log("Active Car: "+selectedCarIdx);
		selectedCar = "playerCar" + (selectedCarIdx+1).ToString();

		// AI cars are only spawned on maps that have a default waypoint container, which they use
		// as their takeover path.
		if(mapManager.defaultWaypointContainer != null)		
		{
			initAICars();
		}

		initCarPlayer();

		// The active track name loses its "track" text and the rest is parsed as the ID, so
		// "track7" gives trackId 7; any other leftover text makes int.Parse throw.
		trackName = DataManagerController.Instance.queryTracks.getActiveTrack();
		Debug.Log("Active Track: "+trackName);
		trackName = trackName.Replace("track",string.Empty);
		trackId = int.Parse(trackName);

        RCCCarPlayerController.headLightsOn = false;

		//VALIDADO: Colocando Cámara sobre el CarPlayer.
        RCCMainCamera.GetComponent<RCCCarCamera>().playerCar = CarPlayer.transform;
        RCCMainCamera.GetComponent<RCCCarCamera>().enabled = true;
        GUIPlayInfo = GameObject.Find("/GUIPlayInfo/");
		
        // The stored input mode (0 if none was saved) is cast straight to a joystick mode, so the
        // saved number must match the enum order.
        CarInputControlMode = PlayerPrefs.GetInt("PlayerInputControlMode", 0);
        enableInputControlMode((JoystickManager.JoystickModes)CarInputControlMode);
		
        // Each pickup sound gets its own AudioSource, added when none is set, with looping off and
        // volume 0 until the volumes are raised to 1 further down.
        sound = transform.GetComponent<SoundController>();
		if (moreSecondsSoundAudio == null) moreSecondsSoundAudio = gameObject.AddComponent<AudioSource>();
		moreSecondsSoundAudio.clip = moreSeconds;
		moreSecondsSoundAudio.loop = false;
		moreSecondsSoundAudio.volume = 0;
		moreSecondsSoundAudio.playOnAwake = true;
		moreSecondsSoundAudio.Stop();
		moreSecondsSoundAudio.rolloffMode = AudioRolloffMode.Logarithmic;
		
		if (lessSecondsSoundAudio == null) lessSecondsSoundAudio = gameObject.AddComponent<AudioSource>();
		lessSecondsSoundAudio.clip = lessSeconds;
		lessSecondsSoundAudio.loop = false;
		lessSecondsSoundAudio.volume = 0;
		lessSecondsSoundAudio.playOnAwake = true;
		lessSecondsSoundAudio.Stop();
		lessSecondsSoundAudio.rolloffMode = AudioRolloffMode.Logarithmic;
		
		if (repairSoundAudio == null) repairSoundAudio = gameObject.AddComponent<AudioSource>();
		repairSoundAudio.clip = repair;
		repairSoundAudio.loop = false;
		repairSoundAudio.volume = 0;
		repairSoundAudio.playOnAwake = true;
		repairSoundAudio.Stop();
		repairSoundAudio.rolloffMode = AudioRolloffMode.Logarithmic;
		
		// Looks up the first checkpoint by its scene path, which EvalTakeOver relies on to read
		// the player's lap.
		FirstCheckPoint = GameObject.Find("/Checkpoints/CheckPoint1").GetComponent<checkpoint>();
		
		InitResultsForRaceStats();
		
		GetComponent<SetCarColorInRace>().setCarColorsAndTextures(selectedCarIdx, trackId);
		Debug.Log(":: PRACTICE MODE: " + practiseMode);
		endGame = false;
		// Picks a random starting song index; setupCarAndRace calls ShakeSong, which moves it one
		// step on before the first track plays.
		currentSong = Random.Range(0, musicbg.Length);
		scriptTriggerMoreSeconds = CountDownTimer.MoreSecondsObject.GetComponent<TriggerMoreSecondosObject>();
		scriptTriggerLessSeconds = CountDownTimer.LessSecondsObject.GetComponent<TriggerLessSecondosObject>();
		scriptTriggerRepair = CountDownTimer.RepairObject.GetComponent<TriggerRepairObject>();
		lessSecondsSoundAudio.volume = 1f;
		repairSoundAudio.volume = 1f;
		moreSecondsSoundAudio.volume = 1f;
		accelerationTimer = Time.time;
		PoliceCarHits = 0;
		CameraObject = MainCamera;
        perfectLap = true;
		
        // Fetched by car name, so selectedCar has to be set before this point.
        topSpeed = DataManagerController.Instance.queryCars.getTopSpeed(selectedCar);

        topSpeedPlayer = topSpeed + 15;
        topSpeedData = topSpeedLbl.GetComponent<UILabel>();
		
        // Clearing stopLoops turns on the FixedUpdate, Update and OnGUI loops before the countdown
        // starts; started stays false until WaitToStart ends.
        stopLoops = false;
		setupCarAndRace ();
        StartCoroutine(WaitToStart());
	
	}
	
	/// <summary>
	/// Spawns one AI car for each entry in the scene's AICarsManager list. Entries are one-based
	/// prefab numbers, so entry 3 loads "AICar3" into slot AICars[2] and only the values 1 to 16
	/// fit. Start position and lane for each car come from the same index in the manager's
	/// StartPositions and WaypointContainer arrays.
	/// </summary>
	void initAICars()
	{
		AICars = new GameObject[16];
		
		AICarsManager scriptAICarsManager = GameObject.Find("/LogicData/AICars").GetComponent<AICarsManager>();
		for(int i=0;i<scriptAICarsManager.AICarsList.Length;i++)
		{
			LoadCarAIResources(scriptAICarsManager.AICarsList[i]);
			GameObject item = Instantiate (AICars[scriptAICarsManager.AICarsList[i]-1]) as GameObject;
			// AI engine and speed values come from the player's selected car index, not from the
			// AI car.
			item.GetComponent<RCCCarControllerV2>().minEngineRPM =DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.minrpm);
			item.GetComponent<RCCCarControllerV2>().maxEngineRPM =DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.rpm);
			item.GetComponent<RCCCarControllerV2>().engineTorque = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.torque);
			item.GetComponent<RCCCarControllerV2>().gearShiftRate = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.gearshiftrate);
			// AI top speed is 10% below the car's game top speed: 200 gives 200 − 20 = 180.
			item.GetComponent<RCCCarControllerV2>().maxspeed = (DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.gametopspeed) - (0.1f * DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.gametopspeed) )); 
			item.GetComponent<RCCCarControllerV2>()._wheelTypeChoise = (RCCCarControllerV2.WheelType) DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.traction);
			
			// Sets brake to maxspeed plus 33% of it: a maxspeed of 200 gives 200 + 66 = 266.
			item.GetComponent<RCCCarControllerV2>().brake = item.GetComponent<RCCCarControllerV2>().maxspeed + (item.GetComponent<RCCCarControllerV2>().maxspeed * 33 / 100) ;
            
            	
			AICarsInstantiated.Add(item);
			// New AI cars start kinematic and AI-controlled at their grid position.
			item.rigidbody.isKinematic = true;
			item.GetComponent<RCCCarControllerV2>().AIController = true;
			
		    item.transform.position = scriptAICarsManager.StartPositions[i].position;
			item.transform.rotation = scriptAICarsManager.StartPositions[i].rotation;
            setAICarWaypointContainer(item, scriptAICarsManager.WaypointContainer[i]);
            item.GetComponent<AICarV2>().resetScene = resetScene;
			
		}
	}
	
	/// <summary>
	/// Unloads unused assets and then loads one player car prefab into a new 16-slot array, so idx
	/// must be 0 to 15 and only that slot is filled. Development mode loads from Resources under
	/// AssetBundleGameBase without a file extension; otherwise it loads the ".prefab" path from the
	/// level's asset bundle.
	/// </summary>
	public void LoadCarPlayerResources(int idx)
	{
		Resources.UnloadUnusedAssets();
		
		playerCars = new GameObject[16];
		
		if(DevelopmentMode)
		{
			string carResourceFileName = "Prefabs/GamePlay/PlayerCars/playerCar" + (idx+1).ToString();
			carResourceFileName  = "AssetBundleGameBase/" + carResourceFileName;
			playerCars[idx] = Resources.Load(carResourceFileName,typeof(GameObject)) as GameObject;
		}
		else
		{
			string carResourceFileName = "Prefabs/GamePlay/PlayerCars/playerCar" + (idx+1).ToString() +".prefab";
			playerCars[idx] = InitRealLevelController.Instance.bundle.Load(carResourceFileName,typeof(GameObject)) as GameObject;
		}
		
	}
	
	/// <summary>
	/// Same loading scheme as the player car, except that idx is one-based: idx 1 loads "AICar1"
	/// into AICars[0]. AICars must already be allocated, which initAICars does.
	/// </summary>
	public void LoadCarAIResources(int idx)
	{
		Resources.UnloadUnusedAssets();
		if(DevelopmentMode)
		{
			string carResourceFileName = "Prefabs/GamePlay/AICars/AICar" + idx.ToString();
			carResourceFileName  = "AssetBundleGameBase/" + carResourceFileName;
			AICars[idx-1] = Resources.Load(carResourceFileName,typeof(GameObject)) as GameObject;
		}
		else
		{
			string carResourceFileName = "Prefabs/GamePlay/AICars/AICar" + idx.ToString() +".prefab";
			AICars[idx-1] = InitRealLevelController.Instance.bundle.Load(carResourceFileName,typeof(GameObject)) as GameObject;
		}
	}
	
	/// <summary>
	/// Gives the AI car the lane path chosen for its grid slot; any other value leaves its lane
	/// path as it was. The takeover path is always the map's default container.
	/// </summary>
	void setAICarWaypointContainer(GameObject AICar, AICarsManager.WaypointContainerPosition waypointContainer)
	{
		switch(waypointContainer)
		{
		case AICarsManager.WaypointContainerPosition.Left:
			
			AICar.GetComponent<AICarV2>().waypointContainer =  mapManager.waypointContainerLeft;
			break;
        case AICarsManager.WaypointContainerPosition.Middle:
			
			AICar.GetComponent<AICarV2>().waypointContainer =  mapManager.waypointContainerMiddle;
			break;
		case AICarsManager.WaypointContainerPosition.Right:
			
			AICar.GetComponent<AICarV2>().waypointContainer =  mapManager.waypointContainerRight;
			break;
		default:
			
			break;
		}
		
		AICar.GetComponent<AICarV2>().waypointContainerTakeover = mapManager.defaultWaypointContainer;
	}
	
	/// <summary>
	/// Instantiates the selected car, copies its stored engine and speed values, places it at the
	/// map's StartPoint child, and fills its checkpoint list. Input stays off until WaitToStart
	/// finishes.
	/// </summary>
	void initCarPlayer()
	{
		LoadCarPlayerResources(selectedCarIdx);
		
		CarPlayer = Instantiate (playerCars[selectedCarIdx]) as GameObject;
		CarPlayer.name = "playerCar"+(selectedCarIdx+1).ToString();

		CarPlayer.GetComponent<RCCCarControllerV2> ().canControl = false;
		CarPlayer.GetComponent<RCCCarControllerV2> ().minEngineRPM = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.minrpm);
		CarPlayer.GetComponent<RCCCarControllerV2> ().maxEngineRPM = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.rpm);
		CarPlayer.GetComponent<RCCCarControllerV2> ().engineTorque = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.torque);
		CarPlayer.GetComponent<RCCCarControllerV2> ().gearShiftRate = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.gearshiftrate);
		CarPlayer.GetComponent<RCCCarControllerV2> ().maxspeed = DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.gametopspeed);
		CarPlayer.GetComponent<RCCCarControllerV2> ()._wheelTypeChoise = (RCCCarControllerV2.WheelType) DataManagerController.Instance.queryCars.getValueCarInfo(selectedCarIdx,QueryCars.infotype.traction);
		// Player brake uses the same rule as the AI cars, maxspeed plus 33%.
		CarPlayer.GetComponent<RCCCarControllerV2> ().brake = CarPlayer.GetComponent<RCCCarControllerV2>().maxspeed + (CarPlayer.GetComponent<RCCCarControllerV2>().maxspeed * 33 / 100) ;
			
		CarPlayer.transform.position = mapManager.gameObject.transform.FindChild ("StartPoint").position;
		CarPlayer.transform.rotation = mapManager.gameObject.transform.FindChild ("StartPoint").rotation;


		// Checkpoints are found by name from CheckPoint1 up to the child count of /Checkpoints, so
		// they must be numbered without gaps or Find returns null and the line throws.
		int totalCheckPoints = GameObject.Find ("/Checkpoints").transform.childCount;
		Debug.Log ("Total Check Points: " + totalCheckPoints);
		CarPlayer.GetComponent<CarCheckpoint> ().checkPointArray = new Transform[totalCheckPoints];
		CarPlayer.GetComponent<CarCheckpoint> ().CheckPointsPassed  = new bool[totalCheckPoints];
		for (int i=0; i<totalCheckPoints; i++) {
			CarPlayer.GetComponent<CarCheckpoint> ().checkPointArray [i] = GameObject.Find ("/Checkpoints/CheckPoint" + (i + 1)).transform;
		}

		CarPlayer.GetComponent<CarCheckpoint> ().CheckPointsPassed = new bool[totalCheckPoints];
		
		// Points the in-car camera toggle at this car's CameraInCar and body children, replacing
		// references to any earlier car.
		GetComponent<CameraInCarToggle> ().CameraInCarReference = new GameObject[1];
		GetComponent<CameraInCarToggle> ().CameraInCarReference[0] = CarPlayer.transform.FindChild ("CameraInCar").gameObject;
		GetComponent<CameraInCarToggle> ().BodyCar = new GameObject[1];		
		GetComponent<CameraInCarToggle> ().BodyCar[0] = CarPlayer.transform.FindChild ("body").gameObject;

		SetTunningParts ();

        // Listeners run before RCCCarPlayerController and scriptCarCheckpoint are updated below,
        // so at that moment those two fields still refer to the previous car.
        if (OnCarPlayerCreated != null)
        {
            OnCarPlayerCreated();
        }

		RCCCarPlayerController = CarPlayer.GetComponent<RCCCarControllerV2> ();
		scriptCarCheckpoint = CarPlayer.GetComponent<CarCheckpoint>();
	}

    /// <summary>
    /// Per-race setup shared by StartRacingGame and reset(): it changes song, loads achievement
    /// targets and clears the "achievement earned this race" flag.
    /// </summary>
    void setupCarAndRace()
    {

        ShakeSong();

		initializeAchievements();
        DataManagerController.Instance.queryConfig.updateConfigValue("AchievementsInRace", "0");
    }

	/// <summary>
	/// Loads this race's achievement targets. The top-speed achievement ID is built from track, car
	/// and "topspeed"; an already achieved entry sets the target to 0, which turns the check off.
	/// If no top-speed entry exists, the previous target stays.
	/// </summary>
	void initializeAchievements()
	{	
		Debug.Log("Solicitando informacion del achievement: "+DataManagerController.Instance.queryAchievements.buildAchievementIDString(trackId, selectedCarIdx, "topspeed"));
		
		Achievements achievement = DataManagerController.Instance.queryAchievements.getAchievementData(DataManagerController.Instance.queryAchievements.buildAchievementIDString(trackId, selectedCarIdx, "topspeed"));
		
		if (achievement != null)
		{
			if(!achievement.achieved)
			{
				Debug.Log("Ajustando el achievement TopSpeed al valor: "+achievement.value);
				achievementTopSpeed = achievement.value;
			}
			else
			{
				achievementTopSpeed = 0;	
			}
		}
		
		Achievements policeAchievement = DataManagerController.Instance.queryAchievements.getAchievementData(PoliceAchievementID);
		
		if (policeAchievement != null)
		{
            // An achieved police achievement, or a missing one, leaves target 0.
            achievementPoliceHits = policeAchievement.achieved ? 0 : policeAchievement.value;
		}
        else
        {
            achievementPoliceHits = 0;
        }
	}
	
	/// <summary>
	/// Called from Update during a running non-practice race. Each goal is reported at most once,
	/// since its target is set to 0 as soon as the report starts.
	/// </summary>
	void metAchievementGoals()
    {
		#region Top Speed Achievement
		// Compares the rounded current speed with the target: a target of 180 is met at any speed
		// of 179.5 or more.
		if (achievementTopSpeed != 0 && Mathf.RoundToInt(RCCCarPlayerController.speed) >= achievementTopSpeed)
        {
			Debug.Log("Se cumple el achievement. Actualizando datos en tabla");
			
			StartCoroutine(reportGameCenterAchievement(DataManagerController.Instance.queryAchievements.buildAchievementIDString(trackId, selectedCarIdx, "topspeed"), 100));
			
			achievementTopSpeed = 0;
        }
		#endregion
			
        #region Police Achievement
        // The police goal needs strictly more hits than the target, so a target of 5 is met on the
        // sixth hit.
        if (achievementPoliceHits != 0 && PoliceCarHits > achievementPoliceHits)
        {
            StartCoroutine(reportGameCenterAchievement(PoliceAchievementID, 100));
            
            achievementPoliceHits = 0;
        }
        #endregion
        
    }
	
	/// <summary>
	/// Waits at least one frame, then reports progress for an authenticated local user. Local
	/// success handling runs later in the callback: it stores the achievement as achieved, sets
	/// AchievementsInRace to "1" and plays the camera's sound. Unauthenticated users only get a log
	/// entry.
	/// </summary>
	IEnumerator reportGameCenterAchievement(string achievementid, float valueAchieved)
	{	
		yield return new WaitForSeconds(0);
		if (Social.localUser.authenticated) {
				
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);
				
			Social.ReportProgress(achievementid, valueAchieved, (result) => {
				
					if(result)
					{
						DataManagerController.Instance.queryAchievements.setAchievementAchieved(achievementid, Mathf.RoundToInt( valueAchieved ));
						DataManagerController.Instance.queryConfig.updateConfigValue("AchievementsInRace", "1");
						CameraObject.GetComponent<AudioSource>().Play();
						Debug.Log("Reported OK");

					}
					else
					{
						Debug.Log("Reported NOK");
					}
				});
				
		} else {
			Debug.Log ("User not authenticated");
		}
	}
	
	/// <summary>
	/// Speed label, pickup message timer, music title timer, song restart and top-speed tracking
	/// run only while stopLoops is false; the ranking runs whenever started is true.
	/// </summary>
	void FixedUpdate()
    {		
			
		if(!stopLoops)
		{
			speedVarLbl.text = Mathf.RoundToInt(RCCCarPlayerController.speed).ToString();
			
			if(enabledTextMessage)
			{
				deltaTimeOfTextMessageBeingShown += Time.deltaTime;
				if(deltaTimeOfTextMessageBeingShown > maxTimeOfTextMessageToBeShown)
				{
					enabledTextMessage = false;
					deltaTimeOfTextMessageBeingShown = 0f;
					disableShowTextObjectCapture();
				}
			}

			if (showMusicTitle)
			{			
					timeResetTimerMusicTitle += Time.deltaTime;
					if(timeResetTimerMusicTitle > MaxLimitToShowMusicTitle)
					{
						timeResetTimerMusicTitle = 0;
						showMusicTitle = false;
					}
			}
			
			if (sound != null)
            {
                // Starts the next song when the current one has stopped, except while
                // CarCheckpoint.firstTimeStart is set.
                if (!sound.backgroundMusic.isPlaying && !CarCheckpoint.firstTimeStart)
                {
                    ShakeSong();
                }
            }
			
			//SPEED GUI
            if (Mathf.RoundToInt(RCCCarPlayerController.speed) > TopSpeedEndRace)
            {
                // Keeps the best rounded speed, so 183.6 is stored as 184.
                TopSpeedEndRace = Mathf.RoundToInt(RCCCarPlayerController.speed);
            }
			
		}//Cierre comparación de está el juego parado o corriendo!
		
		if (started)
        {
			EvalTakeOver();
		}
    }
	
	/// <summary>
	/// Shows the current song title, taken from SongsList by the same index as musicbg, centred
	/// near the bottom of the screen; SongsList must therefore be at least as long as musicbg.
	/// </summary>
	void OnGUI()
	{
		if (!stopLoops && showMusicTitle)
		{
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height - 40, 200, 60), "Playing Song: "+ SongsList[currentSong], customGuiStyle);
		}
	}
	
	/// <summary>
	/// Ranks all cars, the player included, and writes the result to each car's PositionTakeover
	/// and to the position label. The grid has one row per lap and one column per car, with the
	/// player in the last column. Each row is sorted by waypoint score, then rows are read from the
	/// last lap down, counting positions as they go, so a car on a later lap always ranks ahead of
	/// one on an earlier lap.
	/// </summary>
	void EvalTakeOver()
    {

        TakeOverCarPositionId[,] resultList = new TakeOverCarPositionId[MAX_LAPS, AICarsInstantiated.Count + 1];
        bool found = false;
        string showCurrentWaypoints = string.Empty;
        for (int j = MAX_LAPS - 1; j >= 0; j--)
        {
            for (int i = 0; i < AICarsInstantiated.Count + 1; i++)
            {
                if (i < AICarsInstantiated.Count)
                {
                    // An AI car on lap j+1 puts its takeover waypoint in this row; its other rows
                    // get a blank entry.
                    if (AICarsInstantiated[i].GetComponent<AICarV2>().LapCounter == (j + 1))
                    {
                        TakeOverCarPositionId temp = new TakeOverCarPositionId();
                        temp.CurrentyWaypoint = AICarsInstantiated[i].GetComponent<AICarV2>().currentWaypointTakeover;
                        // A waypoint of 0 aborts the whole pass, so every car keeps its previous
                        // position this step.
                        if (temp.CurrentyWaypoint == 0)
                        {
                            return;
                        }
                        temp.AICarId = i;
                        resultList[j, i] = temp;
                    }
                    else
                    {
                        TakeOverCarPositionId temp = new TakeOverCarPositionId();
                        resultList[j, i] = temp;
                    }

                    // A car past the last lap scores the takeover waypoint count plus 100 minus
                    // its stored position in the last row, keeping finished cars ahead and in
                    // finishing order: with 50 waypoints, first place gives 149 and second place
                    // 148.
                    if (AICarsInstantiated[i].GetComponent<AICarV2>().LapCounter > MAX_LAPS)
                    {
                        TakeOverCarPositionId temp = new TakeOverCarPositionId();
                        temp.CurrentyWaypoint = AICarsInstantiated[i].GetComponent<AICarV2>().waypointsTakeover.Length + (100 - AICarsInstantiated[i].GetComponent<AICarV2>().PositionTakeover);
                        temp.AICarId = i;
                        resultList[MAX_LAPS - 1, i] = temp;
                    }
                }
                else
                {
                    // Player lap comes from the first checkpoint's lap count, plus one once the
                    // player's waypoint index has wrapped but the finish line has not yet been
                    // crossed.
                    int currentLap = FirstCheckPoint.lapNumberGUI;

                    if(_waitingToCrossFinishLine)
                    {
                        currentLap++;
                    }
                    else if(CarPlayer.GetComponent<CarAdditionalController>().oldCurrentWaypoint > CarPlayer.GetComponent<CarAdditionalController>().currentWaypoint)
                    {
                        _waitingToCrossFinishLine = true;
                        currentLap++;
                    }

                    // found makes sure the player is placed in only one row, even though this
                    // branch runs once for each lap.
                    if (currentLap == (j + 1) && !found)
                    {
                        found = true;
                        TakeOverCarPositionId temp = new TakeOverCarPositionId();
                        temp.CurrentyWaypoint = CarPlayer.GetComponent<CarAdditionalController>().currentWaypoint;
                        temp.AICarId = -1;
                        resultList[j, i] = temp;
                        
                    }
                    else
                    {
                        TakeOverCarPositionId temp = new TakeOverCarPositionId();
                        resultList[j, i] = temp;
						
                    }

                    // A finished player gets the same kind of score as a finished AI car, using
                    // the player's own waypoint count and position.
                    if (currentLap > MAX_LAPS)
                    {
                        TakeOverCarPositionId temp = new TakeOverCarPositionId();
                        temp.CurrentyWaypoint = CarPlayer.GetComponent<CarAdditionalController>().waypoints.Length + (100 - CarPlayer.GetComponent<CarAdditionalController>().PositionTakeover);
                        temp.AICarId = -1;
                        resultList[MAX_LAPS - 1, i] = temp;
                    }                    
                }
            }
        }
		
        // Copies each row into a list, sorts it by waypoint score from high to low, and writes it
        // back, so column 0 of a row holds that lap's leader. For example, the player at 15 sorts
        // ahead of an AI car at 10 on the same lap.
        for (int j = MAX_LAPS - 1; j >= 0; j--)
        {
            List<TakeOverCarPositionId> ranking = new List<TakeOverCarPositionId>();
            for (int i = 0; i < AICarsInstantiated.Count + 1; i++)
            {
                TakeOverCarPositionId temp = new TakeOverCarPositionId();
                temp.AICarId = resultList[j, i].AICarId;
                temp.CurrentPosition = resultList[j, i].CurrentPosition;
                temp.CurrentyWaypoint = resultList[j, i].CurrentyWaypoint;
                ranking.Add(temp);
            }
            ranking = ranking.OrderByDescending(x => x.CurrentyWaypoint).ToList<TakeOverCarPositionId>();
            for (int i = 0; i < AICarsInstantiated.Count + 1; i++)
            {
                resultList[j, i].AICarId = ranking[i].AICarId;
                resultList[j, i].CurrentPosition = ranking[i].CurrentPosition;
                resultList[j, i].CurrentyWaypoint = ranking[i].CurrentyWaypoint;
            }
        }
        // Positions are counted across rows from the last lap down; a row is read only up to its
        // first entry whose AICarId is 99. An AICarId of -1 is the player, and any other value
        // indexes AICarsInstantiated.
        int position = 0;
        for (int j = MAX_LAPS - 1; j >= 0; j--)
        {
            for (int i = 0; i < AICarsInstantiated.Count + 1; i++)
            {
                if (resultList[j, i].AICarId == 99)
                {
                    break;
                }
                position++;
                if (resultList[j, i].AICarId == -1)
                {
                    CarPlayer.GetComponent<CarAdditionalController>().PositionTakeover = position;
                }
                else
                {
                    AICarsInstantiated[resultList[j, i].AICarId].GetComponent<AICarV2>().PositionTakeover = position;
                }
            }
        }
		posNumLbl.text=CarPlayer.GetComponent<CarAdditionalController>().PositionTakeover.ToString();
    }
	
	/// <summary>
	/// Pausing freezes time by setting timeScale to 0. During a running race this also checks
	/// achievements (outside practice mode while endGame is false) and handles reset requests.
	/// </summary>
	void Update()
    {
		if(!stopLoops)
		{
			if (scriptPauseMenuGame.pauseEnabled)
			{
				Time.timeScale=0;
			}
			else
			{
				
				if(started)
				{
					resetCounterTimes = 0;
					
					if (!endGame && practiseMode == "0")
					{
						metAchievementGoals();
					}
					
					// A reset request from ResetManager clears started before starting reset(), so
					// the request is acted on once; WaitToStart later clears resetStatus when the
					// new race begins.
					if (resetScene.GetComponent<ResetManager>().resetStatus && resetCounterTimes == 0)
		            {
		                resetCounterTimes += 1;
						started = false;
		                StartCoroutine(reset());
		            }
				}
			}
			
		}//si el juego no esta parado
	}

	/// <summary>
	/// Countdown before control is given: "3" shows after 0.25 s, the car's engine sound starts
	/// 0.15 s later, and "2", "1" and "GO!" follow at one-second steps, about 3.4 s in all. Only
	/// then are started and player control turned on and OnStartRace raised.
	/// </summary>
	IEnumerator WaitToStart()
	{
        RCCMainCamera.GetComponent<AudioListener>().enabled = true;

		startStatus = "3";
		yield return new WaitForSeconds(0.25f);
		counterNumber3.SetActive(true);
		counterNumber2.SetActive(false);
		counterNumber1.SetActive(false);
		
		yield return new WaitForSeconds(0.15f);
		CarPlayer.GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(1f);
		startStatus = "2";
		counterNumber3.SetActive(false);
		counterNumber2.SetActive(true);
		counterNumber1.SetActive(false);
		yield return new WaitForSeconds(1f);
		startStatus = "1";
		counterNumber3.SetActive(false);
		counterNumber2.SetActive(false);
		counterNumber1.SetActive(true);
		yield return new WaitForSeconds(1f);
		counterNumber3.SetActive(false);
		counterNumber2.SetActive(false);
		counterNumber1.SetActive(false);
		startStatus = "GO!";
		started = true;

        if (OnStartRace != null)
        {
            OnStartRace();
        }

		RCCCarPlayerController.canControl = true;
        // Clearing the reset flag after the countdown stops Update from starting another reset for
        // the request that caused this restart.
        resetScene.GetComponent<ResetManager>().resetStatus = false;
	}
	
	/// <summary>
	/// Waits at least one frame, then saves the current result. The collision count and ranking ID
	/// are read from the config store values "lastCollisionsGame" and "userRankingID"; the circuit,
	/// time, laps, last waypoint and distance come from the arguments.
	/// </summary>
	IEnumerator QueryBG(int circuitId, string time_played, int collisions, int laps, int ranking, int lastWayPoint, float distance)
    {
        yield return new WaitForSeconds(0);


        #region [A guardar el resultado del circuito de la ronda generalmente]
        string collisionsReal = DataManagerController.Instance.queryConfig.getConfigValue("lastCollisionsGame");
        string rankingReal = DataManagerController.Instance.queryConfig.getConfigValue("userRankingID");


        DataManagerController.Instance.queryResults.updateCurrentResults(circuitId, time_played, int.Parse(collisionsReal), laps, rankingReal, lastWayPoint, distance);
        #endregion
    }

    /// <summary>
    /// Public entry point that saves race results through QueryBG on this object.
    /// </summary>
    public void updateDBDataRace(int circuitId, string time_played, int collisions, int laps, int ranking, int lastWayPoint, float distance)
    {
        StartCoroutine(QueryBG(circuitId, time_played, collisions, laps, ranking,lastWayPoint,distance));
    }

	void GetInput()
	{
	}
	
	/// <summary>
	/// Delegates to the player car's CarAdditionalController.FlipCar to set the car back upright.
	/// </summary>
	public void CheckRestartCarPosition()
	{
		CarPlayer.GetComponent<CarAdditionalController>().FlipCar (CarPlayer);
	}

    void ChangeMusic()
    {
        ShakeSong();
    }
	
    /// <summary>
    /// Moves to the next song and wraps to the first: with four songs, index 3 becomes 0. It stops
    /// the current track, starts the new clip at volume 0.2 and turns on the title display. sound
    /// must already be set, which StartRacingGame does before calling setupCarAndRace.
    /// </summary>
    public void ShakeSong()
    {
        currentSong++;

        if (currentSong > musicbg.Length-1)
        {
            currentSong = 0;
        }
		
        sound.backgroundMusic.volume = 0f;
		sound.backgroundMusic.Stop();
        sound.backgroundMusic.clip = musicbg[currentSong];
		sound.backgroundMusic.volume = 0.2f;
        sound.backgroundMusic.Play();
		showMusicTitle = true;
    }

    IEnumerator updateGUISpeedText()
    {
        yield return new WaitForFixedUpdate();

        if (processing)
        {
            yield break;
        }

        processing = true;

        speedVarLbl.text = Mathf.RoundToInt(RCCCarPlayerController.speed).ToString();
        processing = false;
    }

    /// <summary>
    /// Clears the stored collision count used by QueryBG.
    /// </summary>
    public void CheckRestoreImpacts()
    {
        DataManagerController.Instance.queryConfig.updateConfigValue("lastCollisionsGame", "0");
    }
	
	/// <summary>
	/// Applies the pickup named by objectCaptured after the end of the frame: 1 adds 5 seconds to
	/// the static countDownTimer.endTime, 2 removes 3 seconds, and 3 clears the damage display and
	/// runs the nitro effect. Each case plays its sound and HUD animation; any other value does
	/// nothing. objectCaptured is always set back to 0 at the end.
	/// </summary>
	IEnumerator showTextObjectCaptured()
	{
		yield return new WaitForEndOfFrame();
		
		switch(objectCaptured)
		{
			case 1:
				//type "More Seconds"
				msgtext = "extra time +5!!";
				countDownTimer.endTime+=5;
				playAudioObjectCaptured(moreSecondsSoundAudio);
				HUDController.Instance.showPlus5Seconds();
				break;
			case 2:
				//type "Less Seconds"
				msgtext = "oops!! -3";
				countDownTimer.endTime-=3;
				playAudioObjectCaptured(lessSecondsSoundAudio);
				HUDController.Instance.showMinus3Seconds();
				break;
			case 3:
				//type "Repair"
				msgtext = "nitro!!";
				StartCoroutine(updateDamageProgressToZero());
				playAudioObjectCaptured(repairSoundAudio);
				StartCoroutine(RCCCarPlayerController.ShowNitroPowerFX());
				HUDController.Instance.showNitro();
				break;
		}

		objectCaptured = 0;
	}	
	
	void playAudioObjectCaptured(AudioSource playAudioSource)
	{
		playAudioSource.Play();
	}
	
	/// <summary>
	/// Puts msgtext on the pickup label and restarts its timer, so FixedUpdate hides it after
	/// maxTimeOfTextMessageToBeShown.
	/// </summary>
	void enableAndShowTextObjectCaptured()
	{
		extendedTimeLbl.GetComponent<UILabel>().text = msgtext;
		extendedTimeLbl.GetComponent<UILabel>().enabled = true;
		
		deltaTimeOfTextMessageBeingShown = 0f;
		enabledTextMessage = true;
    }
	
	/// <summary>
	/// Hides the pickup label and restores its default text.
	/// </summary>
	void disableShowTextObjectCapture()
	{
		extendedTimeLbl.GetComponent<UILabel>().enabled = false;
		extendedTimeLbl.GetComponent<UILabel>().text="extended time!!";
	}

    IEnumerator updateProgressiveTotalDamageAchievements(int damageRatio)
    {
        yield return new WaitForEndOfFrame();

        List<Achievements> achievementList = DataManagerController.Instance.queryAchievements.getAchievementsList("damage");
        for(int i=0;i<achievementList.Count;i++)
        {
            string achievementId = achievementList[i].achievementid;
            float achievementMaxValue = achievementList[i].value;
        }
    }

    IEnumerator reportGameCenterAchievementDamage(string achievementid, float valueAchieved)
	{
	    yield return new WaitForEndOfFrame();

        if (Social.localUser.authenticated) {
				
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);
				
			Social.ReportProgress(achievementid, valueAchieved, (result) => {
				
					if(result)
					{
						Debug.Log("Reportando achievement: "+achievementid+" valor: "+valueAchieved);
						
						DataManagerController.Instance.queryAchievements.setAchievementAchieved(achievementid, Mathf.RoundToInt( valueAchieved ));
						
						if(valueAchieved >= 100)
						{
							DataManagerController.Instance.queryConfig.updateConfigValue("AchievementsInRace", "1");
							CameraObject.GetComponent<AudioSource>().Play();
						}
						
						Debug.Log("Reported OK");

					}
					else
					{
						Debug.Log("Reported NOK");
					}
				});
				
		} else {
			Debug.Log ("User not authenticated");
		}
	}
	
	/// <summary>
	/// Damage shown is the impact count itself, one percent per impact, capped at 100: 37 impacts
	/// show "37 %" and 130 show "100 %".
	/// </summary>
	void updateDamageProgress()
	{
		int damageRatioVar = totalImpacts;

		if( damageRatioVar > 100)
		{
			damageRatioVar = 100;
		}
		
		damageVarLbl.text = damageRatioVar.ToString()+" %";
	}
	
	//REPAIR
	IEnumerator updateDamageProgressToZero()
	{
		yield return new WaitForEndOfFrame();
		
		DataManagerController.Instance.queryConfig.updateConfigValue("lastCollisionsGame", "0");
		damageVarLbl.text = "0 %";
	}
	
	//SCREEN VIBRATE
	public IEnumerator Shake(float duration, float magnitude)
    {
        float elapsed = 0.0f;

        Vector3 originalCamPos = Camera.main.transform.position;
        RCCMainCamera.GetComponent<RCCCarCamera>().enabled = false;

        while (elapsed < duration)
        {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // Damper stays at 1 for the first 75% of the shake and then falls linearly to 0: at
            // 87.5% it is 1 − (3.5 − 3) = 0.5, and at 100% it is 0.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            // Each frame uses a fresh random offset in x and y, scaled by magnitude and damper; z
            // is never changed.
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            // The camera is moved by x and y around its own position. The original position is put
            // back afterwards.
            Camera.main.transform.position = originalCamPos + new Vector3(x, y, 0);

            yield return null;
        }
        RCCMainCamera.GetComponent<RCCCarCamera>().enabled = true;
        Camera.main.transform.position = originalCamPos;
    } 

	/// <summary>
	/// Parameterless signatures for the four static events declared at the top of the class.
	/// </summary>
	public delegate void CarPlayerCreated();
	public delegate void FinishSlowMotionCrash();
	public delegate void SlowMotionCrash();
	public delegate void StartRace();
}
