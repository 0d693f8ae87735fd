using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's objectives, kept in the save by GameDataManager. Each objective works through its
/// targets in order, counting a game statistic; a completed target's reward is claimed here.
/// </summary>
public class VELTEREL_DR_ObjectivesManager : VELTEREL_DR_Singleton<VELTEREL_DR_ObjectivesManager>
{
	public static event Action objectiveStatusUpdated;

	const string classObjectivePrefix = "PLAY_GAMES_IN_CLASS_";

	// Objective id -> the statistic its targets count.
	Dictionary<string, string> objectiveStats = new Dictionary<string, string>();

	void OnEnable()
	{
		GameStatistics.gameStatUpdated += GameStatistics_gameStatUpdated;
	}

	void OnDisable()
	{
		GameStatistics.gameStatUpdated -= GameStatistics_gameStatUpdated;
	}

	void Start()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	/// <summary>
	/// The saved objectives; objectives not in the save yet join them with the progress already made.
	/// </summary>
	public Dictionary<string, VELTEREL_DR_Objective> GetGameObjectives()
	{
		Dictionary<string, VELTEREL_DR_Objective> objs = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetGameObjectives();
		CreateObjective(objs, "WIN_RTM_GAMES", GameStatistics.RTM_WINS, VELTEREL_DR_Strings.WIN_RTM_GAMES, null, "Gold", 2, 1, 5, 10, 25, 50);
		CreateObjective(objs, "GET_RTM_WIN_STREAK", GameStatistics.RTM_MAX_WIN_STREAK, VELTEREL_DR_Strings.GET_RTM_WIN_STREAK, null, "Gold", 5, 2, 3, 5, 10);
		CreateObjective(objs, "PLAY_RTM_GAMES", GameStatistics.RTM_PLAYS, VELTEREL_DR_Strings.PLAY_RTM_GAMES, null, "Cash", 100, 1, 5, 10, 25, 50);
		foreach (DroneData.DroneClass c in Enum.GetValues(typeof(DroneData.DroneClass)))
		{
			CreateObjective(objs, classObjectivePrefix + c, GameStatistics.RTM_PLAYS, VELTEREL_DR_Strings.PLAY_GAMES_IN_CLASS, c.ToString(), "XP", 50, 3, 10, 25);
		}
		return objs;
	}

	/// <summary>
	/// One target per count, each rewarding rewardPerCount for every game it counts. A class
	/// objective (droneClass set) counts only the 1v1 games played from now on in that class.
	/// </summary>
	void CreateObjective(Dictionary<string, VELTEREL_DR_Objective> objs, string id, string statID, string descr, string droneClass, string rewardID, int rewardPerCount, params int[] counts)
	{
		objectiveStats[id] = statID;
		if (objs.ContainsKey(id))
		{
			return;
		}
		VELTEREL_DR_Objective obj = new VELTEREL_DR_Objective { id = id };
		foreach (int count in counts)
		{
			obj.targets.Add(new VELTEREL_DR_ObjectiveTarget { displayStr = string.Format(descr, count, droneClass), target = count,
				reward = new VELTEREL_DR_ObjectiveReward { virtualItemID = rewardID, count = rewardPerCount * count } });
		}
		objs.Add(id, obj);
		if (droneClass == null)
		{
			UpdateProgress(obj, VELTEREL_DR_Singleton<GameStatistics>.Instance.GetStatValue(statID), 0);
		}
	}

	void GameStatistics_gameStatUpdated(string statID, GameStat stat, int amountAdded)
	{
		string classObjective = classObjectivePrefix + VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass;
		bool completed = false;
		foreach (VELTEREL_DR_Objective obj in GetGameObjectives().Values)
		{
			if (objectiveStats.ContainsKey(obj.id) && objectiveStats[obj.id] == statID)
			{
				if (!obj.id.StartsWith(classObjectivePrefix))
				{
					completed |= UpdateProgress(obj, stat.Count, 0);
				}
				else if (obj.id == classObjective)
				{
					completed |= UpdateProgress(obj, -1, amountAdded);
				}
			}
		}
		VELTEREL_DR_Singleton<GameDataManager>.Instance.SaveObjectives(GetGameObjectives());
		if (completed && objectiveStatusUpdated != null)
		{
			objectiveStatusUpdated();
		}
	}

	/// <summary>
	/// Sets every unclaimed target's progress to count (or adds added to it when count is -1), up
	/// to the target; true when a target got completed.
	/// </summary>
	bool UpdateProgress(VELTEREL_DR_Objective obj, int count, int added)
	{
		bool completed = false;
		foreach (VELTEREL_DR_ObjectiveTarget t in obj.targets)
		{
			if (t.status == VELTEREL_DR_ObjectiveStatus.Claimed)
			{
				continue;
			}
			t.curr = Mathf.Min(count == -1 ? t.curr + added : count, t.target);
			if (t.status == VELTEREL_DR_ObjectiveStatus.Active && t.curr >= t.target)
			{
				t.status = VELTEREL_DR_ObjectiveStatus.Completed;
				completed = true;
			}
		}
		return completed;
	}

	/// <summary>
	/// The first target not yet claimed, or the last one when all are claimed; null for an unknown id.
	/// </summary>
	public VELTEREL_DR_ObjectiveTarget GetCurrentActiveTargetOfObjective(string objectiveId)
	{
		Dictionary<string, VELTEREL_DR_Objective> objs = GetGameObjectives();
		if (objs == null || !objs.ContainsKey(objectiveId) || objs[objectiveId].targets.Count == 0)
		{
			return null;
		}
		List<VELTEREL_DR_ObjectiveTarget> targets = objs[objectiveId].targets;
		VELTEREL_DR_ObjectiveTarget t = targets.Find(p => p.status != VELTEREL_DR_ObjectiveStatus.Claimed);
		return t != null ? t : targets[targets.Count - 1];
	}

	public bool IsRewardAvaialable()
	{
		Dictionary<string, VELTEREL_DR_Objective> objs = GetGameObjectives();
		if (objs != null)
		{
			foreach (string id in objs.Keys)
			{
				VELTEREL_DR_ObjectiveTarget t = GetCurrentActiveTargetOfObjective(id);
				if (t != null && t.status == VELTEREL_DR_ObjectiveStatus.Completed)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Gives the current target's reward once it is completed, and marks it claimed.
	/// </summary>
	public void ClaimReward(string objectiveId)
	{
		VELTEREL_DR_ObjectiveTarget t = GetCurrentActiveTargetOfObjective(objectiveId);
		if (t == null || t.status != VELTEREL_DR_ObjectiveStatus.Completed)
		{
			return;
		}
		t.status = VELTEREL_DR_ObjectiveStatus.Claimed;
		VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveVirtualItem(t.reward.virtualItemID, t.reward.count);
		VELTEREL_DR_Singleton<GameDataManager>.Instance.SaveObjectives(GetGameObjectives());
		VELTEREL_DR_Singleton<GameDataManager>.Instance.Save();
		if (objectiveStatusUpdated != null)
		{
			objectiveStatusUpdated();
		}
	}
}
