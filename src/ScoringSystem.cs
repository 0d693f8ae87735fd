using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Scores the current game session and tells the HUD about timers, bonuses and the session's end.
/// Only the surface the game uses so far; the scoring rules per game type come later.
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

	public float TimerValue { get { return _timerValue; } }
	public float SpeedBonusVal { get { return _speedBonusVal; } }
	public float FlipBonusTime { get { return _flipBonusTime; } }
	public int FlipBonusCash { get { return _flipBonusCash; } }
	public bool RTM_IsGameEnded { get { return _rtmIsGameEnded; } }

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
	}

	public float GetFlipComboScore()
	{
		return _flipComboScore;
	}

	public void HighscoreModeDroneCrash()
	{
	}

	// The 1v1 entry fee.
	public void TakeCashAndBattery()
	{
	}

	public void EndCurrentSession()
	{
		if (GameSessionEnded != null)
		{
			GameSessionEnded();
		}
	}
}
