/*
 * Keeps a set of named integer counters for the player, each a GameStat keyed by an ID constant,
 * loaded from and written back to GameDataManager's saved stats. Init must run first: it defines
 * every counter with its default, then copies saved counts over those defined IDs and saves the
 * result. Each change through the Log and Reset methods saves the whole set again, and the
 * increase, max and min paths raise gameStatUpdated. Play time is added just before each level
 * load, and counts are reloaded whenever the save data changes.
 */
using UnityEngine;

using System.Collections.Generic;

public class GameStatistics : VELTEREL_DR_Singleton<GameStatistics>, IInitCallBack 
{
	public const string PLAY_TIME = "STAT_PLAY_TIME";
	public const string CASH_EARNED = "STAT_CASH_EARNED";
	public const string CASH_SPENT = "STAT_CASH_SPENT";
	public const string GOLD_EARNED = "STAT_GOLD_EARNED";
	public const string GOLD_SPENT = "STAT_GOLD_SPENT";
	public const string TOTAL_XP = "STAT_TOTAL_XP";
	public const string HIGHSCORE = "STAT_HIGHSCORE";

	// endless mode highscores based on weather type
	public const string HIGHSCORE_SUN = "STAT_HIGHSCORE_SUN";
	public const string HIGHSCORE_FOG = "STAT_HIGHSCORE_FOG";
	public const string HIGHSCORE_NIGHT = "STAT_HIGHSCORE_NIGHT";

	public const string RTM_WINS = "STAT_RTM_WINS";
	public const string RTM_PLAYS = "STAT_RTM_PLAYS";
	public const string RTM_LOSSES = "STAT_RTM_LOSSES";

	public const string RTM_MAX_WIN_STREAK = "STAT_RTM_MAX_WIN_STREAK";

	public const string TIMES_TOPSPEED_REACHED = "STAT_TIMES_TOP_SPEED_REACHED";
	public const string TIMES_HIGHSCORE_CONTINUE_USED = "STAT_TIMES_HIGHSCORE_CONTINUE_USED";
	public const string DRONES_BOUGHT = "STAT_DRONES_BOUGHT";
	public const string CAREER_PROGRESS = "STAT_CAREER_PROGRESS";

	// dictionary of stats
	private Dictionary<string, GameStat> statsDict = new Dictionary<string, GameStat>();

	// event signals
	public delegate void GameStatisticEvent(string statID, GameStat stat, int amountAdded);
	/// <summary>
	/// Raised with the stat ID, the live GameStat and the amount passed in, which for LogMaxStat
	/// and LogMinStat is the submitted value, not the change.
	/// </summary>
	public static event GameStatisticEvent gameStatUpdated;

	public void Init(System.Action callBack)
	{
		// Order matters: LoadStats copies saved counts only into IDs already in statsDict, so
		// defining them afterwards would drop every saved value.
		DefineStatistics();
		LoadStats();
		InitComplete();
		callBack();
	}

	private void InitComplete()
	{
		UISplashScreen.UnRegisterSingleton(this.gameObject);
	}

	void OnEnable()
	{
		GameDataManager.gameSaveUpdated += HandlegameSaveUpdated;
		LevelLoader.beforeLevelLoad += HandlebeforeLevelLoad;
	}
	
	void OnDisable()
	{
		GameDataManager.gameSaveUpdated -= HandlegameSaveUpdated;
		LevelLoader.beforeLevelLoad -= HandlebeforeLevelLoad;
	}
	
	void HandlebeforeLevelLoad (string levelName)
	{
		// Time.timeSinceLevelLoad counts seconds in the scene being left, truncated by the cast,
		// so 95.8 seconds adds 95.
		IncreaseStat(PLAY_TIME, (int)Time.timeSinceLevelLoad);
	}
	
	void HandlegameSaveUpdated ()
	{
		// Saved counts overwrite the in-memory ones; stats absent from the save keep their current
		// values.
		LoadStats();
	}

	// central function to define statistics. To be updated at each version.
	private void DefineStatistics()
	{
		CreateNewStat(PLAY_TIME, VELTEREL_DR_Strings.TIME_PLAYED);
		CreateNewStat(CASH_EARNED, VELTEREL_DR_Strings.CASH_EARNED);
		CreateNewStat(CASH_SPENT, VELTEREL_DR_Strings.CASH_SPENT, 0, false);
		CreateNewStat(GOLD_EARNED, VELTEREL_DR_Strings.GOLD_EARNED);
		CreateNewStat(DRONES_BOUGHT, "Number of drones bought");
		CreateNewStat(CAREER_PROGRESS, "Career Progress");
		CreateNewStat(GOLD_SPENT, VELTEREL_DR_Strings.GOLD_SPENT, 0, false);
		CreateNewStat(TOTAL_XP, VELTEREL_DR_Strings.TOTAL_XP, 0, false);
		CreateNewStat(HIGHSCORE, VELTEREL_DR_Strings.HIGHSCORE_IN_ENDLESS_MODE, 0, false);
		CreateNewStat(RTM_WINS, VELTEREL_DR_Strings.RTM_WINS);
		CreateNewStat(RTM_LOSSES, VELTEREL_DR_Strings.RTM_LOSSES);
		CreateNewStat(RTM_PLAYS, "Total RTM Games", 0, false);
		CreateNewStat(RTM_MAX_WIN_STREAK, VELTEREL_DR_Strings.RTM_MAX_WIN_STREAK);
		CreateNewStat(HIGHSCORE_SUN, "Highscore (Clear)");
		CreateNewStat(HIGHSCORE_NIGHT, "Highscore (Night)");
		CreateNewStat(HIGHSCORE_FOG, "Highscore (Fog)");
		CreateNewStat(TIMES_HIGHSCORE_CONTINUE_USED, "Highscore continues used", 0, false);
		CreateNewStat(TIMES_TOPSPEED_REACHED, "Times top speed reached", 0, false);
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated ID, so each ID may be defined once and DefineStatistics
	/// can run only once per instance.
	/// </summary>
	private void CreateNewStat(string ID, string Descr, int count = 0, bool visible = true, string IconID = "")
	{
		GameStat newStat = new GameStat(ID, Descr, count, IconID, visible);
		statsDict.Add(ID, newStat);
	}

	private void LoadStats()
	{
		Dictionary<string, GameStat> tempSaveStats = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetGameStats();

		// load saved stats first when exists
		if(tempSaveStats!= null)
		{
			foreach(KeyValuePair<string, GameStat> kp in tempSaveStats)
			{
				// Saved entries with an ID not defined here are skipped.
				if(statsDict.ContainsKey(kp.Key))
				{
					statsDict[kp.Key].SetCount(kp.Value.Count);
				}
			}

		}

		//save for any new additions.
		SaveStats();
	}

	private void SaveStats()
	{
		VELTEREL_DR_Singleton<GameDataManager>.Instance.SaveStats(statsDict);
	}

	/// <summary>
	/// Unknown IDs change nothing but still trigger a save. A win or loss also adds 1 to RTM_PLAYS
	/// through this same path, so LogIncreasingStat(RTM_WINS, 1) raises two events, one per stat,
	/// and saves twice.
	/// </summary>
	private void IncreaseStat(string ID, int amount)
	{
		if(statsDict.ContainsKey(ID))
		{
			statsDict[ID].IncreaseStatValue(amount);

			if(gameStatUpdated != null)
			{
				gameStatUpdated(ID, statsDict[ID], amount);
			}
			
			if(ID.Equals(RTM_WINS) || ID.Equals(RTM_LOSSES))
			{
				LogRTMPlays(1);
			}
		}

		SaveStats();
	}

	public void LogIncreasingStat(string statID, int amountIncrease)
	{
		IncreaseStat(statID, amountIncrease);
	}

	/// <summary>
	/// Keeps the larger of the stored and given values, yet raises the event even when the value is
	/// not higher. For HIGHSCORE the score also goes to the weather-specific highscore: with
	/// HIGHSCORE at 500, Fog at 200 and fog weather, logging 300 leaves 500 and sets Fog to 300.
	/// </summary>
	public void LogMaxStat(string statID, int amount)
	{
		if(statsDict.ContainsKey(statID))
		{
			if(amount > statsDict[statID].Count)
			{
				statsDict[statID].SetCount(amount);
			}

			if(gameStatUpdated != null)
			{
				gameStatUpdated(statID, statsDict[statID], amount);
			}

			if(statID.Equals(HIGHSCORE))
			{
				ProcessEndlessModeScore(amount);
			}
		}

		SaveStats();
	}

	public void LogMinStat(string statID, int amount)
	{
		// Only a strictly lower amount is stored and announced; stats start at 0, so a
		// non-negative amount changes nothing until the count has been raised.
		if(statsDict.ContainsKey(statID) && amount < statsDict[statID].Count)
		{
			statsDict[statID].SetCount(amount);
			if(gameStatUpdated != null)
			{
				gameStatUpdated(statID, statsDict[statID], amount);
			}
		}

		SaveStats();
	}

	/// <summary>
	/// Sets the count to 0 without raising gameStatUpdated.
	/// </summary>
	public void ResetStatValue(string statID)
	{
		if(statsDict.ContainsKey(statID))
		{
			statsDict[statID].SetCount(0);
		}

		SaveStats();
	}

	public int GetStatValue(string statID)
	{
		if(statsDict.ContainsKey(statID))
		{
			return statsDict[statID].Count;
		}

		// Unknown IDs read as 0, the same as a defined stat with no progress.
		return 0;
	}

	/// <summary>
	/// Returns the stored object itself, so calling SetCount on it changes the tracked value
	/// without saving or raising the event; null for an unknown ID.
	/// </summary>
	public GameStat GetGameStat(string statID)
	{
		if(statsDict.ContainsKey(statID))
		{
			return statsDict[statID];
		}

		return null;
	}

	// if it is a highscore in endless mode, log based on weather
	private void ProcessEndlessModeScore(int amt)
	{
		// Weather types other than these three log no per-weather score. These calls do not
		// recurse, since their IDs differ from HIGHSCORE.
		switch(CurrentGame.currEndlessModeWeatherType)
		{
			case WeatherType.Sun: 
				LogMaxStat(HIGHSCORE_SUN, amt);
				break;
			case WeatherType.Night:
				LogMaxStat(HIGHSCORE_NIGHT, amt);
				break;
			case WeatherType.Fog: 
				LogMaxStat(HIGHSCORE_FOG, amt);
				break;
		}
	}

	private void LogRTMPlays(int amt)
	{
		LogIncreasingStat(RTM_PLAYS, amt);
	}
}

[System.Serializable]
public class GameStat {

	// read only members
	private string statID;
	private string statDescr;
	private int statCount;
	private string statIconID;

	private bool isVisible;

	public GameStat(string id, string descr, int count, string iconID, bool visible = true)
	{
		statID = id;
		statDescr = descr;
		statCount = count;
		statIconID = iconID;
		isVisible = visible;
	}

		public string ID { get { return statID; } }
		public string Description { get { return statDescr; } }
		public int Count { get { return statCount; } }
		public string IconID { get { return statIconID; } }
		public bool IsVisible { get { return isVisible; } }

		public void IncreaseStatValue(int amount)
		{
			statCount += amount;
		}

		public void DecreaseStatValue(int amount)
		{
			// Clamped at zero: a count of 3 decreased by 5 becomes 0, while IncreaseStatValue has
			// no such limit.
			statCount -= amount;
			if(statCount < 0){
				statCount = 0;
			}
		}

		public void SetCount(int c)
		{
			statCount = c;
		}
}
