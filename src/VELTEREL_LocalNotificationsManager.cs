/*
 * Schedules Android local notifications when the app is paused or quits, and cancels them all when
 * it resumes. Init must run first, because pause events are ignored until it sets isInitComplete.
 * CreateAllNotifications builds the whole set from the live battery, mystery box and starter pack
 * timers, plus come-back reminders on fixed days with fixed ids. ScheduleNotification takes its id
 * from IdFactory unless the caller passes one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using SA.Common.Models;
using SA.Common.Pattern;

public class VELTEREL_LocalNotificationsManager  :  VELTEREL_DR_Singleton<VELTEREL_LocalNotificationsManager>,IInitCallBack
{

	public const int batteryNID = 1;

	bool isInitComplete = false;
    List<string> comeBackMsgs;

	/// <summary>
	/// Seconds in a day: 86400.
	/// </summary>
	const int oneDay = 60 * 60 * 24;

	public VELTEREL_LocalNotificationsManager()
	{
		comeBackMsgs = new List<string>(new string[]{
			"Come back and beat your high score!",
            "Challenge your friends to a 1vs1 race!",
			"Your drones are idle! Come back and race!"		
		});
	}
		
	/// <summary>
	/// The callback is invoked before isInitComplete is set, so a pause raised inside the callback
	/// is still ignored.
	/// </summary>
	public void Init(Action callBack)
	{
		AskForLocalNotificationPermission();
		CancelAllNotifications ();
		GameManager.onApplicationQuit += GameManager_onApplicationQuit;
		UISplashScreen.UnRegisterSingleton(gameObject);
		callBack.Invoke();
		isInitComplete = true;

	}

	void OnApplicationPause(bool status)
	{
		if(isInitComplete)
		{
			// Pausing schedules and resuming cancels everything, so notifications exist only while
			// the app is in the background.
			if(status)
			{
				CreateAllNotifications();
			}
			else
			{
				CancelAllNotifications();
			}
		}
	}
		
	void GameManager_onApplicationQuit ()
	{
		// The manager is registered as a quit listener only while scheduling, then unregistered
		// straight afterwards.
		GameManager.Instance.RegisterAppQuitListener(gameObject);
		CreateAllNotifications();
		GameManager.Instance.UnregisterAppQuitListener(gameObject);
	}

	void AskForLocalNotificationPermission()
	{
	}

	public void ScheduleNotification(int seconds,string title,string msg,int id = -24)
	{
		// -24 is the sentinel for "no id given", which draws a fresh id from IdFactory.
		if(id == -24)
		{
			id = SA.Common.Util.IdFactory.NextId;
		}

		AndroidNotificationBuilder builder = new AndroidNotificationBuilder(id,title,msg,seconds);

		AndroidNotificationManager.Instance.ScheduleLocalNotification(builder);
	}
	public void CancelNotification(int id)
	{
		AndroidNotificationManager.Instance.CancelLocalNotification(id,true);
	}
	public void CancelAllNotifications()
	{
		AndroidNotificationManager.Instance.CancelAllLocalNotifications();
	}

	void CreateAllNotifications()
	{
		float maxCharge = GameManager.maxBatteryCount;
		float totalCharges =  VELTEREL_DR_Singleton<BatteryManager>.Instance.GetTotalChargesToBeFilled();

		// The values are floats, so the ratio is not truncated: with 6 of 10 charges to refill,
		// 0.6 passes.
		if(totalCharges / maxCharge >= 0.5f)
		{
			//create a notification for when the batteries are fully charged
			int secondsTillBatteryFull = VELTEREL_DR_Singleton<BatteryManager>.Instance.GetTimeForFullCharge();
			if(secondsTillBatteryFull >0)
				ScheduleNotification(secondsTillBatteryFull,"Drone Racer","Batteries are charged up! Its time to race!");
		}

		//Mystery Box
		int timeForMysteryBox = VELTEREL_DR_Singleton<GameManager>.Instance.GetMysteryBoxTimeLeft();

		if(timeForMysteryBox >0)
			ScheduleNotification (timeForMysteryBox,"Drone Racer","Mystery Box ready! Tap to open!");

		//Create notifications for every new day
		for(int i = 1; i <= 5; i++)
		{
			if(i <= 3)
			{
                ScheduleNotification(i * oneDay, "Drone Racer", comeBackMsgs[UnityEngine.Random.Range(0, comeBackMsgs.Count)], i);
			}
			else
			{
				if(i == 4)
				{
                    ScheduleNotification((i + 3) * oneDay, "Drone Racer", comeBackMsgs[UnityEngine.Random.Range(0, comeBackMsgs.Count)], 7);
				}
				if(i == 5)
				{
                    ScheduleNotification((i + 2) * 2 * oneDay, "Drone Racer", comeBackMsgs[UnityEngine.Random.Range(0, comeBackMsgs.Count)], 14);
				}
			}
		}

		StarterPackData data = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetStarterPackData();
		if(!data.isBought)
		{
			float timeLeft = VELTEREL_DR_Singleton<GameManager>.Instance.GetStarterPackTimerEndSeconds();
			// Treats the starter pack window as one day: a timeLeft of 43200 gives progress 0.5.
			float progress = 1.0f - ( timeLeft / oneDay);

			if(progress < 0.75f)
			{
				//create a notification when its 75% complete
				int timeToNotify = (int) (timeLeft - 21600);
				if(timeToNotify>0)
					ScheduleNotification(timeToNotify,"Drone Racer","Your starter pack is gonna expire soon. Dont miss out!");
			}

			else if(progress > 0.75f  && progress <= 1.0f)
			{
				//Create a notification to tell user that the starter pack time has expired!
					ScheduleNotification((int)timeLeft,"Drone Racer","Your starter pack has expired! Tap to get one last chance to buy it!");
			}
		}
	}
}
