using System;

[System.Serializable]
public class BatteryData
{
    public int currBatteryCount;
    public DateTime batteryTimerStamp;

    public BatteryData()
    {
        // A new save starts with 10 batteries.
        currBatteryCount = 10;
        // The stamp starts at the earliest DateTime value, the "no stamp" default.
        batteryTimerStamp = new DateTime();
        // Marked Utc so later time comparisons do not treat it as local time.
        batteryTimerStamp = DateTime.SpecifyKind(batteryTimerStamp, DateTimeKind.Utc);
    }
}
