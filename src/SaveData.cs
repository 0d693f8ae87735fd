/*
 * Bundles persisted game state into one serializable object of public fields with no logic:
 * selections, progress, drone and career-level records, stats, achievements, objectives,
 * currencies, items and per-weather endless-mode data.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public string CurrentSelectedDroneID;
    public string LastCompletedStageID;
    public Dictionary<string, GDM_DroneData> DronesDataDict;
    public Dictionary<string, CareerLevelData> CareerLevelsDataDict;
    public Dictionary<string, GameStat> GameStats;
    public Dictionary<string, VELTEREL_Achievement> GameAchievements;
    public List<CurrencyData> currencyDataList;
    public List<VirtualItemsData> virtualItemsData;
    public List<string> RewardNotificationIDList;
    public GameControlType userSelectedControlType;
    public BatteryData batteryData;
    public RTMProfileData rtmProfileData;
    /// <summary>
    /// One endless-mode record per weather type, keyed by the enum.
    /// </summary>
    public Dictionary<WeatherType, EndlessModeData> EndlessModeDataDict;
    public StarterPackData starterPackData;
    public Dictionary<string, VELTEREL_DR_Objective> GameObjectives;
    public MysteryBoxData mysteryBoxData;

    /// <summary>
    /// Leaves every field at its default, so the dictionaries and lists start null until filled.
    /// </summary>
    public SaveData()
    {
    }
}
