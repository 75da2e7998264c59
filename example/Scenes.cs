// The game's scenes, built in code the way their scene files lay them out: objects at the paths the
// scripts look up, components with their inspector values, the prefabs the scripts load, and blank
// placeholder art.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Register hands each Build method to Engine.RegisterScene under its scene name. Each Build fills
/// the scene with objects by path through the helpers below, which create missing objects and reuse
/// existing objects and components.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These are the names the program's SCENE argument and the load command accept.
	/// </summary>
	public const string CarSelection = "GameTitleSelectionCars", TrackSelection = "GameTitleSelectionTracks",
		Race = "GameRace", Results = "GameResults", UnitsAndProps = "UnitsAndProps";

	/// <summary>A setting (GAME_DEVELOPMENT_MODE=0 for the asset bundle): load prefabs from Resources.</summary>
	public static bool DevelopmentMode = Environment.GetEnvironmentVariable("GAME_DEVELOPMENT_MODE") != "0";

	/// <summary>
	/// Makes Register run its body once per process, even when several scenes are loaded one after
	/// another.
	/// </summary>
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		Engine.RegisterScene(CarSelection, BuildCarSelection);
		Engine.RegisterScene(TrackSelection, BuildTrackSelection);
		Engine.RegisterScene(Race, BuildRace);
		Engine.RegisterScene(Results, BuildResults);
		Engine.RegisterScene(UnitsAndProps, BuildUnitsAndProps);
		// Layer 8 is the one AICar gives its cars, and layer 9 the one the race terrain gets.
		LayerMask.Declare("AICars", 8);
		LayerMask.Declare("T4MObj", 9);
		LayerMask.Declare("ShortCutStreetsController", 10);
		var bundle = new AssetBundle();
		// Each of the sixteen car numbers gets a showroom car, a race car and an AI car. Only AI
		// car 16 is tagged as a police car.
		for (int n = 1; n <= 16; n++)
		{
			Prefab("Prefabs/GUI/PlayerCarsGUI/playerCar" + n, ShowRoomCar("playerCar" + n), bundle);
			Prefab("Prefabs/GamePlay/PlayerCars/playerCar" + n, RaceCar("playerCar" + n), bundle);
			Prefab("Prefabs/GamePlay/AICars/AICar" + n, AICar("AICar" + n, n == 16), bundle);
		}
		// A WWW request to the address GeneralFunctions.GetAssetBundlePackageURL reports gets this
		// bundle, holding all 48 prefabs.
		WWW.RegisterBundle(GeneralFunctions.GetAssetBundlePackageURL(), bundle);
		Resources.RegisterSprites("74310", 8);
	}

	/// <summary>
	/// Each prefab is stored twice, so both loading routes find the same object. For example,
	/// Prefabs/GamePlay/AICars/AICar3 becomes AssetBundleGameBase/Prefabs/GamePlay/AICars/AICar3 in
	/// Resources and Prefabs/GamePlay/AICars/AICar3.prefab in the bundle.
	/// </summary>
	static void Prefab(string path, GameObject prefab, AssetBundle bundle)
	{
		Resources.Register("AssetBundleGameBase/" + path, prefab);
		bundle.Add(path + ".prefab", prefab);
	}

	// ---- helpers ----

	/// <summary>The object at a path (from the root, or under an object), made with its parents when missing.</summary>
	public static GameObject Obj(string path, GameObject under = null)
	{
		Transform parent = under?.transform;
		foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			var found = parent == null ? Engine.Root(part)?.transform : parent.Find(part);
			if (found == null)
			{
				found = new GameObject(part).transform;
				// Only new children are moved to their parent's origin; a new root is left where a
				// new GameObject starts.
				if (parent != null) { found.parent = parent; found.localPosition = Vector3.zero; }
			}
			parent = found;
		}
		return parent.gameObject;
	}

	/// <summary>
	/// Returns the component already on the object when there is one. Add with the same path and
	/// type therefore always gives one shared instance; GameData relies on this when it puts every
	/// query script on /GameDataManager.
	/// </summary>
	public static T Add<T>(string path) where T : Component, new() { return Obj(path).GetComponent<T>() ?? Obj(path).AddComponent<T>(); }
	static T Add<T>(GameObject g) where T : Component, new() { return g.GetComponent<T>() ?? g.AddComponent<T>(); }

	static UILabel Label(string path, string text = "")
	{
		var l = Add<UILabel>(path);
		l.text = text;
		return l;
	}

	/// <summary>
	/// Add&lt;UIButton&gt; reuses an existing button, and each call adds one more EventDelegate to
	/// its onClick. That is how the unlock-all object ends up both with its own script and with a
	/// click handler calling that script.
	/// </summary>
	static GameObject Button(string path, MonoBehaviour target, string method)
	{
		var b = Add<UIButton>(path);
		b.onClick.Add(new EventDelegate(target, method));
		return b.gameObject;
	}

	static GameObject Hidden(string path)
	{
		var g = Obj(path);
		// Deactivated while the scene is built, so popups, countdown numbers and HUD items start
		// out hidden.
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// Unlike Obj, always makes a new object, even when a child of that name exists. The tag is
	/// only set when one is given.
	/// </summary>
	static GameObject Child(GameObject parent, string name, string tag = null)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		if (tag != null) g.tag = tag;
		return g;
	}

	/// <summary>
	/// The data manager's query fields point at components on the same /GameDataManager object.
	/// Calling this again in the same scene returns the existing components.
	/// </summary>
	static DataManagerController GameData()
	{
		var data = Add<DataManagerController>("/GameDataManager");
		data.queryCars = Add<QueryCars>("/GameDataManager");
		data.queryAchievements = Add<QueryAchievements>("/GameDataManager");
		data.queryCarColors = Add<QueryCarcolors>("/GameDataManager");
		data.queryConfig = Add<QueryConfig>("/GameDataManager");
		data.queryExtratimes = Add<QueryExtraTimes>("/GameDataManager");
		data.queryResults = Add<QueryResults>("/GameDataManager");
		data.queryTracks = Add<QueryTracks>("/GameDataManager");
		Add<InitHeyZap>("/HeyZap").PublisherID = "fd-publisher";
		return data;
	}

	// ---- prefabs ----

	static GameObject ShowRoomCar(string name)
	{
		// A showroom car has a Lights child switched by LightsManager, a Body child tagged
		// BodyMeshRender and four wheels tagged WheelMeshRender, each with a Renderer.
		var car = GameObject.Prefab(name);
		car.AddComponent<LightsManager>().lights = new[] { Child(car, "Lights") };
		Child(car, "Body", "BodyMeshRender").AddComponent<Renderer>();
		for (int i = 1; i <= 4; i++) Child(car, "Wheel" + i, "WheelMeshRender").AddComponent<Renderer>();
		return car;
	}

	static GameObject RaceCar(string name)
	{
		// Race cars are tagged Player and weigh 500. Their body child is named "body" in lower
		// case, unlike the showroom's "Body", and the in-car camera child starts inactive.
		var car = GameObject.Prefab(name);
		car.tag = "Player";
		car.AddComponent<Rigidbody>().mass = 500;
		car.AddComponent<BoxCollider>();
		car.AddComponent<RCCCarControllerV2>();
		car.AddComponent<RCCCarCameraConfig>();
		car.AddComponent<AudioSource>();
		Child(car, "shadowplane");
		Child(car, "CameraInCar").SetActive(false);
		Child(car, "body", "BodyMeshRender").AddComponent<Renderer>();
		for (int i = 1; i <= 4; i++) Child(car, "Wheel" + i, "WheelMeshRender").AddComponent<Renderer>();
		car.AddComponent<CarAdditionalController>();
		car.AddComponent<CarCheckpoint>();
		return car;
	}

	static GameObject AICar(string name, bool police)
	{
		var car = GameObject.Prefab(name);
		// Layer 8 is the one declared as AICars in Register.
		car.layer = 8;
		if (police) car.tag = "policecar";
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>();
		car.AddComponent<RCCCarControllerV2>();
		car.AddComponent<AICarV2>();
		return car;
	}

	// ---- scenes ----

	static void BuildCarSelection()
	{
		// The showroom scene: the viewer's info labels and bars, the navigation and unlock
		// buttons, sound and practice toggles, the exit popup, sixteen colorable models, the
		// promo-code panel and the ad test buttons.
		var data = GameData();
		var viewer = Add<CarSceneController>("/CodeSelectionCars");
		viewer.DevelopmentMode = DevelopmentMode;
		viewer.TurntableObject = Obj("/Turntable");
		viewer.CarPosition = Obj("/Turntable/CarPosition");
		viewer.speedVar = Label("/GUI/Info/Speed");
		viewer.powerVar = Label("/GUI/Info/Power");
		viewer.rpmVar = Label("/GUI/Info/RPM");
		viewer.tiretypeVar = Label("/GUI/Info/Tires");
		viewer.brandVar = Label("/GUI/Info/Brand");
		viewer.modelVar = Label("/GUI/Info/Model");
		viewer.ProgressBarSpeedVar = Add<UIProgressBar>("/GUI/Info/SpeedBar");
		viewer.ProgressBarPowerVar = Add<UIProgressBar>("/GUI/Info/PowerBar");
		viewer.ProgressBarRPMVar = Add<UIProgressBar>("/GUI/Info/RPMBar");
		viewer.ProgressBarTiresVar = Add<UIProgressBar>("/GUI/Info/TiresBar");
		viewer.AdvertiseChangeColor = Hidden("/GUI/AdvertiseChangeColor");
		Add<Camera>("/Camera");
		Add<RestorePurchases>("/BotonRestorePurchasesAppManager");
		var unlockCar = Add<UnlockCarController>("/BotonUnlockCarManager");
		viewer.ButtonSelect = Button("/GUI/ButtonSelect", viewer, "GoToTrackScene");
		viewer.ButtonUnlock = Button("/GUI/ButtonUnlock", unlockCar, "onClick");
		Button("/GUI/ButtonUnlock/Info", unlockCar, "onClickInfoLocked");
		Button("/GUI/Next", viewer, "MoveNext");
		Button("/GUI/Previous", viewer, "MovePrevious");
		Button("/GUI/SignIn", viewer, "requestGameCenterAuthentication");
		var everything = Add<UnlockEverythingManager>("/GUI/BotonUnlockAll");
		everything.BotonUnlockCarManager = unlockCar.gameObject;
		// The score text is set once, when the scene is built, from PlayerData.Instance.points
		// with group separators (n0). For example, 12500 shows as 12,500 in an English culture.
		everything.scoring = Label("/GUI/Score", PlayerData.Instance.points.ToString("n0"));
		everything.RateButton = Button("/GUI/RateButton", everything, "rateClick");
		Button("/GUI/BotonUnlockAll", everything, "onClick");
		// The unlock-all object is shared: the car unlock script and the viewer both point at it,
		// and the viewer reuses its rate button.
		unlockCar.ButtonUnlockAll = viewer.BotonUnlockAll = everything.gameObject;
		viewer.RateButton = everything.RateButton;

		var sound = Add<ToggleSoundGUI>("/GUI/SoundButton");
		sound.toggleSoundButtonGUI = sound.gameObject;
		Add<UITexture>(sound.gameObject);
		sound.soundOnOff = new Texture[] { new Texture2D("GUI/soundOn"), new Texture2D("GUI/soundOff") };
		Button("/GUI/SoundButton", sound, "OnClickSound");

		var practise = Add<TogglePractiseMode>("/GUI/PractiseMode");
		practise.togglePractise = Add<UIToggle>("/GUI/PractiseMode");
		// Every change of the toggle calls TogglePractiseMode.Toggle.
		practise.togglePractise.onChange.Add(new EventDelegate(practise, "Toggle"));

		var exit = Add<ExitPopup>("/GUI/ExitPopup");
		exit.popup = Hidden("/GUI/ExitPopup/Popup");
		// testController gets the UIPanel on the same /GUI/ExitPopup object that holds ExitPopup.
		Add<testController>("/testController").exitPopupPanel = Add<UIPanel>("/GUI/ExitPopup");

		Add<BodyCarColorController>("/Tunning");
		Add<WheelsColorController>("/Tunning");
		// Models baseCar0 to baseCar15 sit 6 units apart along x at z 20, so baseCar3 is at (18,
		// 0, 20). Each body's color changer is wired to the shared car color query, the viewer and
		// the data manager object.
		for (int k = 0; k < 16; k++)
		{
			var model = Obj("/Models/Cars/baseCar" + k);
			model.transform.position = new Vector3(6 * k, 0, 20);
			Add<RotationCircular>(model);
			var body = Obj("body", model);
			Add<Renderer>(body);
			var changer = Add<CarColorChanger>(body);
			changer.scriptQueryCarColors = data.queryCarColors;
			changer.scriptViewer = viewer;
			changer.GameDataManager = data.gameObject;
		}
		// Extra renderers are placed at the exact child paths under baseCar1 and baseCar2,
		// including the "(Clone)" names.
		Add<Renderer>(Obj("/Models/Cars/baseCar1/Wing Street"));
		foreach (var part in new[] { "body/RVSport1Car_LOD0(Clone)", "body/RVSport1Car_LOD1(Clone)", "Wing/RVSport1Wing_LOD0(Clone)", "Wing/RVSport1Wing_LOD1(Clone)" })
			Add<Renderer>(Obj("/Models/Cars/baseCar2/" + part));

		var promo = Add<EventPromoCodes>("/GUI/PromoCodes");
		promo.exchangeCouponContainer = Add<UIWidget>("/GUI/PromoCodes/Exchange");
		promo.exchangedCouponContainer = Add<UIWidget>("/GUI/PromoCodes/Exchanged");
		promo.availableCoupon = Label("/GUI/PromoCodes/Coupon");
		promo.couponAppsGrid = Add<UIGrid>("/GUI/PromoCodes/Apps");
		Add<UIInput>("/GUI/PromoCodes/Exchange/Input").onSubmit.Add(new EventDelegate(promo, "exchangePromoCode"));
		// A row template for the coupon apps grid, made as a prefab and holding a button, a name
		// label and an icon texture.
		var row = GameObject.Prefab("CouponAppRow");
		row.AddComponent<UIButton>();
		Child(row, "Label - Game Name").AddComponent<UILabel>();
		Child(row, "Texture - Game Icon").AddComponent<UITexture>();
		promo.couponAppRow = row;
		Add<UITexture>("/GUI/PromoBanner");
		Add<PromoGame>("/GUI/PromoBanner").Debugging = true;
		Add<MoreGames>("/GUI/MoreGames");

		var ads = Add<ClickObject>("/GUI/Ads");
		Button("/GUI/Ads/Interstitial", ads, "RequestInterstitialAd");
		Button("/GUI/Ads/RewardedVideo", ads, "RequestIncentivedVideoAd");
		Button("/GUI/Ads/Video", ads, "RequestVideoAd");
		Button("/GUI/Ads/TestSuite", ads, "MediationTest");
	}

	/// <summary>
	/// The track scene: the viewer, unlock button, four track buttons and a shared selection mask.
	/// </summary>
	static void BuildTrackSelection()
	{
		GameData();
		var viewer = Add<ViewerTrack>("/Viewer");
		Add<RestorePurchases>("/Viewer");
		Add<Camera>("/Camera0");
		var unlock = Add<UnlockTrack>("/BotonUnlockTrackManager");
		// Viewer and unlock script are given the same select and unlock button objects. The unlock
		// button starts inactive.
		viewer.ButtonSelectTrack = unlock.ButtonSelectTrack = Obj("/GUI/ButtonSelect");
		viewer.ButtonUnlockTrack = unlock.ButtonUnlockTrack = Button("/GUI/ButtonUnlock", unlock, "onClick");
		unlock.ButtonUnlockTrack.SetActive(false);
		var mask = Obj("/GUI/SelectedMask");
		// Tracks 1 to 4 sit 200 units apart on x and carry tagIDs 1 to 4. The mask starts over the
		// saved SelectedTrack (default 1), so a saved 3 puts it at x 600, the same place as
		// Track3.
		for (int n = 1; n <= 4; n++)
		{
			var track = Add<TrackSelection>("/GUI/Tracks/Track" + n);
			track.transform.position = new Vector3(200 * n, 0, 0);
			track.tagID = n;
			track.SelectedMask = mask;
			track.TrackController = viewer;
			Button("/GUI/Tracks/Track" + n, track, "OnClickMode");
		}
		mask.transform.position = new Vector3(200 * PlayerPrefs.GetInt("SelectedTrack", 1), 0, 0);
	}

	/// <summary>
	/// Builds 24 waypoints round a 100 by 200 rectangle shifted by offset. The 200-long sides get 8
	/// steps and the 100-long sides 4, so all steps are 25 apart. Waypoint1 is the first corner,
	/// Waypoint9 the second, and the starting corner is not repeated at the end. With offset (-3,
	/// 0, 0), Waypoint9 is at (-3, 0, 200).
	/// </summary>
	static GameObject Path(string path, Vector3 offset)
	{
		var container = Obj(path);
		var corners = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 200), new Vector3(100, 0, 200), new Vector3(100, 0, 0) };
		int n = 0;
		for (int side = 0; side < 4; side++)
			for (int step = 0; step < (side % 2 == 0 ? 8 : 4); step++)
			{
				var a = corners[side]; var b = corners[(side + 1) % 4];
				float t = step / (side % 2 == 0 ? 8f : 4f);
				Obj("Waypoint" + (++n), container).transform.position = a + (b - a) * t + offset;
			}
		return container;
	}

	static void BuildRace()
	{
		// The race scene: data manager, game controller with its HUD labels, on-screen controls,
		// cameras, waypoint lanes, checkpoints, AI cars, timer pickups, HUD effects, weather and
		// the mission popup.
		GameData();
		var game = Add<GameController>("/GameController");
		game.DevelopmentMode = DevelopmentMode;
		Add<InitRealLevelController>("/InitRealLevel").DevelopmentMode = DevelopmentMode;
		game.sound = Add<SoundController>("/GameController");
		game.sound.backgroundMusic = Add<AudioSource>("/GameController/Music");
		Add<SetCarColorInRace>("/GameController");
		Add<BodyCarColorControllerInRace>("/GameController");
		Add<WheelsColorControllerInRace>("/GameController");
		game.SongsList = new[] { "Night Drive", "Open Road", "Last Lap" };
		// musicbg[i] is a clip named after SongsList[i], so the two arrays line up by index.
		game.musicbg = game.SongsList.Select(s => new AudioClip(s, 30)).ToArray();

		game.speedVarLbl = Label("/GUIPlayInfo/Speed", "0");
		game.damageVarLbl = Label("/GUIPlayInfo/Damage", "0 %");
		game.lapsLbl = Label("/GUIPlayInfo/Laps", "1 / 3");
		game.lapsLabelText = Label("/GUIPlayInfo/LapsText", "LAPS");
		game.posLabelText = Label("/GUIPlayInfo/PositionText", "POS");
		game.posNumLbl = Label("/GUIPlayInfo/Position", "-");
		game.counterTimerLbl = Label("/GUIPlayInfo/Timer", "00:00");
		game.counterTimerText = Label("/GUIPlayInfo/TimerText", "TIME");
		game.topSpeedLbl = Label("/GUIPlayInfo/TopSpeed", "0").gameObject;
		game.perfectLapLbl = Label("/GUIPlayInfo/PerfectLap");
		game.DistanceLbl = Label("/GUIPlayInfo/Distance");
		game.extendedTimeLbl = Label("/GUIPlayInfo/ExtendedTime", "extended time!!").gameObject;
		game.WrongDirection = Add<UITexture>("/GUIPlayInfo/WrongDirection");
		game.WrongDirection.enabled = false;
		game.counterNumber3 = Hidden("/GUIPlayInfo/Count3");
		game.counterNumber2 = Hidden("/GUIPlayInfo/Count2");
		game.counterNumber1 = Hidden("/GUIPlayInfo/Count1");
		game.timesText = new[] { Add<TextMesh>("/GUIPlayInfo/TimeText").gameObject };

		game.RCCMobileController = Obj("/GUI/RCCMobile");
		// Each listed control gets an RCCNGUIController at group/button under /GUI/RCCMobile;
		// these are the objects the hold and release commands take.
		foreach (var control in new[] { "AccelerometerControl/BrakeButton", "SteeringWheelControlR/Brake", "SteeringWheelControlR/Accelerator",
			"SteeringWheelControlL/Brake", "SteeringWheelControlL/Accelerator", "Digital Left/Brake", "Digital Left/Accelerator",
			"Digital Left/Left", "Digital Left/Right", "Digital Right/Brake", "Digital Right/Accelerator", "Digital Right/Left",
			"Digital Right/Right", "Full Digital/Left", "Full Digital/Right", "Full Digital/Brake" })
			Add<RCCNGUIController>(Obj(control, game.RCCMobileController));
		Add<SteeringWheelController>(Obj("SteeringWheelControlR/SteeringWheel", game.RCCMobileController));
		Add<SteeringWheelController>(Obj("SteeringWheelControlL/SteeringWheel", game.RCCMobileController));
		// Enumerating the transform visits only the direct children, so every control group starts
		// inactive while its buttons keep their own state.
		foreach (Transform group in game.RCCMobileController.transform) group.gameObject.SetActive(false);

		// The object tagged MainCamera carries an AudioSource and a Camera. The RCC camera's
		// AudioListener starts disabled.
		game.MainCamera = Add<AudioSource>("/MainCamera").gameObject;
		game.MainCamera.tag = "MainCamera";
		Add<Camera>(game.MainCamera);
		game.RCCMainCamera = Add<RCCCarCamera>("/RCCCamera").gameObject;
		Add<AudioListener>(game.RCCMainCamera).enabled = false;
		var cameras = Add<CameraInCarToggle>("/GameController");
		cameras.ChaseCamera = game.RCCMainCamera;
		var tap = Add<ChangeCameraOnTouchCar>("/GUI/CarTap");
		tap.changeCamera = cameras;

		game.resetScene = Add<ResetManager>("/GUI/ResetButton").gameObject;
		Button("/GUI/FlipButton", game, "CheckRestartCarPosition");
		game.scriptPauseMenuGame = Add<PauseMenu>("/GUI/Pause");
		var fx = GameObject.Prefab("HitFX");
		game.FXPool = new[] { fx };

		var map = Add<MapManager>("/Map");
		// The left and right lanes are the same loop moved 3 units along x either way. The middle
		// lane matches the default path.
		map.defaultWaypointContainer = Path("/Map/Waypoints", Vector3.zero);
		map.waypointContainerLeft = Path("/Map/LaneLeft", new Vector3(-3, 0, 0));
		map.waypointContainerMiddle = Path("/Map/LaneMiddle", Vector3.zero);
		map.waypointContainerRight = Path("/Map/LaneRight", new Vector3(3, 0, 0));
		Obj("/Map/StartPoint").transform.position = new Vector3(0, 0, 2);
		game.mapManager = map;
		// Checkpoints sit on the four corners of the same rectangle the waypoints follow, from
		// CheckPoint1 at the origin round to CheckPoint4 at (100, 0, 0). Each one is a trigger
		// BoxCollider.
		var checkpoints = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 200), new Vector3(100, 0, 200), new Vector3(100, 0, 0) };
		for (int i = 0; i < checkpoints.Length; i++)
		{
			var cp = Add<checkpoint>("/Checkpoints/CheckPoint" + (i + 1));
			cp.transform.position = checkpoints[i];
			Add<BoxCollider>(cp.gameObject).isTrigger = true;
		}
		var ai = Add<AICarsManager>("/LogicData/AICars");
		// AI car numbers 3 and 16, where 16 is the police prefab. The start position and lane
		// arrays each have two entries as well.
		ai.AICarsList = new[] { 3, 16 };
		ai.StartPositions = new[] { Obj("/LogicData/Start1").transform, Obj("/LogicData/Start2").transform };
		// The two starts are 6 units behind the origin, 3 to each side, level with the left and
		// right lanes.
		ai.StartPositions[0].position = new Vector3(-3, 0, -6);
		ai.StartPositions[1].position = new Vector3(3, 0, -6);
		ai.WaypointContainer = new[] { AICarsManager.WaypointContainerPosition.Left, AICarsManager.WaypointContainerPosition.Right };

		var timer = Add<countDownTimer>("/GameController/Timer");
		timer.timeLeftLabel = game.counterTimerLbl;
		game.CountDownTimer = timer;
		// Each pickup's trigger script is handed its own object. The time pickups lie on the first
		// side at z 60 and 120, and the repair on the far side at (50, 0, 200).
		timer.MoreSecondsObject = Pickup<TriggerMoreSecondosObject>("/Pickups/MoreSeconds", new Vector3(0, 0, 60));
		timer.MoreSecondsObject.GetComponent<TriggerMoreSecondosObject>().MoreSecondsObject = timer.MoreSecondsObject;
		timer.LessSecondsObject = Pickup<TriggerLessSecondosObject>("/Pickups/LessSeconds", new Vector3(0, 0, 120));
		timer.LessSecondsObject.GetComponent<TriggerLessSecondosObject>().LessSecondsObject = timer.LessSecondsObject;
		timer.RepairObject = Pickup<TriggerRepairObject>("/Pickups/Repair", new Vector3(50, 0, 200));
		timer.RepairObject.GetComponent<TriggerRepairObject>().RepairObject = timer.RepairObject;
		// Layer 9 is the one declared as T4MObj in Register.
		Add<Renderer>("/Terrain").gameObject.layer = 9;

		var hud = Add<HUDController>("/HUD");
		// The three HUD effects start hidden; HUDController shows them only for a moment.
		hud.plus5Seconds = Hidden("/HUD/Plus5");
		hud.minus3Seconds = Hidden("/HUD/Minus3");
		hud.nitro = Hidden("/HUD/Nitro");
		Add<WeatherController>("/Weather").effects = new[] { Hidden("/Weather/Rain") };
		var popup = Add<MissionInfoPopupController>("/MissionInfoPopup");
		popup.popup = Hidden("/MissionInfoPopup/Popup");
		Button("/MissionInfoPopup/Popup/StartButton", popup, "OnClickStart");
	}

	static GameObject Pickup<T>(string path, Vector3 position) where T : Component, new()
	{
		var g = Obj(path);
		g.transform.position = position;
		Add<Renderer>(g);
		Add<BoxCollider>(g).isTrigger = true;
		Add<T>(g);
		return g;
	}

	static void BuildResults()
	{
		// The results scene: result labels on /GameDataManager, badge textures, five driver rows
		// and the stats screen that shares those labels.
		GameData();
		var results = Add<CodeDataResults>("/GameDataManager");
		results.timeVar = Label("/GUI/Time");
		results.distanceVar = Label("/GUI/Distance");
		results.collisionsVar = Label("/GUI/Collisions");
		results.lapsVar = Label("/GUI/Laps");
		results.rankingVar = Label("/GUI/Ranking");
		results.circuitVar = Label("/GUI/Circuit");
		results.playerNameVar = Label("/GUI/PlayerName");
		results.perfectLapsVar = Label("/GUI/PerfectLaps");
		results.TotalPointsScore = Label("/GUI/TotalPoints");
		results.TotalCoinsScore = Label("/GUI/TotalCoins");
		results.LevelGame = Label("/GUI/Level");
		results.LevelDriver = Label("/GUI/Track");
		results.CupChampionship = Add<UITexture>("/GUI/Badge");
		// Badges badge1 to badge12 fill indexes 0 to 11. The driver rows are numbered 0 to 4.
		results.CupsChampionships = Enumerable.Range(1, 12).Select(i => new Texture2D("Badges/badge" + i)).ToArray();
		results.DriverLabels = Enumerable.Range(0, 5).Select(i => Label("/GUI/Drivers/Name" + i)).ToArray();
		results.DriverFlags = Enumerable.Range(0, 5).Select(i => Add<UI2DSprite>("/GUI/Drivers/Flag" + i)).ToArray();
		results.TimeDrivers = Enumerable.Range(0, 5).Select(i => Label("/GUI/Drivers/Time" + i)).ToArray();

		var stats = Add<CodeStatsScene>("/Stats");
		Add<AudioSource>("/Stats");
		stats.codeDataResults = results;
		stats.CollisionsVar = results.collisionsVar.gameObject;
		stats.PerfectLapsVar = results.perfectLapsVar.gameObject;
		stats.PlayerNameVar = results.playerNameVar.gameObject;
		// The player name's collider is added but starts disabled.
		Add<BoxCollider>(stats.PlayerNameVar).enabled = false;
		stats.PlayTimeVar = results.timeVar.gameObject;
		stats.DistanceVar = results.distanceVar.gameObject;
		stats.LapsVar = results.lapsVar.gameObject;
		stats.TotalScoreVar = Label("/GUI/TotalScore").gameObject;
		stats.TopSpeedVar = Label("/GUI/TopSpeed").gameObject;
		// Every public GameObject field still null after the assignments above gets the object at
		// /GUI/ plus the field name, so RestartButton becomes /GUI/RestartButton. This has to come
		// before the SetActive calls below, which rely on those fields being filled here.
		foreach (var f in typeof(CodeStatsScene).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.GetValue(stats) == null))
			f.SetValue(stats, Obj("/GUI/" + f.Name));
		stats.RestartButton.SetActive(false);
		stats.SelectCar.SetActive(false);
	}

	static void BuildUnitsAndProps()
	{
		// A test scene for unit movement and physics props, with no data manager.
		var path = Add<PathWaypoint>("/Path");
		path.waypoints = new System.Collections.Generic.List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 10) };
		// ToList makes a separate list, so movePoints starts with the same three points but
		// changing one list leaves the other alone.
		path.movePoints = path.waypoints.ToList();
		// One air unit per LoopType value, named /Air plus the value's name, all moving along the
		// line.
		foreach (LoopType loop in Enum.GetValues(typeof(LoopType)))
			Unit<AirUnitMove>("/Air" + loop, path, FollowType.Line, loop);
		Unit<AirUnitMove>("/AirWaypoint", path, FollowType.Waypoint, LoopType.Once);
		Unit<AirUnitMove>("/AirGuide", path, FollowType.Guide, LoopType.Once);
		// This unit gets no path.
		Unit<AirUnitMove>("/AirNoPath", null, FollowType.Line, LoopType.Once);
		// One land unit per FollowType, all ping-ponging, each with an Animation on a Controller
		// child and gravity 0.
		foreach (FollowType follow in Enum.GetValues(typeof(FollowType)))
		{
			var land = Unit<LandUnitMove>("/Land" + follow, path, follow, LoopType.Pingpong);
			Add<Animation>(Obj("Controller", land.gameObject));
			land.gravity = 0;
		}

		// A body moving 10 along z with aerodynamic resistance.
		var drag = Add<Rigidbody>("/DragBody");
		drag.velocity = new Vector3(0, 0, 10);
		Add<AerodynamicResistance>(drag.gameObject);
		// A body of mass 10 moving 10 along z, with a lift wing 1 unit above it. /LooseWing has a
		// Wing but no Rigidbody.
		var lifted = Add<Rigidbody>("/LiftBody");
		lifted.velocity = new Vector3(0, 0, 10);
		lifted.mass = 10;
		var wing = Add<Wing>(Obj("Wing", lifted.gameObject));
		wing.liftCoefficient = 0.02f;
		wing.transform.localPosition = new Vector3(0, 1, 0);
		Add<Wing>("/LooseWing").liftCoefficient = 0.02f;
		// A trigger zone and a visitor, both able to take part in the enter and exit commands.
		Add<Renderer>("/TriggerZone");
		Add<ToggleObjectTrigger>("/TriggerZone");
		Add<BoxCollider>("/Visitor");
		Add<Animation>("/Animated").clip = "spin";
		Add<ToggleAnimation>("/Animated");
	}

	static T Unit<T>(string name, PathWaypoint path, FollowType follow, LoopType loop) where T : Unit, new()
	{
		// Every unit is set not to wait on waypoints.
		var unit = Add<T>(name);
		unit.path = path;
		unit.followType = follow;
		unit.loopType = loop;
		unit.waitOnWaypoint = false;
		return unit;
	}
}
