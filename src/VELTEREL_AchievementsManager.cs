/*
 * Unlocks Google Play achievements from game stats and keeps their achieved flags saved. Init
 * hooks stat, save and Google Play events, builds the definitions, and merges saved flags into
 * them. It then unregisters from the splash screen and runs the callback. Each stat update checks
 * the achievements tied to that stat, asks Google Play to unlock those that meet their count, and
 * saves. The achieved flag changes only when Google Play reports a result. On connection every
 * achievement is re-checked regardless of its flag.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Pattern;

public class VELTEREL_AchievementsManager : VELTEREL_DR_Singleton<VELTEREL_AchievementsManager>,IInitCallBack
{
	/// <summary>
	/// Maps a stat ID to the achievements it drives; achievementDetailsDict maps an achievement ID
	/// to the same instance, so a flag set through one is seen through the other.
	/// </summary>
	Dictionary<string,List<VELTEREL_Achievement>> achievementsDictionary=new Dictionary<string,List<VELTEREL_Achievement>>();
	Dictionary<string,VELTEREL_Achievement> achievementDetailsDict=new Dictionary<string,VELTEREL_Achievement>();

	public void Init (System.Action callBack)
	{
		GameStatistics.gameStatUpdated += HandlegameStatUpdated;
		GameDataManager.gameSaveUpdated += HandlegameSaveUpdated;
		GooglePlayManager.ActionAchievementUpdated += HandleActionAchievementUpdated;
		GooglePlayConnection.ActionConnectionStateChanged+= Handleplayerconnected;
		DefineAchievements ();
		// Must follow DefineAchievements, because saved flags are applied only to IDs already
		// defined.
		LoadAchievementDetailsFromSaveData ();
		InitComplete ();
		callBack ();
	}

	void InitComplete()
	{
		UISplashScreen.UnRegisterSingleton (gameObject);
	}

	void Handleplayerconnected(GPConnectionState state)
	{
		if (state == GPConnectionState.STATE_CONNECTED) {
			RefreshAchievements();
		}
	}

	void HandlegameSaveUpdated ()
	{
		LoadAchievementDetailsFromSaveData ();
	}

	void HandleActionAchievementUpdated (GP_AchievementResult result)
	{
		if (achievementDetailsDict.ContainsKey(result.achievementId))
		{
			
			// A failed result clears the flag, so the next stat update asks again; the change
			// reaches storage on the next save.
			achievementDetailsDict[result.achievementId].SetAchievementStatus(result.IsSucceeded);
		}
	}

	void HandlegameStatUpdated (string statID, GameStat stat, int amountAdded)
	{
		// Checks run before saving, so the save holds flags as they stood before Google Play
		// replies.
		CheckAchievements (statID,stat,amountAdded);
		SaveAchievements ();
	}

	public void ResetAllAchievementsLocal()
	{
		// Clears local flags only; nothing is sent to Google Play and nothing is saved here.
		foreach(KeyValuePair<string,VELTEREL_Achievement>kvp in achievementDetailsDict)
		{
			kvp.Value.SetAchievementStatus(false);
		}
	}

	void DefineAchievements()
	{
		// GT is strict, so each count is one below the target: 9 unlocks at the tenth win, and
		// 9999 at a high score of 10000.
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_SPEED_DEMON",
		                   "STAT_TIMES_TOP_SPEED_REACHED",
		                   0,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal); 
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_RTM_WINNER",
		                   "STAT_RTM_WINS",
		                   9,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_RTM_MASTER",
		                   "STAT_RTM_WINS",
		                   49,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_RTM_HATTRICK",
		                   "STAT_RTM_MAX_WIN_STREAK",4,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_RTM_HATMASTER",
		                   "STAT_RTM_MAX_WIN_STREAK",14,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_HIGHSCORE_10K",
		                   "STAT_HIGHSCORE",9999,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_HIGHSCORE_50K",
		                   "STAT_HIGHSCORE",49999,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
		CreateAchievement ("YOUR_ACHIEVEMENT_ID_HIGHSCORE_1_LAKH",
		                   "STAT_HIGHSCORE",99999,VELTEREL_Achievement.UnlockCriteria.GT,VELTEREL_Achievement.AchievementType.Normal);
	}

	void DebugAch()
	{
		foreach (KeyValuePair<string,VELTEREL_Achievement> ach in achievementDetailsDict) 
		{
			Debug.Log("Acheiemvent "+ach.Key+", stat: "+ach.Value.AssociatedStatID);
		}
	}

	void LoadAchievementDetailsFromSaveData()
	{
		Dictionary<string,VELTEREL_Achievement> achievements = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetGameAchievements ();
		if (achievements != null) {
						foreach (KeyValuePair<string,VELTEREL_Achievement> ach in achievements) {
								// Saved entries for IDs not defined in code are dropped, and the
								// save below rewrites storage with only the defined set.
								if (achievementDetailsDict.ContainsKey (ach.Key)) {
										achievementDetailsDict [ach.Key].UpdateDetails (ach.Value);
								}
						}

		}
		SaveAchievements ();
	}

	void SaveAchievements()
	{
		
		VELTEREL_DR_Singleton<GameDataManager>.Instance.SaveAchievements (achievementDetailsDict);
	}

	//Stat Based Achievements
	void CreateAchievement(string achID,string statID,int unlockCount,VELTEREL_Achievement.UnlockCriteria unlockCriteria,VELTEREL_Achievement.AchievementType type)
	{
		VELTEREL_Achievement ach;
		ach=new VELTEREL_Achievement(achID,false,statID,unlockCount,unlockCriteria,type);
		if (!achievementsDictionary.ContainsKey (statID)) {
			achievementsDictionary.Add(statID,new List<VELTEREL_Achievement>());
		}
		achievementsDictionary[statID].Add(ach);
		// A repeated achievement ID makes this Add throw after the achievement was already
		// appended to its stat list.
		achievementDetailsDict.Add (achID, ach);
	}

	void CheckAchievements(string updatedStatID,GameStat updatedStat,int amounttAdded)
	{
		if (achievementsDictionary.ContainsKey (updatedStatID)) {
			List<VELTEREL_Achievement> achievements = achievementsDictionary[updatedStatID];
			for(int i=0;i<achievements.Count;i++)
			{
				ProcessAchievement(achievements[i],updatedStat, amounttAdded);
			}
		}
	}

	void ProcessAchievement(VELTEREL_Achievement ach,GameStat stat, int amountAdded)
	{
		// Incremental achievements forward the amount added with no criteria or achieved check;
		// normal ones unlock only while not yet flagged achieved.
		if (ach.AchieveType == VELTEREL_Achievement.AchievementType.Incremental) {

			Singleton<GooglePlayManager>.Instance.IncrementAchievementById (ach.ID, amountAdded);
			
		} else {
			switch (ach.Criteria) {
			case VELTEREL_Achievement.UnlockCriteria.EQ:
				if (stat.Count == ach.UnlockCount && !ach.IsAchieved) {
					Singleton<GooglePlayManager>.Instance.UnlockAchievementById (ach.ID);
				}
				break;
			case VELTEREL_Achievement.UnlockCriteria.GT:
				if (stat.Count > ach.UnlockCount && !ach.IsAchieved) {
					Singleton<GooglePlayManager>.Instance.UnlockAchievementById (ach.ID);
				}
				break;
			case VELTEREL_Achievement.UnlockCriteria.LT:
				if (stat.Count < ach.UnlockCount && !ach.IsAchieved) {
					Singleton<GooglePlayManager>.Instance.UnlockAchievementById (ach.ID);
				}
				break;
			default:
				break;
			}
		}
	}

	void ProcessAchievementRaw(VELTEREL_Achievement ach,GameStat stat)
	{
		// Unlike ProcessAchievement, this ignores both the achieved flag and the type, so
		// incremental achievements are also judged by count here.
		switch (ach.Criteria) {
		case VELTEREL_Achievement.UnlockCriteria.EQ:
			if (stat.Count == ach.UnlockCount) {
				Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ach.ID);
			}
			break;
		case VELTEREL_Achievement.UnlockCriteria.GT:
			if (stat.Count > ach.UnlockCount) {
				Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ach.ID);
			}
			break;
		case VELTEREL_Achievement.UnlockCriteria.LT:
			if (stat.Count < ach.UnlockCount) {
				Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ach.ID);
			}
			break;
		default:
			break;
		}
	}

	public void RefreshAchievements()
	{
		foreach (KeyValuePair<string, List<VELTEREL_Achievement>> kvp in achievementsDictionary) {
			for(int i=0;i<kvp.Value.Count;i++)
			{
				// Each achievement reads its stat's current count, so stats that already meet a
				// threshold are reported again on every connection.
				if(kvp.Value[i].AssociatedStatID == null)continue;
				GameStat stat=VELTEREL_DR_Singleton<GameStatistics>.Instance.GetGameStat(kvp.Value[i].AssociatedStatID);
				ProcessAchievementRaw(kvp.Value[i], stat);
			}
		}
	}
}
