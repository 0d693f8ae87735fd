using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using RalraTo;

/// <summary>
/// Scores the current game session and tells the HUD about timers, bonuses and the session's end.
/// Timed levels count down from the level's initial time once the player has control; at the end
/// it gives the rewards, saves the level's completion and opens the result screen.
/// </summary>
public class ScoringSystem : VELTEREL_DR_Singleton<ScoringSystem>
{
	public static event Action GameSessionEnded;
	public static event Action RTM_GameEnded;
	public static event Action RTM_stopWaitingForP2;
	public static event Action missionFailed;
	public static event Action showTimer;
	public static event Action hideTimer;
	public static event Action speedBonusActive;
	public static event Action speedBonusInactive;
	public static event Action onNearMiss;
	public static event Action<int, float> onFlipCombo;
	public static event Action onFlipComboEnd;

	// Written by UIMainGame when the level starts.
	public Text scoreText;
	public Text objectiveProgressText;

	private float _timerValue;
	private float _speedBonusVal;
	private float _flipBonusTime;
	private int _flipBonusCash;
	private float _flipComboScore;
	private bool _rtmIsGameEnded;

	private bool isSessionActive;
	private bool isTimed;
	private bool isTimerRunning;
	private bool isTimeUp;

	// 1v1: each racer's result, the local clock from "GO", and whether the opponent is awaited.
	private RTMPlayerScoreData _rtmP1;
	private RTMPlayerScoreData _rtmP2;
	private float _rtmStartTime;
	private bool _rtmWaitingForP2;
	public float rtmWaitForP2Time = 30f;

	// Highscore (endless): the distance flown and the score won on top of it, the cash and gold
	// picked up, and the gold a continue costs.
	private bool isHighscoreRun;
	private bool isHighscoreCounting;
	private float _distance;
	private float _highscoreBonus;
	private int _cashCollected;
	private int _goldCollected;
	public int highscoreContinueGold = 5;
	const float highscoreNearMissScore = 500f;

	public float TimerValue { get { return _timerValue; } }
	public float SpeedBonusVal { get { return _speedBonusVal; } }
	public float FlipBonusTime { get { return _flipBonusTime; } }
	public int FlipBonusCash { get { return _flipBonusCash; } }
	public bool RTM_IsGameEnded { get { return _rtmIsGameEnded; } }

	// Star runs count the stars picked up and crash-limited runs the crashes. A flip within
	// flipComboLifeTime of the last one carries the combo on; each step is worth a near miss more
	// (seconds on the clock, 1v1 cash paid with the 1v1 result, endless score). Top speed holds the
	// speed bonus.
	private int _starsCollected;
	private int _crashes;
	private int _flipCashWon;
	private int _nearMissCashWon;
	private int _flipComboNumber;
	private float _flipComboTimeLeft;
	private bool isSpeedBonusActive;
	public float flipComboLifeTime = 3f;
	const float nearMissBonusTime = 0.5f;
	const int flipComboCash = 10;
	const float flipComboScore = 500f;
	const float speedBonusMinSpeed = 320f;

	void OnEnable()
	{
		UIMainGame.giveControlToUser += UIMainGame_giveControlToUser;
		CheckPoint.checkPointCrossed += CheckPoint_checkPointCrossed;
		GameManager.gameFinished += GameManager_gameFinished;
		VELTEREL_DR_MultiplayerManager.playerFinishedRaceWithTime += VELTEREL_DR_MultiplayerManager_playerFinishedRaceWithTime;
		VELTEREL_DR_MultiplayerManager.opponentPlayerLeftRoom += VELTEREL_DR_MultiplayerManager_opponentPlayerLeftRoom;
		VELTEREL_DR_MultiplayerManager.rtmGameVoid += VELTEREL_DR_MultiplayerManager_rtmGameVoid;
		UIHighscoreContinueMenu.isContinueResult += UIHighscoreContinueMenu_isContinueResult;
		Pickup.onPickup += Pickup_onPickup;
		onFlipCombo += ScoringSystem_onFlipCombo;
		onNearMiss += ScoringSystem_onNearMiss;
		DroneController.flipComplete += DroneController_flipComplete;
		NearMissObjectTrigger.nearMissToObject += NearMissObjectTrigger_nearMissToObject;
		Drone.droneDeath += Drone_droneDeath;
	}

	void OnDisable()
	{
		UIMainGame.giveControlToUser -= UIMainGame_giveControlToUser;
		CheckPoint.checkPointCrossed -= CheckPoint_checkPointCrossed;
		GameManager.gameFinished -= GameManager_gameFinished;
		VELTEREL_DR_MultiplayerManager.playerFinishedRaceWithTime -= VELTEREL_DR_MultiplayerManager_playerFinishedRaceWithTime;
		VELTEREL_DR_MultiplayerManager.opponentPlayerLeftRoom -= VELTEREL_DR_MultiplayerManager_opponentPlayerLeftRoom;
		VELTEREL_DR_MultiplayerManager.rtmGameVoid -= VELTEREL_DR_MultiplayerManager_rtmGameVoid;
		UIHighscoreContinueMenu.isContinueResult -= UIHighscoreContinueMenu_isContinueResult;
		Pickup.onPickup -= Pickup_onPickup;
		onFlipCombo -= ScoringSystem_onFlipCombo;
		onNearMiss -= ScoringSystem_onNearMiss;
		DroneController.flipComplete -= DroneController_flipComplete;
		NearMissObjectTrigger.nearMissToObject -= NearMissObjectTrigger_nearMissToObject;
		Drone.droneDeath -= Drone_droneDeath;
	}

	void Start()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	/// <summary>
	/// Starts a new session for CurrentGame.currentLevelData.
	/// </summary>
	public void Initialize()
	{
		_timerValue = 0;
		_speedBonusVal = 0;
		_flipBonusTime = 0;
		_flipBonusCash = 0;
		_flipComboScore = 0;
		_rtmIsGameEnded = false;
		_rtmStartTime = 0;
		_rtmP1 = null;
		_rtmP2 = null;
		_rtmWaitingForP2 = false;
		isSessionActive = true;
		isTimerRunning = false;
		isTimeUp = false;
		isTimed = false;
		isHighscoreRun = false;
		isHighscoreCounting = false;
		_distance = 0;
		_highscoreBonus = 0;
		_cashCollected = 0;
		_goldCollected = 0;
		_starsCollected = 0;
		_crashes = 0;
		_flipCashWon = 0;
		_nearMissCashWon = 0;
		_flipComboNumber = 0;

		switch (CurrentGame.currentLevelData._gameType)
		{
		case GameType.Checkpoint:
		case GameType.StarCollectRun:
		case GameType.LimitedCrashRun:
			isTimed = true;
			_timerValue = CurrentGame.currentLevelData._initialTimeGiven;
			break;
		case GameType.Highscore:
			isHighscoreRun = true;
			break;
		}

		if (isTimed && showTimer != null)
		{
			showTimer();
		}
		UpdateObjectiveProgress();
	}

	void UpdateObjectiveProgress()
	{
		LevelMap lmap = CurrentGame.currentLevelData;
		if (lmap._gameType == GameType.StarCollectRun)
		{
			objectiveProgressText.text = _starsCollected + "/" + lmap._starsToCollect;
		}
		else if (lmap._gameType == GameType.LimitedCrashRun)
		{
			objectiveProgressText.text = _crashes + "/" + lmap._maxRespawns;
		}
	}

	/// <summary>
	/// A Checkpoint race is won at the finish in time, a star run once its stars are in, a
	/// crash-limited run at the finish in time with no more crashes than it allows, a career
	/// Highscore level once its score target is reached.
	/// </summary>
	public static bool IsCareerRaceWon(LevelMap lmap, bool isTimeUp, int stars, int crashes, int score = 0)
	{
		switch (lmap._gameType)
		{
		case GameType.StarCollectRun:
			return stars >= lmap._starsToCollect;
		case GameType.Highscore:
			return score >= lmap._scoreTarget;
		case GameType.LimitedCrashRun:
			return !isTimeUp && crashes <= lmap._maxRespawns;
		default:
			return !isTimeUp;
		}
	}

	void DroneController_flipComplete()
	{
		if (!isSessionActive)
		{
			return;
		}
		_flipComboNumber++;
		_flipComboTimeLeft = flipComboLifeTime;
		_flipBonusTime = nearMissBonusTime * _flipComboNumber;
		_flipBonusCash = flipComboCash * _flipComboNumber;
		_flipCashWon += _flipBonusCash;
		_flipComboScore = flipComboScore * _flipComboNumber;
		if (isTimed)
		{
			_timerValue += _flipBonusTime;
		}
		if (onFlipCombo != null)
		{
			onFlipCombo(_flipComboNumber, flipComboLifeTime);
		}
	}

	void NearMissObjectTrigger_nearMissToObject()
	{
		if (!isSessionActive)
		{
			return;
		}
		if (isTimed)
		{
			_timerValue += nearMissBonusTime;
		}
		_nearMissCashWon += flipComboCash;
		if (onNearMiss != null)
		{
			onNearMiss();
		}
	}

	// A crash-limited run allows _maxRespawns crashes; one more fails the mission.
	void Drone_droneDeath()
	{
		if (!isSessionActive || CurrentGame.currentLevelData._gameType != GameType.LimitedCrashRun)
		{
			return;
		}
		_crashes++;
		UpdateObjectiveProgress();
		if (_crashes > CurrentGame.currentLevelData._maxRespawns && missionFailed != null)
		{
			missionFailed();
		}
	}

	// The combo ends flipComboLifeTime after its last flip. The speed bonus counts the seconds the
	// live drone holds top speed in the session and starts again from 0 each time.
	void UpdateBonuses()
	{
		if (_flipComboNumber > 0)
		{
			_flipComboTimeLeft -= Time.deltaTime;
			if (_flipComboTimeLeft <= 0)
			{
				_flipComboNumber = 0;
				if (onFlipComboEnd != null)
				{
					onFlipComboEnd();
				}
			}
		}
		Drone drone = isSessionActive ? VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript : null;
		bool atTopSpeed = drone != null && drone.IsAlive && drone.GetSpeed() >= speedBonusMinSpeed;
		if (atTopSpeed)
		{
			_speedBonusVal += Time.deltaTime;
		}
		if (atTopSpeed != isSpeedBonusActive)
		{
			isSpeedBonusActive = atTopSpeed;
			_speedBonusVal = 0;
			if (atTopSpeed && speedBonusActive != null)
			{
				speedBonusActive();
			}
			else if (!atTopSpeed && speedBonusInactive != null)
			{
				speedBonusInactive();
			}
		}
	}

	// The clock starts at "GO" and, on scaled time, stands still while the game is paused. Calibrate
	// raises the same event later, which leaves the 1v1 race clock as it is.
	void UIMainGame_giveControlToUser()
	{
		isTimerRunning = isSessionActive && isTimed;
		isHighscoreCounting = isSessionActive && isHighscoreRun;
		if (_rtmStartTime == 0) _rtmStartTime = Time.time;
	}

	void Update()
	{
		if (isTimerRunning)
		{
			_timerValue -= Time.deltaTime;
			if (_timerValue <= 0)
			{
				_timerValue = 0;
				isTimerRunning = false;
				isTimeUp = true;
				if (missionFailed != null)
				{
					missionFailed();
				}
			}
		}
		UpdateBonuses();

		// From "GO" the endless score grows with the distance the live drone flies forward.
		if (isSessionActive && isHighscoreCounting)
		{
			Drone drone = VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript;
			if (drone != null && drone.IsAlive)
			{
				_distance += drone.GetSpeed() * Time.deltaTime;
			}
			scoreText.text = GetHighscore().ToString();
			// A career Highscore level (endless maps have no id) ends once its score target is reached.
			if (CurrentGame.currentLevelData._levelID != string.Empty && GetHighscore() >= CurrentGame.currentLevelData._scoreTarget)
			{
				VELTEREL_DR_Singleton<GameManager>.Instance.GameFinished();
			}
		}
	}

	int GetHighscore()
	{
		return (int)(_distance + _highscoreBonus);
	}

	void Pickup_onPickup(PickupType ptype, int amt, GameObject obj)
	{
		if (ptype == PickupType.Cash)
		{
			_cashCollected += amt;
		}
		else if (ptype == PickupType.Gold)
		{
			_goldCollected += amt;
		}
		else if (isSessionActive && CurrentGame.currentLevelData._gameType == GameType.StarCollectRun)
		{
			_starsCollected += amt;
			UpdateObjectiveProgress();
			if (_starsCollected >= CurrentGame.currentLevelData._starsToCollect)
			{
				VELTEREL_DR_Singleton<GameManager>.Instance.GameFinished();
			}
		}
	}

	// Flip combos and near misses add to the endless score what the HUD shows for them.
	void ScoringSystem_onFlipCombo(int comboNumber, float comboLifeTime)
	{
		if (isSessionActive && isHighscoreRun)
		{
			_highscoreBonus += GetFlipComboScore();
		}
	}

	void ScoringSystem_onNearMiss()
	{
		if (isSessionActive && isHighscoreRun)
		{
			_highscoreBonus += highscoreNearMissScore;
		}
	}

	void CheckPoint_checkPointCrossed(float addTime, CheckPoint.CheckPointType type)
	{
		if (isSessionActive && isTimed && type == CheckPoint.CheckPointType.Normal)
		{
			_timerValue += addTime;
		}
	}

	void GameManager_gameFinished()
	{
		if (!isSessionActive)
		{
			return;
		}
		isSessionActive = false;
		isTimerRunning = false;
		if (hideTimer != null)
		{
			hideTimer();
		}

		switch (CurrentGame.currentLevelData._gameType)
		{
		case GameType.Checkpoint:
		case GameType.StarCollectRun:
		case GameType.LimitedCrashRun:
			EndCareerRace(IsCareerRaceWon(CurrentGame.currentLevelData, isTimeUp, _starsCollected, _crashes));
			break;
		case GameType.RTMRaceToFinish:
			RTM_LocalPlayerFinished();
			break;
		case GameType.Highscore:
			if (CurrentGame.currentLevelData._levelID != string.Empty)
			{
				EndCareerRace(IsCareerRaceWon(CurrentGame.currentLevelData, false, 0, 0, GetHighscore()));
			}
			else
			{
				EndHighscoreRun();
			}
			break;
		}
	}

	/// <summary>
	/// Gives a won race's rewards and saves the level (and its bonus) as complete, then opens the
	/// result screen. A replay is judged before the completion is saved.
	/// </summary>
	void EndCareerRace(bool success)
	{
		LevelMap lmap = CurrentGame.currentLevelData;
		GameDataManager gdm = VELTEREL_DR_Singleton<GameDataManager>.Instance;
		BonusObjectiveStatus bonusStatus = GetBonusStatus(lmap, success, _timerValue);
		List<ResultRewardComponent> lines = new List<ResultRewardComponent>();

		if (success)
		{
			int cash, gold, xp;
			lines = GetRewardLines(lmap, gdm.GetCompletionStatusOfLevel(lmap._levelID), bonusStatus == BonusObjectiveStatus.AvailableAndCompleted,
				SelectedDroneBoost(), lmap._weatherTypes, HasDoubleCash(), _cashCollected, _goldCollected, out cash, out gold, out xp);

			gdm.SetCompletionOfLevel(lmap._levelID, true);
			if (bonusStatus == BonusObjectiveStatus.AvailableAndCompleted)
			{
				gdm.SetBonusCompletionOfLevel(lmap._levelID, true);
			}
			gdm.Save();

			VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash(cash);
			if (gold > 0)
			{
				VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveGold(gold);
			}
			VELTEREL_DR_Singleton<ProgressionManager>.Instance.GiveXP(xp);
		}

		if (GameSessionEnded != null)
		{
			GameSessionEnded();
		}

		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_GameResult").GetComponent<UIGameResult>()
			.Initialize(success, bonusStatus, isTimeUp, success ? VELTEREL_DR_Strings.OBJECTIVE_COMPLETE : VELTEREL_DR_Strings.OBJECTIVE_FAILED, lines);
	}

	/// <summary>
	/// A level with bonus gold has a bonus objective: finishing with at least _bonusWithTimeLeft
	/// seconds on the clock.
	/// </summary>
	public static BonusObjectiveStatus GetBonusStatus(LevelMap lmap, bool success, float timeLeft)
	{
		if (lmap._bonusGoldReward <= 0)
		{
			return BonusObjectiveStatus.NotAvailable;
		}
		return success && timeLeft >= lmap._bonusWithTimeLeft ? BonusObjectiveStatus.AvailableAndCompleted : BonusObjectiveStatus.AvailableButFailed;
	}

	/// <summary>
	/// The result lines of a won level and their sums. A replay pays a tenth of the level's cash;
	/// the cash and gold picked up are added; the drone's boost, fog and night add their share of
	/// the level's cash (or the boost's share of the XP); double cash doubles the cash total.
	/// Amounts are rounded down.
	/// </summary>
	public static List<ResultRewardComponent> GetRewardLines(LevelMap lmap, bool isReplay, bool bonusMet, DroneBoostData boost,
		List<WeatherType> weathers, bool hasDoubleCash, int cashCollected, int goldCollected, out int cash, out int gold, out int xp)
	{
		List<ResultRewardComponent> lines = new List<ResultRewardComponent>();
		int levelCash = isReplay ? lmap._cashReward / 10 : lmap._cashReward;
		xp = lmap._xpReward;
		gold = bonusMet ? lmap._bonusGoldReward : 0;
		AddLine(lines, VELTEREL_DR_Strings.OBJECTIVE_COMPLETE, levelCash, GameManager.cashIconID);
		cash = levelCash + AddIfAny(lines, VELTEREL_DR_Strings.CASH_COLLECTED, cashCollected, GameManager.cashIconID);
		if (gold > 0)
		{
			AddLine(lines, VELTEREL_DR_Strings.BONUS, gold, GameManager.goldIconID);
		}
		gold += AddIfAny(lines, VELTEREL_DR_Strings.GOLD_COLLECTED, goldCollected, GameManager.goldIconID);
		if (boost._boostType == DroneBoostType.XP)
		{
			int boostXP = xp * boost._boostPercentage / 100;
			xp += boostXP;
			AddLine(lines, VELTEREL_DR_Strings.DRONE_BONUS, boostXP, "XPStarWithText");
		}
		cash = AddCashBonuses(lines, levelCash, cash, boost, weathers, hasDoubleCash);
		AddLine(lines, VELTEREL_DR_Strings.TOTAL_CASH, cash, GameManager.cashIconID)._displayType = ResultRewardComponent.DisplayType.TOTAL;
		AddLine(lines, VELTEREL_DR_Strings.TOTAL_XP, xp, "XPStarWithText")._displayType = ResultRewardComponent.DisplayType.TOTAL;
		return lines;
	}

	/// <summary>
	/// The drone's cash boost, fog and night add their share of baseCash to cash, and double cash
	/// doubles the result, each with its line. Amounts are rounded down.
	/// </summary>
	static int AddCashBonuses(List<ResultRewardComponent> lines, int baseCash, int cash, DroneBoostData boost, List<WeatherType> weathers, bool hasDoubleCash)
	{
		if (boost._boostType == DroneBoostType.Cash)
		{
			int boostCash = baseCash * boost._boostPercentage / 100;
			cash += boostCash;
			AddLine(lines, VELTEREL_DR_Strings.DRONE_BONUS, boostCash, GameManager.cashIconID);
		}
		if (weathers != null && weathers.Contains(WeatherType.Fog))
		{
			int fogCash = (int)(baseCash * GameManager.fogModeBonusCashMultiplier);
			cash += fogCash;
			AddLine(lines, VELTEREL_DR_Strings.FOG_BONUS, fogCash, GameManager.cashIconID);
		}
		if (weathers != null && weathers.Contains(WeatherType.Night))
		{
			int nightCash = (int)(baseCash * GameManager.nightModeBonusCashMultiplier);
			cash += nightCash;
			AddLine(lines, VELTEREL_DR_Strings.NIGHT_BONUS, nightCash, GameManager.cashIconID);
		}
		if (hasDoubleCash)
		{
			AddLine(lines, VELTEREL_DR_Strings.DOUBLE_CASH, cash, GameManager.cashIconID);
			cash *= 2;
		}
		return cash;
	}

	static DroneBoostData SelectedDroneBoost()
	{
		DronesDataManager ddm = VELTEREL_DR_Singleton<DronesDataManager>.Instance;
		return ddm.GetDroneDataFor(ddm.GetCurrentSelectedDrone())._boostData;
	}

	static bool HasDoubleCash()
	{
		return VirtualStorage.GetItemBalance(VirtualAssets.DOUBLE_CASH_ID) > 0;
	}

	static ResultRewardComponent AddLine(List<ResultRewardComponent> lines, string label, int amount, string iconID)
	{
		ResultRewardComponent line = new ResultRewardComponent();
		line._rewardForName = label;
		line._rewardInfo = amount.ToString();
		line._rewardTypeIconID = iconID;
		lines.Add(line);
		return line;
	}

	// A line for an amount won on the way, when there is one; returns the amount.
	static int AddIfAny(List<ResultRewardComponent> lines, string label, int amount, string iconID)
	{
		if (amount > 0)
		{
			AddLine(lines, label, amount, iconID);
		}
		return amount;
	}

	public float GetFlipComboScore()
	{
		return _flipComboScore;
	}

	/// <summary>
	/// A crash in an endless run offers a continue for gold, or for a rewarded video when one is
	/// available; the menu's answer comes back through isContinueResult.
	/// </summary>
	public void HighscoreModeDroneCrash()
	{
		if (!isSessionActive)
		{
			return;
		}
		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_HighscoreContinueMenu").GetComponent<UIHighscoreContinueMenu>()
			.Inititalize(highscoreContinueGold, VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.IsRewardedVideoAvailable());
	}

	void UIHighscoreContinueMenu_isContinueResult(bool isContinue)
	{
		if (isContinue)
		{
			VELTEREL_DR_Singleton<GameManager>.Instance.RespawnDrone();
		}
		else
		{
			VELTEREL_DR_Singleton<GameManager>.Instance.GameFinished();
		}
	}

	/// <summary>
	/// Keeps the score as the best overall and for the weather, pays the cash and gold picked up
	/// (the drone's cash boost, fog and night adding their share of that cash, double cash
	/// doubling it) and opens the result screen.
	/// </summary>
	void EndHighscoreRun()
	{
		int score = GetHighscore();
		VELTEREL_DR_Singleton<GameStatistics>.Instance.LogMaxStat(GameStatistics.HIGHSCORE, score);

		List<ResultRewardComponent> lines = new List<ResultRewardComponent>();
		AddLine(lines, VELTEREL_DR_Strings.TOTAL_DISTANCE, (int)_distance, string.Empty);
		AddLine(lines, VELTEREL_DR_Strings.CASH_COLLECTED, _cashCollected, GameManager.cashIconID);
		int cash = AddCashBonuses(lines, _cashCollected, _cashCollected, SelectedDroneBoost(),
			new List<WeatherType> { CurrentGame.currEndlessModeWeatherType }, HasDoubleCash());
		if (_goldCollected > 0)
		{
			AddLine(lines, VELTEREL_DR_Strings.GOLD_COLLECTED, _goldCollected, GameManager.goldIconID);
			VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveGold(_goldCollected);
		}
		AddLine(lines, VELTEREL_DR_Strings.TOTAL_CASH, cash, GameManager.cashIconID)._displayType = ResultRewardComponent.DisplayType.TOTAL;
		VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash(cash);

		if (GameSessionEnded != null)
		{
			GameSessionEnded();
		}

		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_GameResult").GetComponent<UIGameResult>()
			.Initialize(true, BonusObjectiveStatus.NotAvailable, false, VELTEREL_DR_Strings.SCORE + ": " + score, lines);
	}

	// The 1v1 entry fee (half the class reward) and one race's battery.
	public void TakeCashAndBattery()
	{
		VELTEREL_DR_Singleton<ResourceManager>.Instance.TakeCash(VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMEntryFeeForDroneClass(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass));
		VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeOneGamesWorthBattery();
	}

	/// <summary>
	/// Sends the local race time; the result is decided at once when the opponent's time is in or
	/// it has gone, otherwise after UIWaitForP2FinishRTM (the opponent's time or the wait's end).
	/// </summary>
	void RTM_LocalPlayerFinished()
	{
		_rtmP1 = new RTMPlayerScoreData(true, Time.time - _rtmStartTime);
		string data = string.Format("{0}{1}{2}", (int)RTMDataType.PlayerRaceTime, VELTEREL_DR_MultiplayerManager.DATA_SEP, Newtonsoft.Json.JsonConvert.SerializeObject(_rtmP1._raceTime));
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.RTM_SendDataToAll(VELTEREL_Utilities.ConvertToBytesUTF8(data), RTMDataSendType.RELIABLE);
		if (_rtmP2 != null || !VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2Connected)
		{
			RTM_DecideResult();
		}
		else
		{
			_rtmWaitingForP2 = true;
			VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_WaitForP2FinishRTM").GetComponent<UIWaitForP2FinishRTM>().Initialize(rtmWaitForP2Time, RTM_DecideResult);
		}
	}

	void VELTEREL_DR_MultiplayerManager_playerFinishedRaceWithTime(string participantId, float raceTime)
	{
		if (_rtmIsGameEnded || CurrentGame.currentLevelData == null || CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
		{
			return;
		}
		_rtmP2 = new RTMPlayerScoreData(true, raceTime);
		if (_rtmWaitingForP2)
		{
			if (RTM_stopWaitingForP2 != null)
			{
				RTM_stopWaitingForP2();
			}
			RTM_DecideResult();
		}
	}

	// An opponent who leaves before finishing did not finish.
	void VELTEREL_DR_MultiplayerManager_opponentPlayerLeftRoom()
	{
		if (_rtmWaitingForP2)
		{
			if (RTM_stopWaitingForP2 != null)
			{
				RTM_stopWaitingForP2();
			}
			RTM_DecideResult();
		}
	}

	// The opponent left before the race started: no result, and the fee goes back.
	void VELTEREL_DR_MultiplayerManager_rtmGameVoid()
	{
		if (!isSessionActive || CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
		{
			return;
		}
		isSessionActive = false;
		int fee = VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMEntryFeeForDroneClass(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass);
		VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash(fee);
		List<ResultRewardComponent> lines = new List<ResultRewardComponent>();
		AddLine(lines, VELTEREL_DR_Strings.FEE_HAS_BEEN_RETURNED_BACK_TO_YOU, fee, GameManager.cashIconID);
		RTM_EndGame(false, lines, true);
	}

	/// <summary>
	/// A win gives the class reward (cash and XP); win or lose, the cash and gold picked up and the
	/// flip and near-miss cash are paid. Either way the win or loss is logged, which updates the 1v1
	/// profile and the win streak.
	/// </summary>
	void RTM_DecideResult()
	{
		_rtmWaitingForP2 = false;
		if (_rtmP2 == null)
		{
			_rtmP2 = new RTMPlayerScoreData(false, 0);
		}
		bool win = IsRTMWin(_rtmP1, _rtmP2);
		List<ResultRewardComponent> lines = new List<ResultRewardComponent>();
		RTM_ClassReward reward = win ? VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMRewardForDroneClass(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass) : null;
		int cash = (win ? reward.cash : 0) + AddIfAny(lines, VELTEREL_DR_Strings.CASH_COLLECTED, _cashCollected, GameManager.cashIconID)
			+ AddIfAny(lines, VELTEREL_DR_Strings.FLIP_BONUS, _flipCashWon, GameManager.cashIconID)
			+ AddIfAny(lines, VELTEREL_DR_Strings.NEAR_MISS_BONUS, _nearMissCashWon, GameManager.cashIconID);
		if (AddIfAny(lines, VELTEREL_DR_Strings.GOLD_COLLECTED, _goldCollected, GameManager.goldIconID) > 0)
		{
			VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveGold(_goldCollected);
		}
		if (cash > 0)
		{
			VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash(cash);
			AddLine(lines, VELTEREL_DR_Strings.TOTAL_CASH, cash, GameManager.cashIconID)._displayType = ResultRewardComponent.DisplayType.TOTAL;
		}
		if (win)
		{
			VELTEREL_DR_Singleton<ProgressionManager>.Instance.GiveXP(reward.xp);
			AddLine(lines, VELTEREL_DR_Strings.TOTAL_XP, reward.xp, "XPStarWithText")._displayType = ResultRewardComponent.DisplayType.TOTAL;
		}
		VELTEREL_DR_Singleton<GameStatistics>.Instance.LogIncreasingStat(win ? GameStatistics.RTM_WINS : GameStatistics.RTM_LOSSES, 1);
		RTM_EndGame(win, lines, false);
	}

	// A racer who finished beats one who did not; between two finishers the shorter time wins.
	public static bool IsRTMWin(RTMPlayerScoreData p1, RTMPlayerScoreData p2)
	{
		return p1._didFinish && (!p2._didFinish || p1._raceTime < p2._raceTime);
	}

	void RTM_EndGame(bool win, List<ResultRewardComponent> lines, bool isRaceVoid)
	{
		_rtmIsGameEnded = true;
		if (RTM_GameEnded != null)
		{
			RTM_GameEnded();
		}
		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_GameResultRTM").GetComponent<UIGameResultRTM>()
			.Initialize(win, win ? VELTEREL_DR_Strings.YOU_WIN : VELTEREL_DR_Strings.YOU_LOSE, lines,
				_rtmP1 ?? new RTMPlayerScoreData(false, 0), _rtmP2 ?? new RTMPlayerScoreData(false, 0), isRaceVoid);
	}

	/// <summary>
	/// Ends the session without a result, e.g. when the player quits the level.
	/// </summary>
	public void EndCurrentSession()
	{
		isSessionActive = false;
		isTimerRunning = false;
		if (GameSessionEnded != null)
		{
			GameSessionEnded();
		}
	}
}
