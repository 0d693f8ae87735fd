/*
 * Static fields hold one shared copy of the current LevelMap, drone strings, level text and
 * endless-mode WeatherType.
 */
using UnityEngine;

public class CurrentGame
{
    public static LevelMap currentLevelData;
    public static string currSelectedDrone;
    public static string currViewingDrone;
    public static string currLevelObjText;
    public static WeatherType currEndlessModeWeatherType;
}
