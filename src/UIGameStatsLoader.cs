/*
 * Fills a profile stats list with pooled rows, one per visible game statistic. Enabling returns
 * earlier rows to the pool and subscribes to UIProfile.profileInit, which starts the Initialize
 * coroutine. Play time is shown as formatted text; other stats are passed as the stat object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RAGE.Analytics;
using UnityEngine.UI;

public class UIGameStatsLoader : MonoBehaviour {

	public GameObject StatsContainer;
	private List<GameObject> uiStatsList = new List<GameObject>();

	void OnEnable()
	{
		ResetStatsMenu();
		UIProfile.profileInit += UIProfile_profileInit;
	}

	void OnDisable()
	{
		UIProfile.profileInit -= UIProfile_profileInit;
	}

	private void UIProfile_profileInit()
	{
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize()
	{
		List<GameStat> allStats = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetGameStatsList();
		for (int i = 0; i < allStats.Count; i++)
		{
			if (allStats[i].IsVisible)
			{
				GameObject uistat = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_GameStat");
				UIGameStat stat = uistat.GetComponent<UIGameStat>();
				if (allStats[i].ID.Equals("STAT_PLAY_TIME"))
				{
					string formattedTime = FormatTotalPlayTime(allStats[i].Count);
					stat.Initialize(allStats[i].Description, formattedTime);
				}
				else
				{
					stat.Initialize(allStats[i]);
				}
				uistat.transform.SetParent(StatsContainer.transform);
				uistat.transform.localScale = Vector3.one;
				uiStatsList.Add(uistat);
			}
			// Yields after every stat, visible or not, so a list of N stats takes N frames to
			// build.
			yield return null;
		}
	}

	private string FormatTotalPlayTime(int seconds)
	{
		float actualSeconds = seconds;
		string timeString;
		// Under 7200 seconds shows whole minutes, truncated: 5400 gives "90 mins". From 7200 up it
		// shows hours to one decimal: 9000 gives "2.5 hrs".
		if (seconds < 7200)
		{
			timeString = ((int)(actualSeconds/60)) + " mins";
		}
		else
		{
			timeString = (actualSeconds/3600).ToString("F1") + " hrs";
		}
		return timeString;
	}

	public void ResetStatsMenu()
	{
		for (int i = 0; i < uiStatsList.Count; i++)
		{
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(uiStatsList[i], null);
		}
		uiStatsList.Clear();
	}
}
