using System;
using UnityEngine;
using Stores;
using Newtonsoft.Json;

///Game Levels
public enum GameLevels
{
	SplashScreen,
	MainMenu,
	MainLevel,
	CareerLevelsMap
}

/// <summary>
/// Members number from 0 in order; inserting one renumbers those after.
/// </summary>
public enum GameType
{
    Checkpoint,
    RTMRaceToFinish,
    Highscore,
    StarCollectRun,
    LimitedCrashRun
}

//Bonus objective status
public enum BonusObjectiveStatus
{
    /// <summary>
    /// AvailableButFailed is 0, so an unset status reads as failed.
    /// </summary>
    AvailableButFailed,
    AvailableAndCompleted,
    NotAvailable,
}

//Drone Boost Type
public enum DroneBoostType
{
    None,
    XP,
    Cash
}

//Vehicle gameplay control
public enum GameControlType
{
    Accelerometer,
    Joystick,
    Controller,
}
