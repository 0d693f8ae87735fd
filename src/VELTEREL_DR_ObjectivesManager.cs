using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's objectives, kept in the save by GameDataManager. Each objective works through its
/// targets in order; a completed target's reward is claimed here.
/// </summary>
public class VELTEREL_DR_ObjectivesManager : VELTEREL_DR_Singleton<VELTEREL_DR_ObjectivesManager>
{
	public static event Action objectiveStatusUpdated;

	void Start()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	public Dictionary<string, VELTEREL_DR_Objective> GetGameObjectives()
	{
		return VELTEREL_DR_Singleton<GameDataManager>.Instance.GetGameObjectives();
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
		if (objectiveStatusUpdated != null)
		{
			objectiveStatusUpdated();
		}
	}
}
