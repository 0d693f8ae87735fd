/*
 * Button for a time-limited starter pack. On enable it hides itself if the pack is recorded as
 * bought or its item has a positive balance; otherwise it runs a 24-hour countdown from the stored
 * stamp, measured with UnbiasedTime. While enabled it also listens for balance updates, so
 * receiving the pack hides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class UIStarterPackButton : MonoBehaviour
{
    public Text TimerText;

    private DateTime timerEndStamp;
    private DateTime timerStartStamp;

    void OnEnable()
    {
        RalraTo.VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
        ProcessStatus();
        LoadTimerDetails();
    }
    void OnDisable()
    {
        RalraTo.VirtualItem.onItemBalanceUpdated -= VirtualItem_onItemBalanceUpdated;
    }

    void VirtualItem_onItemBalanceUpdated(RalraTo.VirtualItem item, int balance, int amtAdded)
    {
        if (item.ItemID.Equals("velterel_dr_starter_pack") && balance > 0)
        {
            ProcessStatus();
        }
    }
    void LoadTimerDetails()
    {
        StarterPackData data = GameDataManager.Instance.GetStarterPackData();
        timerStartStamp = data.StarterPackTimerStamp.ToUniversalTime();
        // 86400 seconds is 24 hours; an already expired window hides the button at once, without
        // starting the countdown.
        timerEndStamp = timerStartStamp.AddSeconds(86400d);
        if ((timerEndStamp - UnbiasedTime.Instance.UtcNow()).TotalSeconds > 0)
        {
            // The countdown is skipped only when the pack is bought and its item balance is
            // nonzero.
            if (!data.isBought || RalraTo.VirtualStorage.GetItemBalance("velterel_dr_starter_pack") == 0)
            {
                StartCoroutine(UpdateTimerDetails());
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void ProcessStatus()
    {
        if (GameDataManager.Instance.GetStarterPackData().isBought)
        {
            gameObject.SetActive(false);
        }
        else if(RalraTo.VirtualStorage.GetItemBalance("velterel_dr_starter_pack")>0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    IEnumerator UpdateTimerDetails()
    {
        while (true)
        {
            TimeSpan currTimerSpan = (timerEndStamp - UnbiasedTime.Instance.UtcNow());
            ChangeTimerTextColorBasedOnCurrentValue(currTimerSpan);
            // Once past the end, the display is clamped to 00:00:00. The menu opens only while the
            // "StarterPack100" pref is still 0, and deactivating the object ends this coroutine.
            if (currTimerSpan.TotalSeconds < 0)
            {
                currTimerSpan = new TimeSpan(0, 0, 0);
                if (PlayerPrefs.GetInt("StarterPack100", 0) == 0)
                {
                    GameManager.Instance.OpenStarterPackMenu(String.Empty);
                    GameManager.Instance.SetStarterPackPref(1.0f);
                }
                gameObject.SetActive(false);
            }
            // Hours come from TotalHours, so they are not capped at 23; for example, 3 h 5 min 9 s
            // left shows 03:05:09.
            TimerText.text = String.Format("{0:00}:{1:00}:{2:00}", (int) currTimerSpan.TotalHours, currTimerSpan.Minutes, currTimerSpan.Seconds);
            yield return new WaitForSeconds(1.0f);
        }
    }
    void ChangeTimerTextColorBasedOnCurrentValue(TimeSpan currspan)
    {
        // Remaining time as a fraction of 24 hours: the last quarter (6 hours or less) turns the
        // text orange, zero or below turns it red, and nothing resets the colour.
        float currentNormVal = (float) currspan.TotalSeconds/86400f;
        if (currentNormVal > 0 && currentNormVal <= 0.25f)
        {
            TimerText.color = new Color32(255, 128, 0, 255);
        }
        else if (currentNormVal <= 0)
        {
            TimerText.color = Color.red;
        }
    }

    public void StarterPackOpenedManually()
    {
        string eventName = "Starter Pack Clicked";
        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add("Player Level", ProgressionManager.Instance.CurrLevel);
        eventParams.Add("Player Current Cash", ResourceManager.Instance.Cash);
        eventParams.Add("Player Current Gold", ResourceManager.Instance.Gold);
        Analytics.CustomEvent(eventName, eventParams);
    }
}
