/*
 * Holds one achievement's definition (stat ID, threshold count, comparison and type), fixed at
 * construction, plus an achieved flag that is its only mutable state.
 */
using UnityEngine;
using System;
[Serializable]
public class VELTEREL_Achievement
{

	public enum AchievementType{Normal=0,Incremental}
	/// <summary>
	/// Each criterion compares the stat count strictly against UnlockCount.
	/// </summary>
	public enum UnlockCriteria{GT,LT,EQ}

	string id;
	bool isAchieved;
	string associatedStatID;
	int unlockCount;
	UnlockCriteria unlockCriteria;
	AchievementType achievementType;

	// Json.NET loads a saved achievement through this constructor, matching parameters to properties by name.
	public VELTEREL_Achievement(string AchID,bool IsAchieved,string StatID,int count,UnlockCriteria criteria,AchievementType type)
	{
		id = AchID;
		isAchieved = IsAchieved;
		associatedStatID = StatID;
		unlockCount = count;
		unlockCriteria = criteria;
		achievementType = type;
	}

	public string ID {
		get { return id; }
	}
	public bool IsAchieved {
		get { return isAchieved;}
	}
	public string AssociatedStatID {
		get { return associatedStatID; }
	}
	public int UnlockCount {
		get { return unlockCount;}
	}
	public UnlockCriteria Criteria {
		get{ return unlockCriteria; }
	}
	public AchievementType AchieveType {
		get { return achievementType; }
	}
	/// <summary>
	/// Copies only the achieved flag, so loading a save never alters a definition built in code.
	/// </summary>
	public void UpdateDetails(VELTEREL_Achievement ach)
	{
		this.isAchieved = ach.isAchieved;
	}

	public void SetAchievementStatus(bool status)
	{
		isAchieved = status;
	}
}
