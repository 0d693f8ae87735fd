using System.Collections.Generic;

public class LevelMap
{
	public GameType _gameType;

	public List<WeatherType> _weatherTypes;	

	public string _levelID = string.Empty;	// generated maps (1v1, endless) have no id
	public string _levelName;
	public DroneData.DroneClass _minDroneClass;
	public string _unlockReqLevelID;

	public int _cashReward;
	public int _xpReward;
	public int _bonusGoldReward;

	/// <summary>
	/// Block order is the order of the level, so copies and edits must keep the list order.
	/// </summary>
	public List<EnvBlockData> _envBlocksList;	// A level consists of a list of these blocks in order

	// CLASSIC

	// TIMER
	public float _initialTimeGiven; // If the level has a timer. Specifies the intial time ot be given

	// SCORE RACE	
	public float _scoreTarget;	// to get the set number of score	THIS WOULD BE THE SCORE THE PLAYER GETS

	// SIMPLE
	public float _speedZoneStayTarget;	// Time in seconds to stay at/over the speed zone stay
	public float _speedZoneSpeedTarget; // The stay time speed

	// Classic but with time bonus
	public float _bonusWithTimeLeft;

	// Collect Items
	public int _starsToCollect;
	/// <summary>
	/// Limit on respawns allowed in a collect-items level.
	/// </summary>
	public int _maxRespawns;

	public LevelMap() { }
	/// <summary>
	/// The lists are new copies, but their elements are shared, so edits to a block affect both
	/// maps.
	/// </summary>
	public LevelMap(LevelMap lmap) 
	{
		_gameType = lmap._gameType;
		_weatherTypes = new List<WeatherType>(lmap._weatherTypes);
		_levelID = lmap._levelID;
		_levelName = lmap._levelName;
		_minDroneClass = lmap._minDroneClass;
		_unlockReqLevelID = lmap._unlockReqLevelID;
		_cashReward = lmap._cashReward;
		_xpReward = lmap._xpReward;
		_bonusGoldReward = lmap._bonusGoldReward;
		_envBlocksList = new List<EnvBlockData>(lmap._envBlocksList);
		_initialTimeGiven = lmap._initialTimeGiven;
		_scoreTarget = lmap._scoreTarget;
		_speedZoneStayTarget = lmap._speedZoneStayTarget;
		_speedZoneSpeedTarget = lmap._speedZoneSpeedTarget;
		_bonusWithTimeLeft = lmap._bonusWithTimeLeft;
		_starsToCollect = lmap._starsToCollect;
		_maxRespawns = lmap._maxRespawns;
	}
}
