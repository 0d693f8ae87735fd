/*
 * Serializable setting for one endless mode: its weather and whether it skips the level
 * requirement.
 */
using UnityEngine;

[System.Serializable]
public class EndlessModeData
{
    public WeatherType modeWeatherType;
    public bool isFreeFromLevelReq;

    public EndlessModeData(WeatherType wt, bool isfreefromlevelreq)
    {
        modeWeatherType = wt;
        isFreeFromLevelReq = isfreefromlevelreq;
    }
}
