/*
 * Regenerates battery charges over real time, one charge per 390-second interval, until
 * GameManager.maxBatteryCount is reached. The start of the current interval is saved through
 * GameDataManager, so on Init and on return from a pause, ProcessBatteryTimers credits every whole
 * interval elapsed since then and moves the stamp forward by that many intervals. A
 * once-per-second coroutine formats the countdown, grants a charge when an interval ends, and
 * shows the FULL string when the timer is inactive. GameManager's give and consume events switch
 * the timer on or off through isCharged and timerIsActive. All times come from UnbiasedTime in
 * UTC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BatteryManager : VELTEREL_DR_Singleton<BatteryManager>, IInitCallBack 
{
    const int maxWaitForOnePip = 390; // in seconds (6.5 minutes)
    public const int goldRequiredForFullCharge = 5;

    public const int batteryChargesForRewardedVideoAd = 2;
    
    /// <summary>
    /// Start of the current interval, saved as the battery timer stamp. timerEndStamp is always 390
    /// s after it.
    /// </summary>
    DateTime timerStartStamp;
    DateTime timerEndStamp;
    Coroutine timerCr;
    string _timerText;
    bool timerIsActive;
    bool isCharged;
	bool didPause = false;
    
    public string TimerText 
    {
        get
        {
            return _timerText;
        }
    }

    public void Init(Action callBack)
	{
        ProcessBatteryTimers();
        GameManager.giveBatteryCharges += GameManager_giveBatteryCharges;
        GameManager.consumeBatteryCharges += GameManager_consumeBatteryCharges;
        callBack();
		UISplashScreen.UnRegisterSingleton(this.gameObject);
	}

    void OnApplicationPause(bool status)
    {
        if(status)
        {
            didPause = true;
        }
        else
        {
            // Only a resume that follows a pause recounts the charges earned in the background.
            if (didPause)
            {
                didPause = false;
                ProcessBatteryTimers();
            }
        }
    }

	#region Private Methods

	void UIDroneSelectMenu_loadDrone (string droneID)
	{
		ProcessBatteryTimers ();
	}

	void GameManager_consumeBatteryCharges(int charges)
    {
        CheckForBatteryAfterConsume();
    }

    void GameManager_giveBatteryCharges(int charges)
    {
        CheckForBatteryAfterGive();
    }

    void ProcessBatteryTimers()
    {
        // The timer is disabled and the coroutine restarted before charges are recounted, so a
        // stale countdown is not shown meanwhile.
        timerIsActive = false;
        RestartTimerUpdate();            

        BatteryData currBatteryData = GameDataManager.Instance.GetBatteryData();

        // A default DateTime means no stamp was saved, so timing starts now.
        if (currBatteryData.batteryTimerStamp == default(DateTime))
        {
            timerStartStamp = UnbiasedTime.Instance.UtcNow();
        }
        else
        {
            timerStartStamp = currBatteryData.batteryTimerStamp.ToUniversalTime();
        }
        
        CalculateChargesToBeGiven();

        if(currBatteryData.currBatteryCount == GameManager.maxBatteryCount)
        {
            isCharged = true;
        }
        else
        {
            isCharged = false;
        }
        CheckForBatteryAfterGive();
    }

    void CalculateChargesToBeGiven()
    {
        int chargesToBeGiven = GetChargeCountToBeGiven();

        // For example, a stamp 1000 s old gives 2 charges. The stamp then moves forward 780 s, and
        // the 220 s already spent counts toward the next charge, which ends 170 s from now.
        timerStartStamp = timerStartStamp.AddSeconds(chargesToBeGiven * maxWaitForOnePip);
        timerEndStamp = timerStartStamp.AddSeconds(maxWaitForOnePip);

        GameManager.Instance.GiveBatteryCharges(chargesToBeGiven);
        GameDataManager.Instance.SetBatteryTimerStamp(timerStartStamp);
    }

    private int GetChargeCountToBeGiven()
    {
        int chargesToBeGiven = 0;

        DateTime curTimeStamp = UnbiasedTime.Instance.UtcNow();
        // Integer division drops the partial interval. A clock earlier than the stamp gives a
        // negative count, which is clamped to 0.
        chargesToBeGiven = (int)(curTimeStamp - timerStartStamp).TotalSeconds / maxWaitForOnePip;
        if (chargesToBeGiven < 0)
        {
            chargesToBeGiven = 0;
        }

        return chargesToBeGiven;
    }

    public int GetTotalChargesToBeFilled()
    {
        BatteryData currBatteryData = GameDataManager.Instance.GetBatteryData();
        return GameManager.maxBatteryCount - currBatteryData.currBatteryCount;
    }

    void RestartTimerUpdate()
    {
        if(timerCr!=null)
        {
            // Stops the previous coroutine so only one timer loop runs.
            StopCoroutine(timerCr);
        }
        timerCr = StartCoroutine(TimerUpdate());
    }

    void ResetTimer()
    {
        timerStartStamp = UnbiasedTime.Instance.UtcNow();
        timerEndStamp = timerStartStamp.AddSeconds(maxWaitForOnePip);

        GameDataManager.Instance.SetBatteryTimerStamp(timerStartStamp);
    }

    void CheckForBatteryAfterConsume()
    {
        // Consuming from full starts a fresh interval. If the battery was not full, the running
        // interval continues unchanged.
        if (isCharged)
        {
            isCharged = false;
            ResetTimer();
            timerIsActive = true;
        }
    }

    void CheckForBatteryAfterGive()
    {
        if (GameDataManager.Instance.GetBatteryData().currBatteryCount == GameManager.maxBatteryCount)
        {
            timerIsActive = false;
            isCharged = true;
        }
        else
        {
            timerIsActive = true;
        }
    }
    
    IEnumerator TimerUpdate()
    {
        while(true)
        {
            if (timerIsActive)
            {
                TimeSpan currTimerSpan = timerEndStamp - UnbiasedTime.Instance.UtcNow();

                if (currTimerSpan.TotalSeconds > 0)
                {
                    // For example, 200 s left shows "03:20". TotalMinutes is truncated by the
                    // cast.
                    _timerText = string.Format("{0:00}:{1:00}",(int)currTimerSpan.TotalMinutes,currTimerSpan.Seconds);
                }
                else if (currTimerSpan.TotalSeconds <= 0)
                {
                    // The new interval starts from the current time, which can be up to a second
                    // after the old one ended because of the one-second tick.
                    ResetTimer();
                    GameManager.Instance.GiveBatteryCharges(1);
                    CheckForBatteryAfterGive();
                }
            }
            else
            {
                _timerText = VELTEREL_DR_Strings.FULL;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    #endregion
    
    /// <summary>
    /// returns full charge time in seconds
    /// </summary>
    /// <returns></returns>
    public int GetTimeForFullCharge()
    {
        int fullChargeTime = 0;
        int totalCharges = GetTotalChargesToBeFilled();
        // calculate the full charge time in seconds
        if (totalCharges > 0)
        {
            fullChargeTime = totalCharges * maxWaitForOnePip;
            TimeSpan currTimerSpan = timerEndStamp - UnbiasedTime.Instance.UtcNow();
            // Subtracts the elapsed part of the current interval. For example, with 3 charges
            // missing and 100 s left, 1170 minus 290 gives 880 seconds. A full battery returns 0.
            fullChargeTime -= maxWaitForOnePip - (int)currTimerSpan.TotalSeconds;
        }
        return fullChargeTime;
    }
}
