/*
 * Serializable starter pack state: a timestamp starting at the earliest DateTime marked as UTC,
 * plus a purchase flag starting false.
 */
using System;

[System.Serializable]
public class StarterPackData
{
    public DateTime StarterPackTimerStamp;
    public bool isBought;

    public   StarterPackData()
    {
        StarterPackTimerStamp = new DateTime().ToUniversalTime();
        StarterPackTimerStamp = DateTime.SpecifyKind(StarterPackTimerStamp, DateTimeKind.Utc);
        isBought = false;
    }
}
