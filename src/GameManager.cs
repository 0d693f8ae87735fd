/*
 * Coordinates a drone racing game across its scenes. Init subscribes to drone, checkpoint,
 * scoring, multiplayer, camera and save events, and turns them into this class's own static
 * events, such as gameFinished, pauseGame and readyToStart321GOCounter, for other systems to
 * handle. When the main level loads, it spawns the local drone (plus the peer's drone in RTM
 * races), starts the scoring system after a one-second delay and logs analytics. When the main
 * menu or career map loads, it starts menu music and may show starter pack, rate-our-game or ad
 * prompts. The gameEnded flag is shared state: GameFinished and every level load set it, a main
 * level load clears it, and respawning checks it before spawning.
 */
using UnityEngine;
using System.Collections;
using System;
using RalraTo;
using VELTERELUtilities;
using static Tags;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using UnityEngine.Analytics;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// Callers must run Init before any of the event wiring takes effect, because every subscription is
/// made there and not in a Unity lifecycle method.
/// </summary>
public class GameManager : VELTEREL_DR_Singleton<GameManager>, IInitCallBack
{

	/// <summary>
	/// Raised from OnLevelWasLoaded with the level's game type, after the player drone has been
	/// spawned and the delayed scoring start has been queued.
	/// </summary>
	public static event Action<GameType> startEnvironmentGen;

	public static event Action pauseGame;
	public static event Action resumeGame;
	/// <summary>
	/// Carries the length of the resume countdown in seconds, which is always resumeCounterTime, so
	/// listeners can show a countdown of the same length as the tween that resumes play.
	/// </summary>
	public static event Action<float> showResumeCounter;
	public static event Action gameFinished;
	public static event Action<int> giveBatteryCharges;
	public static event Action<int> consumeBatteryCharges;

	/// <summary>
	/// Raised by GameManager_onMainLevelLoadedAndReady for levels that are not RTM races, and by
	/// the multiplayer all-players-ready handler for RTM races.
	/// </summary>
	public static event Action readyToStart321GOCounter;

	public static event Action onMainLevelLoadedAndReady;

	/// <summary>
	/// Raised only when the cinematic camera finishes in an RTM race, which gives that mode its own
	/// ready signal in place of the loaded-and-ready path.
	/// </summary>
	public static event Action onRTMLocalPlayerReady;
	public static event Action onApplicationQuit;

	public static event Action<GameControlType> onControlChanged;

	public LayerMask envMask;

	public List<AudioClip> menuMusicPlaylist;
	public List<AudioClip> mainLevelPlaylist;

	public GameControlType ControlType;
	public PlayerHandType HandType;

	[HideInInspector]
	public Color mainLevelSkyColor;

	public bool takeUserToDronesMenu;

	/// <summary>
	/// Every initial spawn position declared near the end of the class starts at this z value, so
	/// all drones begin the same distance behind the origin.
	/// </summary>
	public const float droneStartZPos = -300f;


	private GameObject _localPlayer;
	public GameObject LocalPlayer{
		get{
			return _localPlayer;
		}
	}

	private Drone _localPlayerDroneScript;
	public Drone LocalPlayerDroneScript{
		get{
			return _localPlayerDroneScript;
		}
	}

	/// <summary>
	/// Records where the local drone died so RespawnPlayer can place the new drone at the same
	/// depth and a clamped height; its z is zeroed whenever the environment resets its origin.
	/// </summary>
	private Vector3 _droneDeathPos;

	private bool gameEnded = false;
	public bool isGameEnded{
		get{ 
			return gameEnded;
		}
	}

	/// <summary>
	/// Counts death events that have not been handled yet, so several deaths in the same short
	/// window lead to a single respawn decision.
	/// </summary>
	private int droneDeathTriggers;

	public const int maxBatteryCount = 10;

	public const int batteryAmtToConsumeForEveryRace = 1;

	public const string cashIconID = "DollarCoin";
	public const string goldIconID = "GoldCoin";

	public const float fogModeBonusCashMultiplier = 0.15f;
	public const float nightModeBonusCashMultiplier = 0.3f;

	public const string falconXID = "falconx";

	public const string starterPackDroneID = "orca";

	public const float starterPackDuration = 24 * 60f * 60f; 	//24 hrs;

	public const float mysteryBoxDuration = 4 * 60f * 60f;	//4 hrs

	public const int rateOurGameDuration = 1200;		//20 Mins

	public const int mysteryBoxCashProbability = 75;
	public const int mysteryBoxGoldProbability = 25;

	/// <summary>
	/// Each curve below reaches 0.3 at a later time for a higher class: C at 0.1, B at 0.125, A at
	/// 0.175 and S at 0.225, and all of them end at (1,1).
	/// </summary>
	public AnimationCurve droneAccCurve = new AnimationCurve(new Keyframe(0,0),new Keyframe(0.1f,0.3f),new Keyframe(1,1));

	public Dictionary<DroneData.DroneClass,AnimationCurve> droneAccelerationCurves = new Dictionary<DroneData.DroneClass, AnimationCurve>
	{
		{DroneData.DroneClass.C, new AnimationCurve(new Keyframe(0,0),new Keyframe(0.1f,0.3f),new Keyframe(1,1))},
		{DroneData.DroneClass.B, new AnimationCurve(new Keyframe(0,0),new Keyframe(0.125f,0.3f),new Keyframe(1,1))},
		{DroneData.DroneClass.A, new AnimationCurve(new Keyframe(0,0),new Keyframe(0.175f,0.3f),new Keyframe(1,1))},
		{DroneData.DroneClass.S, new AnimationCurve(new Keyframe(0,0),new Keyframe(0.225f,0.3f),new Keyframe(1,1))},
	};

	public AnimationCurve droneHandlingCurve;

	GameObject mainMenu;

	GameObject batteryDetailsMenu;

	GameObject _mpRoom;

	GameObject _starterPackMenu;

	GameObject _mysteryBoxMenu;

	/// <summary>
	/// Objects that must finish work before the app quits; WaitForAppQuitListenersAndThenQuit holds
	/// Application.Quit until this list is empty.
	/// </summary>
	List<GameObject> appQuitListeners = new List<GameObject> ();

	public const float resumeCounterTime = 1.5f;

	/// <summary>
	/// Reads the saved preferences, initialises both tween libraries and subscribes the handlers
	/// below, then invokes callBack once everything is wired. Repeated calls would subscribe each
	/// handler again, so every event would reach it more than once.
	/// </summary>
	public void Init(Action callBack){
		// Turns off Unity's default logger for the whole app from this point on.
		Debug.logger.logEnabled = false;
		SetBootCountRecord ();
		GetPlayerHandTypePref ();
		LeanTween.init ();
		DOTween.Init ();
		Drone.droneDeath += Drone_droneDeath;
		CheckPoint.checkPointCrossed += CheckPoint_checkPointCrossed;
		ScoringSystem.missionFailed += ScoringSystem_missionFailed;
		VELTEREL_DR_MultiplayerManager.allPlayersReadyToStartTheGame += VELTEREL_DR_MultiplayerManager_allPlayersReadyToStartTheGame;
		onMainLevelLoadedAndReady += GameManager_onMainLevelLoadedAndReady;
		VELTEREL_DR_CinematicCamera.cinematicAnimationEnd += VELTEREL_DR_CinematicCamera_cinematicAnimationEnd;
		GameDataManager.gameSaved += GameDataManager_gameSaved;
		EnvironmentGenerator.onOriginReset += EnvironmentGenerator_onOriginReset;
		VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
		LevelLoader.beforeLevelLoad += LevelLoader_beforeLevelLoad;
		callBack.Invoke ();
		UISplashScreen.UnRegisterSingleton (gameObject);
	}

	/// <summary>
	/// Unity calls this with true when the app goes to the background. The pause menu opens only
	/// during an unfinished race in the main level, so finished races and menu scenes are left as
	/// they are.
	/// </summary>
	void OnApplicationPause(bool isPaused){
		if (isPaused) {
			//Application is pausing on resume App; 
			bool isGamePlay = SceneManager.GetActiveScene ().name.Equals (GameLevels.MainLevel.ToString());
			if (isGamePlay) {
				if(!isGameEnded){
					PauseGameWithMenu ();
				}	
			}
		}
	}

	/// <summary>
	/// Handles every level load. The starter pack and mystery box timers are set up only on the
	/// move from the splash screen to the main menu, which normally happens once per launch.
	/// </summary>
	void LevelLoader_beforeLevelLoad (string lvlname)
	{
		if (lvlname.Equals (GameLevels.MainMenu.ToString())) {
			bool isSplashScreen = SceneManager.GetActiveScene ().name.Equals(GameLevels.SplashScreen.ToString());
			if (isSplashScreen) {
				InitStarterPack ();
				InitMysteryBoxData ();
			}
		}
		// Leaving the level ends its race, so a respawn still waiting spawns no drone.
		gameEnded = true;
	}

	/// <summary>
	/// Any balance change of the starter pack item marks the saved starter pack data as bought,
	/// which stops ProcessStarterPackUX from showing the offer again.
	/// </summary>
	void VirtualItem_onItemBalanceUpdated (RalraTo.VirtualItem item, int balance, int amtAdded)
	{
		if (item.ItemID.Equals ("velterel_dr_starter_pack")) {
			StarterPackData spd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetStarterPackData ();
			spd.isBought = true;
			VELTEREL_DR_Singleton<GameDataManager> .Instance.SetStarterPackData (spd);
		}
	}

	/// <summary>
	/// After each save, this method syncs ControlType with the saved user choice. onControlChanged
	/// fires only when the value actually differs, so saves that leave the choice unchanged raise
	/// no event.
	/// </summary>
	void GameDataManager_gameSaved ()
	{
		GameControlType type = VELTEREL_DR_Singleton<GameDataManager> .Instance.GetUserSelectedControlType ();
		if (ControlType != type) {
			ControlType = type;
			if (onControlChanged != null) {
				onControlChanged (type);
			}
		}
	}

	void EnvironmentGenerator_onOriginReset ()
	{
		// The environment has shifted its origin back to z = 0, so a pending respawn must use the
		// shifted depth rather than the old absolute one.
		_droneDeathPos.z = 0f;
	}

	void VELTEREL_DR_CinematicCamera_cinematicAnimationEnd ()
	{
		if (CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish) {
			if (onRTMLocalPlayerReady != null) {
				onRTMLocalPlayerReady ();
			}
		}
	}

	void GameManager_onMainLevelLoadedAndReady ()
	{
		// RTM races skip this path; their countdown is started by
		// VELTEREL_DR_MultiplayerManager_allPlayersReadyToStartTheGame once both players report
		// ready.
		if (CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish) {
			if (readyToStart321GOCounter != null) {
				readyToStart321GOCounter ();
			}
		}
	}

	void VELTEREL_DR_MultiplayerManager_allPlayersReadyToStartTheGame ()
	{
		if (readyToStart321GOCounter != null) {
			readyToStart321GOCounter ();
		}
	}

	void ScoringSystem_missionFailed ()
	{
		GameFinished ();	
	}

	void CheckPoint_checkPointCrossed (float addtime, CheckPoint.CheckPointType type)
	{
		if (type == CheckPoint.CheckPointType.Finish) {
			GameFinished ();
		}
	}

	/// <summary>
	/// Each death records the position and starts a decision coroutine; the counter makes sure only
	/// the first coroutine to wake up acts on the deaths gathered so far.
	/// </summary>
	void Drone_droneDeath ()
	{
		_droneDeathPos = _localPlayer.transform.localPosition;
		droneDeathTriggers ++;
		StartCoroutine (DecideDroneRespawnOnGameType ());
	}

	IEnumerator DecideDroneRespawnOnGameType(){
		// Waiting for the end of the frame plus a random 0.05 to 0.15 seconds lets other deaths in
		// the same moment add to the counter. The first coroutine to get past the wait resets the
		// counter to zero, and the others then find zero and do nothing.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (UnityEngine.Random.Range (0.05f,0.15f));
		if (droneDeathTriggers > 0) {
			droneDeathTriggers = 0;
			switch (CurrentGame.currentLevelData._gameType) {
			case GameType.Checkpoint:
				StartCoroutine (RespawnPlayer ());
				break;
			case GameType.RTMRaceToFinish:
				if (!VELTEREL_DR_Singleton<ScoringSystem>.Instance.RTM_IsGameEnded) {
					StartCoroutine (RespawnPlayer ());
				}
				break;
			// Highscore runs never respawn; the crash is handed to the scoring system.
			case GameType.Highscore:
				VELTEREL_DR_Singleton<ScoringSystem>.Instance.HighscoreModeDroneCrash ();
				break;
			case GameType.StarCollectRun:
				StartCoroutine (RespawnPlayer ());
				break;
			case GameType.LimitedCrashRun:
				StartCoroutine (RespawnPlayer ());
				break;
			default:
				break;
			}
		}
	}


	/// <summary>
	/// Registers this object with the loading screen for one second, then starts scoring. It
	/// unregisters before the objective pop-up and the ready event, so both come after loading
	/// ends.
	/// </summary>
	IEnumerator StartScoringSystemAfterEverythingLoads(){
		LevelLoader.RegisterLoadingObject (gameObject);
		yield return new WaitForSeconds (1f);
		VELTEREL_DR_Singleton<ScoringSystem>.Instance.Initialize ();
		LevelLoader.UnregisterLoadingObject (gameObject);
		ShowCurrentObjectivePopUp ();

		if (onMainLevelLoadedAndReady != null) {
			onMainLevelLoadedAndReady ();
		}
	}

	void ShowCurrentObjectivePopUp(){
		// Highscore and RTM races show no objective pop-up. Other levels wait 0.8 s through a
		// value tween used only as a timer. The tutorial level then opens the control selector,
		// and any other level pauses time until the info pop-up's callback resumes it.
		if (CurrentGame.currentLevelData._gameType != GameType.Highscore && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish) {
			LeanTween.value (gameObject, 0, 1, 0.8f).setOnComplete (delegate {
				if(CurrentGame.currentLevelData._levelID.Equals("tutorial")){
					VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.UI, "UI_TutorialControlSelect").GetComponent<UITutorialControlSelector>().Initialize();
				}else{
					PauseGameWithoutMenu ();
					VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(CurrentGame.currLevelObjText, delegate(bool val) {
						ResumeGame ();
					});
				}
			});
		}
	}

	/// <summary>
	/// Unity calls this after each scene load. The cached menu references are cleared first, so the
	/// Show and Open methods fetch new pooled items in the new scene instead of reusing objects
	/// from the old one.
	/// </summary>
	void OnLevelWasLoaded(){

		#region Releasing Old Objects
		mainMenu = null;
		batteryDetailsMenu = null;
		_mpRoom = null;
		_starterPackMenu =  null;
		_mysteryBoxMenu = null;
		#endregion

		// The career progress stat is updated and the data saved on every scene change, not only
		// after races.
		UpdateCareerProgressStat ();
		VELTEREL_DR_Singleton<GameDataManager> .Instance.Save ();
		Scene currScene = SceneManager.GetActiveScene ();
		if (currScene.name.Equals (GameLevels.MainLevel.ToString())) {
			// Keeps the screen awake during races; PauseGameWithoutMenu and PauseGameWithMenu put
			// back the system sleep setting, and ResumeGame sets this again.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			VELTEREL_DR_Singleton<AudioManager>.Instance.StopMusic(delegate {
				VELTEREL_DR_Singleton<AudioManager>.Instance.PlayPlayList(mainLevelPlaylist, 0.5f);
			});

			// Resets the per-race state before spawning so that stale deaths, positions or an
			// ended flag from the last race cannot reach this one.
			gameEnded = false;
			droneDeathTriggers = 0;
			_droneDeathPos = Vector3.zero;
			RespawnXPos = 0;
			// Saves the main camera's background colour as loaded, before anything else in the
			// race changes it.
			mainLevelSkyColor = Camera.main.backgroundColor;

			if(CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish){ //RTM spawning
				// The host flies on the right and the guest on the left, so both devices place the
				// two drones on opposite sides and their views agree.
				if(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._isHost){
					InitPlayer(RTMRightPlayerPos);
					InitMultiplayerPeer(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2dataCache,RTMLeftPlayerPos);
				}else{
					InitPlayer(RTMLeftPlayerPos);
					InitMultiplayerPeer(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2dataCache,RTMRightPlayerPos);
				}
			}else{
				InitPlayer (NormalPlayerPos);
			}

			StartCoroutine(StartScoringSystemAfterEverythingLoads());

			if(startEnvironmentGen != null){
				startEnvironmentGen (CurrentGame.currentLevelData._gameType);
			}


			// Sends one analytics event per main level load, with a different event name for RTM,
			// Highscore and all other (career) levels.
			if(CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish){
				Analytics.CustomEvent("1v1 Play Count",new Dictionary<string,object>{{
						"Drone Class",VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass.ToString()},
					{"Player Level",VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel},
					{"Player Current Cash",VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash},
					{"Player Current Gold",VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold},
				});
			}else if(CurrentGame.currentLevelData._gameType == GameType.Highscore){
				Analytics.CustomEvent("Highscore Mode Play Count",new Dictionary<string,object>{
					{"Player Level",VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel},
					{"Player Current Cash",VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash},
					{"Player Current Gold",VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold},
				});
			}else{
				Analytics.CustomEvent("Career Level Plays",new Dictionary<string,object>{{
						"Level Name","Level "+CurrentGame.currentLevelData._levelName},
					{"Player Level",VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel},
					{"Player Current Cash",VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash},
					{"Player Current Gold",VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold},
				});
			}

		}

		if (currScene.name.Equals (GameLevels.CareerLevelsMap.ToString())) {
			if (!VELTEREL_DR_Singleton<AudioManager>.Instance.IsMusicPlaying ()) {
				VELTEREL_DR_Singleton<AudioManager>.Instance.StopMusic(delegate {
					VELTEREL_DR_Singleton<AudioManager>.Instance.PlayPlayList(menuMusicPlaylist, 0.25f);
				});
			}
			ProcessStarterPackUX ();
		}

		if (currScene.name.Equals (GameLevels.MainMenu.ToString())) {
			if (!VELTEREL_DR_Singleton<AudioManager>.Instance.IsMusicPlaying ()) {
				VELTEREL_DR_Singleton<AudioManager>.Instance.StopMusic(delegate {
					VELTEREL_DR_Singleton<AudioManager>.Instance.PlayPlayList(menuMusicPlaylist, 0.25f);
				});
			}
			ShowMainMenu ();
			// Clears the current level data on return to the menu; PauseGameWithoutMenu and
			// PauseGameWithMenu check for null before they read it.
			CurrentGame.currentLevelData = null;
			ProcessStarterPackUX ();
			ProcessRateOurGameUX ();
			// The ad check is skipped only when the menu was reached straight from the splash
			// screen, so the first menu of a launch shows no ad.
			if (!VELTEREL_DR_Singleton<LevelLoader>.Instance.prevLevel.Equals (GameLevels.SplashScreen.ToString ())) {
				VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.CheckIfAdToBeShown ();
			}
		}

	}

	void GetPlayerHandTypePref(){
		// A stored 1 or a missing key gives right-handed; any other stored value gives
		// left-handed.
		int handtype = PlayerPrefs.GetInt ("HandType",1);
		if (handtype == 1) {
			HandType = PlayerHandType.RightHanded;
		} else {
			HandType = PlayerHandType.LeftHanded;
		}
	}

	#region GameLoop

	void SetBootCountRecord(){
		// Adds one to a persisted counter each time Init runs, starting from 0 when the key is
		// missing.
		int bootCount = PlayerPrefs.GetInt ("BootCount", 0);
		bootCount ++;
		PlayerPrefs.SetInt ("BootCount",bootCount);
	}

	#endregion

	#region Player Spawning

	void ShowRespawningUI(){
		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.UI, "UI_DroneRespawnPanel");
	}

	/// <summary>
	/// Showcase drones also replace _localPlayerDroneScript but leave _localPlayer unchanged, so
	/// they do not count as the racing player.
	/// </summary>
	public GameObject InitDroneInShowcaseMode(string droneID, Vector3 pos){
		GameObject playerObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.Player, droneID);
		_localPlayerDroneScript = playerObj.GetComponent<Drone>();
		_localPlayerDroneScript.Initialize (Drone.DroneMode.Showcase, pos, false);
		return playerObj;
	}


	/// <summary>
	/// The peer's drone is taken from the pool by the peer's drone name and set up from the peer's
	/// cached data; no reference to it is stored here.
	/// </summary>
	void InitMultiplayerPeer(VELTEREL_DR_MP_PlayerData p2data, Vector3 pos){
		GameObject playerObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.Player,p2data._currDroneName);
		Drone _p2Drone = playerObj.GetComponent<Drone>();
		_p2Drone.InitializeMultiplayerPeer(Drone.DroneMode.MultiplayerPeer, pos,p2data._dcd); 
	}

	void InitPlayer(Vector3 pos){
		GameObject playerObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.Player, VELTEREL_DR_Singleton<DronesDataManager> .Instance.GetCurrentSelectedDrone());
		_localPlayerDroneScript = playerObj.GetComponent<Drone>();
		_localPlayerDroneScript.Initialize (Drone.DroneMode.Normal, pos, false);
		_localPlayer = playerObj;
	}

	/// <summary>
	/// Shows the respawn panel, waits one second and spawns a new drone of the selected type. A
	/// race end, or a scene change during the wait, cancels the spawn; the Scene struct comparison
	/// also treats a reload of the same scene as a change.
	/// </summary>
	IEnumerator RespawnPlayer(){
		if (!gameEnded) {
			ShowRespawningUI ();
			Scene scene = SceneManager.GetActiveScene ();
			// The one-second wait gives the respawn panel time to show before the new drone
			// appears, unless the race ended or another scene (or the same one again) was loaded.
			yield return new WaitForSeconds (1.0f);
			if (gameEnded || !scene.Equals (SceneManager.GetActiveScene ()))
				yield break;
			GameObject playerObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.Player, VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetCurrentSelectedDrone ());
			_localPlayerDroneScript = playerObj.GetComponent<Drone> ();
			float ypos = _droneDeathPos.y;
			// The height is clamped to the range 30 to 180. For example, a death at y = 220
			// respawns at 180 and a death at y = 10 respawns at 30.
			if (ypos > 180f) {
				ypos = 180f;
			} else if (ypos < 30f) {
				ypos = 30f;
			}
			// The new drone uses RespawnXPos for x, the clamped height for y and the death depth
			// for z. The final true flag marks this as a respawn, unlike the initial spawn.
			_localPlayerDroneScript.Initialize (Drone.DroneMode.Normal, new Vector3 (RespawnXPos, ypos, _droneDeathPos.z), true);
			_localPlayer = playerObj;
		}
	}

	#endregion

	#region MysteryBox

	void InitMysteryBoxData(){
		MysteryBoxData data = VELTEREL_DR_Singleton<GameDataManager> .Instance.GetMysteryBoxData ();
		DateTime stamp;
		// A default DateTime means the timer was never set, so it starts now. Otherwise the stored
		// stamp is only converted to UTC, which keeps a running timer from restarting on each
		// launch.
		if (data.LastOpenedTimerStamp == default(DateTime)) {
			stamp = UnbiasedTime.Instance.UtcNow ();
		} else {
			stamp = data.LastOpenedTimerStamp.ToUniversalTime();
		}
		data.LastOpenedTimerStamp = stamp;
		VELTEREL_DR_Singleton<GameDataManager> .Instance.SetMysteryBoxData (data);
	}

	/// <summary>
	/// Player level picks the range: below 5, 5 to 9, 10 to 14, and 15 or above. For example, level
	/// 12 draws cash from 1500 to 3000 or gold from 1.6 to 4.
	/// </summary>
	public MysteryBoxReward GetMysteryBoxReward(){
		int lvl = VELTEREL_DR_Singleton<ProgressionManager> .Instance.CurrLevel;
		float maxCash, minCash, minGold, maxGold;
		if(lvl < 5){ 
			minCash = 250f;
			maxCash = 750f;
			minGold = 0.6f;
			maxGold = 2f;
		}else if(lvl < 10){
			minCash = 750f;
			maxCash = 1500f;
			minGold = 1f;
			maxGold = 3f;
		}else if(lvl < 15){
			minCash = 1500f;
			maxCash = 3000f;
			minGold = 1.6f;
			maxGold = 4f;
		}
		else{
			minCash = 3000f;
			maxCash = 5000f;
			minGold = 3f;
			maxGold = 5f;
		}

		MysteryBoxReward reward = new MysteryBoxReward ();
		// Integer Random.Range leaves out the upper bound, so prob is between 0 and 100. Cash is
		// chosen when prob is at most 75, and gold otherwise.
		int prob = 	UnityEngine.Random.Range(0,101);
		if (prob <= mysteryBoxCashProbability) {
			reward.rewardType = MysteryBoxRewardType.Cash;
			float cash = UnityEngine.Random.Range (minCash, maxCash);
			// Rounds cash to the nearest hundred, with halves going up. For example, 1234.5 has a
			// remainder of 34.5, so it gives 12 × 100 = 1200, while 1267 has a remainder of 67, so
			// it gives 13 × 100 = 1300.
			if (cash % 100 < 50) {
				cash = (int)(cash / 100f);
				cash = cash * 100;
			} else {
				cash = (int)(cash / 100f)+1;
				cash = cash * 100;
			}
			reward.amount = (int)cash;
		} else {
			reward.rewardType = MysteryBoxRewardType.Gold;
			float gold = UnityEngine.Random.Range (minGold, maxGold);
			// Rounds gold to the nearest whole number with halves going up: 2.6 becomes 3 and 1.3
			// becomes 1. The lowest band's 0.6 minimum therefore never gives less than 1.
			if ((gold - (int)gold) < 0.5f) {
				gold = (int)gold;
			} else {
				gold = ((int)gold)+1;
			}
			reward.amount = (int)gold;

		}
		return reward;
	}

	/// <summary>
	/// Returns the seconds left until four hours after the last opening, measured with
	/// UnbiasedTime. The result is negative once the box is available; for example, opened 5 hours
	/// ago gives -3600.
	/// </summary>
	public int GetMysteryBoxTimeLeft(){
		MysteryBoxData data = VELTEREL_DR_Singleton<GameDataManager> .Instance.GetMysteryBoxData ();
		DateTime timestamp = data.LastOpenedTimerStamp.ToUniversalTime ();
		timestamp = timestamp.AddSeconds(mysteryBoxDuration);
		int timeLeft = (int)(timestamp-UnbiasedTime.Instance.UtcNow()).TotalSeconds;
		return timeLeft;
	}

	#endregion

	#region StarterPack
	void InitStarterPack(){
		StarterPackData data = VELTEREL_DR_Singleton<GameDataManager> .Instance.GetStarterPackData ();
		// A positive store balance marks the pack bought even if the saved data missed the
		// purchase event.
		if (VirtualStorage.GetItemBalance("velterel_dr_starter_pack") > 0) {
			data.isBought = true;
		}

		DateTime timestamp;
		if (data.StarterPackTimerStamp == default(DateTime)) {
			timestamp = UnbiasedTime.Instance.UtcNow ();
		} else {
			timestamp = data.StarterPackTimerStamp.ToUniversalTime();
		}
		data.StarterPackTimerStamp = timestamp;
		VELTEREL_DR_Singleton<GameDataManager> .Instance.SetStarterPackData (data);
	}

	/// <summary>
	/// Does nothing once the pack is bought. Otherwise it opens the offer at most once per call:
	/// first when play time reaches 1800 s for the first time, then when the elapsed share of the
	/// 24-hour window passes the highest quarter not yet marked.
	/// </summary>
	void ProcessStarterPackUX(){
		if (VELTEREL_DR_Singleton<GameDataManager> .Instance.GetStarterPackData().isBought) {
			return;
		}
		// The play-time trigger is guarded by its own flag, so it fires only once no matter how
		// the quarter flags are set.
		int playTime = VELTEREL_DR_Singleton<GameStatistics> .Instance.GetGameStat("STAT_PLAY_TIME").Count;
		if (playTime >= 1800 && PlayerPrefs.GetInt ("StarterPack30Mins",0) == 0) {
			PlayerPrefs.SetInt ("StarterPack30Mins",1);
			OpenStarterPackMenu (string.Empty);
			return;
		}

		TimeSpan timespan = GetStarterPackTimeSpanCurrent ();
		// Despite its name, this value is the elapsed fraction of the window, 1 minus time left
		// divided by duration. For example, 12 h left gives 0.5 and 18 h left gives 0.25. An
		// expired timer has negative time left, which gives a value of at least 1.
		float totalSeconds = 1f - (float)(timespan.TotalSeconds/starterPackDuration);
		// With 12 h left, the value is 0.5, which is not above 0.5 but is above 0.25. If
		// StarterPack25 is unset, the offer opens and that flag is set, so the next prompt waits
		// until the value passes 0.5.
		if (totalSeconds >= 1f && PlayerPrefs.GetInt ("StarterPack100",0) == 0) {
			OpenStarterPackMenu (string.Empty);
			SetStarterPackPref (totalSeconds);
			return;
		}else if (totalSeconds > 0.75f && PlayerPrefs.GetInt ("StarterPack75",0) == 0) {
			OpenStarterPackMenu (string.Empty);
			SetStarterPackPref (totalSeconds);
			return;
		}else if (totalSeconds > 0.50f && PlayerPrefs.GetInt ("StarterPack50",0) == 0) {
			OpenStarterPackMenu (string.Empty);
			SetStarterPackPref (totalSeconds);
			return;
		}else if (totalSeconds > 0.25f && PlayerPrefs.GetInt ("StarterPack25",0) == 0) {
			OpenStarterPackMenu (string.Empty);
			SetStarterPackPref (totalSeconds);
			return;
		}

	}

	/// <summary>
	/// Sets the flag for the highest threshold passed and for every lower one, so a player who
	/// returns late sees one prompt instead of several in a row. For example, 0.8 sets the 75, 50
	/// and 25 flags.
	/// </summary>
	public void SetStarterPackPref(float percent){
		if (percent >= 1) {
			PlayerPrefs.SetInt ("StarterPack100",1);
			PlayerPrefs.SetInt ("StarterPack75",1);
			PlayerPrefs.SetInt ("StarterPack50",1);
			PlayerPrefs.SetInt ("StarterPack25",1);
		}else if (percent > 0.75f) {
			PlayerPrefs.SetInt ("StarterPack75",1);
			PlayerPrefs.SetInt ("StarterPack50",1);
			PlayerPrefs.SetInt ("StarterPack25",1);
		}else if (percent > 0.5f) {
			PlayerPrefs.SetInt ("StarterPack50",1);
			PlayerPrefs.SetInt ("StarterPack25",1);		
		}else if (percent > 0.25f) {
			PlayerPrefs.SetInt ("StarterPack25",1);
		}
	}

	/// <summary>
	/// Returns the time left until the stamp plus 24 hours, measured with UnbiasedTime; the result
	/// is negative after the window ends.
	/// </summary>
	TimeSpan GetStarterPackTimeSpanCurrent(){
		StarterPackData data = VELTEREL_DR_Singleton<GameDataManager> .Instance.GetStarterPackData ();
		DateTime timestamp = data.StarterPackTimerStamp.ToUniversalTime ();
		timestamp = timestamp.AddSeconds(starterPackDuration);
		TimeSpan timeLeft = (timestamp-UnbiasedTime.Instance.UtcNow());
		return timeLeft;
	}

	#endregion

	#region Rate Our Game
	/// <summary>
	/// Runs only while the stored result is 0, meaning the player never answered or chose Later.
	/// The menu appears once at least 1200 s of play have passed since the last Later.
	/// </summary>
	void ProcessRateOurGameUX(){
		int rateOurGamePromptCount = PlayerPrefs.GetInt ("RateOurGameResult",0);
		if (rateOurGamePromptCount == 0) {
			int lastGamePlayTime = PlayerPrefs.GetInt ("LastRateOurGameGamePlayTime",0);
			int playTime = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetStatValue ("STAT_PLAY_TIME");
			int timerDifference = playTime - lastGamePlayTime;
			// For example, a Later recorded at 1500 s of play with 2600 s now gives 1100 / 1200 =
			// 0, so no prompt; at 2700 s it gives 1, so the prompt opens.
			int multiple = timerDifference/rateOurGameDuration;	//1200s==20mins
			if (multiple >= 1) {
				VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_RateOurGameMenu");
			}
		}
	}

	/// <summary>
	/// Later keeps the prompt active and records the current play time as the new baseline. Yes
	/// stores 1 and every other answer stores 2, and both stop future prompts.
	/// </summary>
	public void SetRateOurGameResult(RateOurGameResult res){
		if (res == RateOurGameResult.Later) {
			PlayerPrefs.SetInt ("RateOurGameResult",0);
			int playTime = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetStatValue ("STAT_PLAY_TIME");
			PlayerPrefs.SetInt ("LastRateOurGameGamePlayTime",playTime);
		} else if (res == RateOurGameResult.Yes) {
			PlayerPrefs.SetInt ("RateOurGameResult",1);
		} else {
			PlayerPrefs.SetInt ("RateOurGameResult",2);
		}
	}
	#endregion


	#region GameFlow

	/// <summary>
	/// Setting gameEnded before raising the event means handlers that call RespawnDrone or
	/// ResumeGameWithCounter already see the race as over.
	/// </summary>
	public void GameFinished(){
		gameEnded = true;
		if (gameFinished != null) {
			gameFinished ();
		}
	}

	public void RespawnDrone(){
		StartCoroutine (RespawnPlayer ());
	}

	public void ResetOrigins(){
		_localPlayer.transform.localPosition = new Vector3 (_localPlayer.transform.localPosition.x, _localPlayer.transform.localPosition.y,0);
		VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.ResetOriginOfActive ();
	}

	public void PauseGameWithoutMenu(){
		// The guard on timeScale makes a second pause call do nothing while time is frozen. In RTM
		// races time is never frozen, so this guard never trips there, and pauseGame fires on
		// every call.
		if (Time.timeScale != 0) {
			if (CurrentGame.currentLevelData != null && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish) {
				Time.timeScale = 0;
			}
			if (pauseGame != null) {
				pauseGame();
			}
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public void PauseGameWithMenu(){
		if (Time.timeScale != 0) {
			if (CurrentGame.currentLevelData != null && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish) {
				Time.timeScale = 0;
			}
			VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_PauseMenu");
			if (pauseGame != null) {
				pauseGame ();
			}
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public void ResumeGame(){
		Time.timeScale = 1;
		if (resumeGame != null) {
			resumeGame ();
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void ResumeGameWithCounter(){
		if (!isGameEnded) {
			if (showResumeCounter != null) {
				showResumeCounter (resumeCounterTime);
			}
			// The tween ignores the time scale, so it counts down even while timeScale is 0.
			// ResumeGame runs after 1.5 real seconds, the same length passed to showResumeCounter.
			LeanTween.value (gameObject, resumeCounterTime, 0, resumeCounterTime).setIgnoreTimeScale (true).setOnComplete (delegate {
				ResumeGame ();
			});
		} else {
			ResumeGame();
		}
	}

	/// <summary>
	/// Leaves the multiplayer room and ends the scoring session before loading the menu.
	/// </summary>
	public void EndGameSessionAndReturnToHome(){
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.LeaveMPRoom ();
		VELTEREL_DR_Singleton<ScoringSystem>.Instance.EndCurrentSession ();	
		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (GameLevels.MainMenu);
	}

	#endregion


	#region MainMenuUI
	/// <summary>
	/// A new pooled menu is fetched when none is cached, or when the cached one is no longer active
	/// in the hierarchy, which covers a menu that was returned to the pool elsewhere.
	/// </summary>
	public void ShowMainMenu(){
		if (mainMenu == null) {
			mainMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.UI, "UI_MainMenu");
		} else {
			if (!mainMenu.activeInHierarchy) {
				mainMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.UI, "UI_MainMenu");
			}
		}
	}

	/// <summary>
	/// The callback is passed to the pool's return call; if no menu is cached, nothing is returned
	/// and the callback is never invoked.
	/// </summary>
	public void HideMainMenu(Action returnCallback = null){
		if (mainMenu != null) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (mainMenu,returnCallback);
			mainMenu = null;
		}
	}

	public void OpenStore(){
		VELTEREL_DR_Singleton<ObjectPool> .Instance.GetItemFromPool (GameTags.UI, "UI_Store");
	}
		
	public void OpenMPRoom(){
		// An inactive or missing room is fetched fresh from the pool, while an active room is
		// reused; both paths initialise the room again, so a second call resets its state.
		if (_mpRoom == null || !_mpRoom.activeInHierarchy) {
			_mpRoom = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_MPRoom");
			_mpRoom.GetComponent<UIMPRoom>().Initialize();
		} else {
			_mpRoom.GetComponent<UIMPRoom>().Initialize();
		}
	}

	public void OpenOrReloadMPRoomWithP2DataReady(VELTEREL_DR_MP_PlayerData p2data){
		if (_mpRoom == null || !_mpRoom.activeInHierarchy) {
			_mpRoom = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_MPRoom");
			_mpRoom.GetComponent<UIMPRoom>().InitializeWithP2Data(p2data);
		} else {
			_mpRoom.GetComponent<UIMPRoom>().InitializeWithP2Data(p2data);
		}
	}

	public void OpenMPRoomFromInviteAccept(){
		if (_mpRoom == null || !_mpRoom.activeInHierarchy) {
			_mpRoom = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_MPRoom");
			_mpRoom.GetComponent<UIMPRoom>().InitializeOnInviteAccepted();
		} else {
			_mpRoom.GetComponent<UIMPRoom>().InitializeOnInviteAccepted();
		}
	}

	public void CloseMPRoom(){
		if (_mpRoom != null) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(_mpRoom);
			_mpRoom = null;
		}
	}

	public void OpenStarterPackMenu(string msg = ""){
		// An offer that is already active is left alone, so repeated calls during the same visit
		// do not re-initialise it with a new message.
		if (_starterPackMenu == null || !_starterPackMenu.activeInHierarchy) {
			_starterPackMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.UI,"UI_StarterPackMenu");
			_starterPackMenu.GetComponent<UIStarterPackMenu>().Initialize(msg);
		}
	}

	public void CloseStarterPackMenu(){
		if (_starterPackMenu != null) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(_starterPackMenu);
			_starterPackMenu = null;
		}
	}

	public void OpenObjectivesMenu(){
		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_ObjectivesMenu");
	}

	#endregion


	#region General utilities

	/// <summary>
	/// Maps currency IDs to their icon sprite names; any other ID is returned unchanged, so it must
	/// already be a sprite name.
	/// </summary>
	public string GetSpriteNameForVirtualItemID(string vid){
		string tempSpr = string.Empty;
		switch (vid) {
		case "Cash":
			tempSpr = cashIconID;
			break;
		case "Gold":
			tempSpr = goldIconID;
			break;
		case "XP":
			tempSpr = "XPStarWithText";
			break;
		default:
			tempSpr = vid;
			break;
		}
		return tempSpr;
	}

	/// <summary>
	/// Returns the seconds left in the starter pack window; the value goes negative once the window
	/// has ended.
	/// </summary>
	public float GetStarterPackTimerEndSeconds(){
		return (float)GetStarterPackTimeSpanCurrent().TotalSeconds;
	}
		
	#endregion

	#region BatteryData-Handling
	public int GetCurrentBatteryCount(){
		return VELTEREL_DR_Singleton<GameDataManager>.Instance.GetBatteryData().currBatteryCount;
	}

	/// <summary>
	/// Owning the infinite battery item always allows play. Otherwise at least one charge is
	/// needed, and a refusal also opens the battery details menu.
	/// </summary>
	public bool DoesUserHaveEnoughBattery(){
		if (VirtualStorage.GetItemBalance ("velterel_dr_infinite_battery") > 0) {
			return true;
		}
		if (GetCurrentBatteryCount () >= 1) {
			return true;
		}
		OpenBatteryDetails ();
		return false;
	}

	public void GiveBatteryCharges(int count){
		VELTEREL_DR_Singleton<GameDataManager> .Instance.GiveBatteryCharges (count);
		if (giveBatteryCharges != null) {
			giveBatteryCharges (count);
		}
	}

	/// <summary>
	/// With the infinite battery item, nothing is consumed, and neither the event nor the sound
	/// fires.
	/// </summary>
	public void ConsumeBatteryCharges(int count){
		if (VirtualStorage.GetItemBalance ("velterel_dr_infinite_battery") > 0) {
			return;
		}
		VELTEREL_DR_Singleton<GameDataManager> .Instance.ConsumeBatteryCharge (count);
		if (consumeBatteryCharges != null) {
			consumeBatteryCharges (count);
		}
		VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip ("BatteryConsume");
	}

	public void ConsumeOneGamesWorthBattery(){
		ConsumeBatteryCharges (batteryAmtToConsumeForEveryRace);
	}

	public void OpenBatteryDetails(){
		if (batteryDetailsMenu == null) {
			batteryDetailsMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_BatteryDetails");
		} else {
			if(!batteryDetailsMenu.activeInHierarchy){
				batteryDetailsMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_BatteryDetails");	
			}
		}
	}

	public void CloseBatteryDetailsMenu(){
		if (batteryDetailsMenu != null) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (batteryDetailsMenu);
			batteryDetailsMenu = null;
		}
	}

	#endregion

	#region MysteryBoxData-Handling

	public void OpenMysteryBoxMenu(){
		// Unlike the other menus, this check looks only for null, so a cached menu that was
		// deactivated elsewhere is not fetched again until CloseMysteryBoxMenu or a scene load
		// clears it.
		if (_mysteryBoxMenu == null) {
			_mysteryBoxMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (GameTags.UI, "UI_MysteryBoxMenu");
		}
	}

	public void CloseMysteryBoxMenu(){
		if (_mysteryBoxMenu != null) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (_mysteryBoxMenu);
			_mysteryBoxMenu = null;
		}
	}

	#endregion		

	#region RTM RaceToFinish-specific Data

	public Dictionary<DroneData.DroneClass,RTM_ClassReward> RTM_DroneClassRewardsDict = new Dictionary<DroneData.DroneClass, RTM_ClassReward>{
		{DroneData.DroneClass.C,new RTM_ClassReward(800,150)},
		{DroneData.DroneClass.B,new RTM_ClassReward(1600,250)},
		{DroneData.DroneClass.A,new RTM_ClassReward(3000,350)},
		{DroneData.DroneClass.S,new RTM_ClassReward(6000,500)},
	};

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for a class with no entry.
	/// </summary>
	public RTM_ClassReward GetRTMRewardForDroneClass(DroneData.DroneClass drclass){
		return RTM_DroneClassRewardsDict [drclass];
	}
		
	public int GetRTMEntryFeeForDroneClass(DroneData.DroneClass drclass){
		RTM_ClassReward rwd = GetRTMRewardForDroneClass (drclass);
		// The entry fee is half the cash reward, using integer division. For example, class C pays
		// 800, so its fee is 400.
		return rwd.cash/2;
	}
	#endregion


	#region Environment Game Type Toggle Variables
	public Dictionary<WeatherType,int> EndlessModeUnlockDict = new Dictionary<WeatherType, int>{
		{WeatherType.Sun,1},
		{WeatherType.Fog,8},
		{WeatherType.Night,13}
	};

	/// <summary>
	/// Returns the player level at which endless mode unlocks for a weather type; a weather type
	/// missing from the dictionary throws KeyNotFoundException.
	/// </summary>
	public int GetEndlessModeUnlockLevel(WeatherType modeType){
		return EndlessModeUnlockDict [modeType];
	}
	#endregion

	#region Quit Application

	/// <summary>
	/// Handlers of onApplicationQuit can call RegisterAppQuitListener and unregister when their
	/// work is done; the app quits only after every registered object has unregistered.
	/// </summary>
	public void QuitApplication(){

		VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.ShowInterstitialAd ();

		if (onApplicationQuit != null) {
			onApplicationQuit ();
		}

		StartCoroutine (WaitForAppQuitListenersAndThenQuit ());
	}

	IEnumerator WaitForAppQuitListenersAndThenQuit(){
		// Waiting one frame first lets any registration made in response to onApplicationQuit show
		// up in the list before it is checked.
		yield return null;
		while (appQuitListeners.Count > 0) {
			yield return null;
		}
		Application.Quit ();
	}

	public void RegisterAppQuitListener(GameObject obj){
		// Registering an object twice adds it only once, so one unregister call removes it fully.
		if (!appQuitListeners.Contains (obj)) {
			appQuitListeners.Add (obj);
		}
	}

	public void UnregisterAppQuitListener(GameObject obj){
		if (appQuitListeners.Contains (obj)) {
			appQuitListeners.Remove (obj);
		}
	}

	#endregion

	/// <summary>
	/// The two RTM drones start 70 units apart at height 50, and single-player runs start centred
	/// at height 100.
	/// </summary>
	Vector3 RTMLeftPlayerPos = new Vector3 (-35,50,droneStartZPos);
	Vector3 RTMRightPlayerPos = new Vector3 (35,50,droneStartZPos);
	Vector3 NormalPlayerPos = new Vector3 (0,100,droneStartZPos);
	/// <summary>
	/// Used as the x of every respawn; it is reset to 0 on each main level load.
	/// </summary>
	public float RespawnXPos = 0f;

	public string GetIconNameForWeatherType (WeatherType wtype)
	{
		// Fog uses the cloudy icon, and any unlisted weather type falls back to the sunny icon.
		switch (wtype) {
		case WeatherType.Sun:
			return "SunnyIcon";
		case WeatherType.Fog:
			return "CloudyIcon";
		case WeatherType.Night:
			return "NightIcon";
		default:
			return "SunnyIcon";
		}
	}

	#region CareerCompletionStatus

	public float GetCareerCompletionPercentage(){
		float percent = 0;
		// Each level contributes up to 1.0: 0.5 for completion and 0.5 for the bonus.
		// With 10 levels, 6 completed and 2 of them with bonus, the sum is 4.0, giving 4.0 / 10 *
		// 100 = 40%.
		List<string> levels = VELTEREL_DR_Singleton<EnvironmentGenerator> .Instance.GetAllLevelIDS ();
		for (int j = 0; j < levels.Count; j++) {
			if(VELTEREL_DR_Singleton<GameDataManager>.Instance.GetCompletionStatusOfLevel(levels[j])){
				percent += 0.5f;
			}
			if(VELTEREL_DR_Singleton<GameDataManager>.Instance.GetBonusCompletionStatusOfLevel(levels[j])){
				percent += 0.5f;
			}
		}
		// An empty level list makes this 0 / 0, which gives NaN in float arithmetic.
		percent = (percent / levels.Count) * 100f;
		return percent;
	}

	void UpdateCareerProgressStat(){
		float prog = GetCareerCompletionPercentage ();
		// The cast to int drops the fraction, so 67.5% is logged as 67.
		VELTEREL_DR_Singleton<GameStatistics> .Instance.LogMaxStat ("STAT_CAREER_PROGRESS", (int)prog);
	}
	#endregion

}
