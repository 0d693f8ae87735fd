/*
 * Serializable record of when a mystery box was last opened, starting at the earliest DateTime
 * marked as UTC.
 */
using System;

[System.Serializable]
public class MysteryBoxData
{
    public DateTime LastOpenedTimerStamp;

    public MysteryBoxData()
    {
        LastOpenedTimerStamp = new DateTime().ToUniversalTime();
        LastOpenedTimerStamp = DateTime.SpecifyKind(LastOpenedTimerStamp, DateTimeKind.Utc);
    }
}
