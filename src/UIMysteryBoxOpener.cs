/*
 * Drives the button that leads to the mystery box. It reads the saved last-opened time, shows a
 * countdown every second, and turns on an indicator with the open text once the box duration has
 * passed. On later enables, and whenever the box menu raises onMysteryBoxOpen, it rereads the
 * saved time and opens the box menu itself if the timer has already run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class UIMysteryBoxOpener : MonoBehaviour
{
    public Text TimerText;
    public GameObject IndicatorObj;
    private DateTime timerEndStamp;
    private DateTime timerStartStamp;
    private bool isReadyToOpen;
    
    /// <summary>
    /// Cleared after the first OnEnable, so the first read never opens the menu on its own; only
    /// later enables can.
    /// </summary>
    private bool isFirstTime = true;

    private void OnEnable()
    {
        // Subscribed before the first read so that an opening in the box menu refreshes this
        // timer.
        UIMysteryBoxMenu.onMysteryBoxOpen += UIMysteryBoxMenu_onMysteryBoxOpen;
        ReadCurrentTimerAndProcess();

        if (isFirstTime)
        {
            isFirstTime = false;
        }
    }

    private void OnDisable()
    {
        UIMysteryBoxMenu.onMysteryBoxOpen -= UIMysteryBoxMenu_onMysteryBoxOpen;
    }

    void UIMysteryBoxMenu_onMysteryBoxOpen()
    {
        UpdateTimerStamps();
    }

    private void ReadCurrentTimerAndProcess()
    {
        UpdateTimerStamps();

        StartCoroutine(UpdateTimerDetails());
    }

    private void UpdateTimerStamps()
    {
        MysteryBoxData mbd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetMysteryBoxData();
        timerStartStamp = mbd.LastOpenedTimerStamp.ToUniversalTime();

        timerEndStamp = timerStartStamp.AddSeconds(GameManager.mysteryBoxDuration);

        TimeSpan currTimerSpan = timerEndStamp - UnbiasedTime.Instance.UtcNow();

        // This check uses <= 0, while the tick loop needs < 0 to show the open state. At exactly
        // zero the menu opens while the text still reads 00:00:00.
        if ((currTimerSpan.TotalSeconds <= 0) && (!isFirstTime))
        {
            OpenMysteryBoxMenu();
        }
    }

    IEnumerator UpdateTimerDetails()
    {
        while (true)
        {
            // The end stamp is read on every tick, so a change made by UpdateTimerStamps shows
            // within a second.
            TimeSpan currTimerSpan = timerEndStamp - UnbiasedTime.Instance.UtcNow();

            if (currTimerSpan.TotalSeconds < 0)
            {
                isReadyToOpen = true;
                currTimerSpan = new TimeSpan(0, 0, 0);
            }
            else
            {
                isReadyToOpen = false;
                TimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)currTimerSpan.TotalHours, currTimerSpan.Minutes, currTimerSpan.Seconds);
            }

            SetStatus();

            yield return new WaitForSeconds(1);
        }
    }

    private void SetStatus()
    {
        if (isReadyToOpen)
        {
            // Checking activeInHierarchy first avoids calling SetActive on every tick.
            if (!IndicatorObj.activeInHierarchy)
            {
                IndicatorObj.SetActive(true);
            }

            TimerText.text = VELTEREL_DR_Strings.OPEN;
        }
        else
        {
            if (IndicatorObj.activeInHierarchy)
            {
                IndicatorObj.SetActive(false);
            }
        }
    }

    public void OpenMysteryBoxMenu()
    {
        VELTEREL_DR_Singleton<GameManager>.Instance.OpenMysteryBoxMenu();
    }
}
