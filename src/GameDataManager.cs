/*
 * Keeps the player's persistent progress in memory and mirrors it to one BSON file under the
 * persistent data path. Init builds default records from the drone, level and item catalogues.
 * Load then overlays whatever the file holds, matching entries by ID: catalogue entries missing
 * from the file keep their defaults, and saved entries no longer in the catalogue are dropped. A
 * missing or unreadable file is replaced by a fresh default save. Most setters call Save at once,
 * while currency updates go through a short delayed autosave that a direct Save cancels.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using RalraTo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameDataManager : VELTEREL_DR_Singleton<GameDataManager>, IInitCallBack
{
    /// <summary>
    /// The leading slash is needed because the name is appended straight onto
    /// Application.persistentDataPath rather than joined with a path combiner.
    /// </summary>
    private const string SaveFileName = "/DRData.DRS";

    public delegate void GameDataManagerEvent();
    /// <summary>
    /// Raised only by OverWriteSaveData, after an externally supplied SaveData has been merged and
    /// written, so listeners can refresh from the replaced state.
    /// </summary>
    public static event GameDataManagerEvent gameSaveUpdated;
    /// <summary>
    /// Raised at the end of each Save that completes, including delayed autosaves and the rewrite
    /// that follows a failed load.
    /// </summary>
    public static event System.Action gameSaved;

    private Dictionary<string, GDM_DroneData> dronesDataDict;
    private Dictionary<string, CareerLevelData> careerLevelsDataDict;
    private Dictionary<WeatherType, EndlessModeData> endlessModeDataDict;
    private Dictionary<string, GameStat> gameStats;
    private Dictionary<string, VELTEREL_Achievement> gameAchievements;
    //Virtual currency and items data
    private List<CurrencyData> currencyDataList;
    private List<VirtualItemsData> virtualItemsDataList;

    /// <summary>
    /// "none" is the no-stage sentinel, which GetCompletionStatusOfLevel treats as complete. Load
    /// replaces it, and Save's missing-file branch sets it to "0".
    /// </summary>
    private string lastCompleteStageID = "none";
    private string sessionLastCompletedStageID = "none";
    /// <summary>
    /// Written to the save file as is; InitDataManager checks it against DronesDataManager before
    /// publishing it to CurrentGame.
    /// </summary>
    private string currentSelectedDroneID = "none";
    private GameControlType _userControlType;
    private BatteryData _batteryData = null;
    private RTMProfileData rtmProfileData = null;
    private StarterPackData _starterPackData = null;
    private MysteryBoxData mysteryBoxData = null;

    /// <summary>
    /// Together with isBusySaving, this gates AutoSaveIn so that at most one delayed save is
    /// pending at a time.
    /// </summary>
    private bool isBusyWaitingForAutoSave = false;
    private bool isBusySaving = false;
    /// <summary>
    /// Kept so that a direct Save can stop the pending AutoSave coroutine.
    /// </summary>
    private Coroutine autoSaveCoroutine = null;
    private Dictionary<string, VELTEREL_DR_Objective> gameObjectives = null;

    public string SessionLastCompletedStageID
    {
        get { return sessionLastCompletedStageID; }
    }

    /// <summary>
    /// Created here, unlike the other collections, because neither InitDataManager nor Save's
    /// missing-file branch recreates it; LoadSaveData replaces it only with a non-empty saved list.
    /// </summary>
    private List<string> _rewardNotificationIDList = new List<string>();

    /// <summary>
    /// Everything runs synchronously, so callBack fires only after the data is loaded or a default
    /// file has been written.
    /// </summary>
    public void Init(System.Action callBack)
    {
        InitDataManager();
        InitComplete();
        callBack.Invoke();
    }

    void InitComplete()
    {
        UISplashScreen.UnRegisterSingleton(gameObject);
    }

    public static event System.Action<DroneCustomizationData> droneCustomizeDataUpdated;

    public void InitDataManager()
    {
        dronesDataDict = new Dictionary<string, GDM_DroneData>();
        careerLevelsDataDict = new Dictionary<string, CareerLevelData>();
        endlessModeDataDict = new Dictionary<WeatherType, EndlessModeData>();
        gameStats = new Dictionary<string, GameStat>();
        gameAchievements = new Dictionary<string, VELTEREL_Achievement>();
        //data list init
        currencyDataList = new List<CurrencyData>();
        virtualItemsDataList = new List<VirtualItemsData>();
        _batteryData = new BatteryData();
        rtmProfileData = new RTMProfileData();
        gameObjectives = new Dictionary<string, VELTEREL_DR_Objective>();

        // Defaults must exist before Load, because LoadSaveData merges saved entries into them and
        // indexes endlessModeDataDict by its three weather keys, which would throw
        // KeyNotFoundException on an empty dictionary.
        InitCareerLevelsDataDict();
        InitEndlessModeDataDict();
        InitDroneDataDict();
        InitCurrencyDetails();
        InitVirtualItemsDetails();
        InitStarterPackData();
        InitMysteryBoxData();

        // With no file, Save writes the defaults just built, which also creates the file for later
        // loads.
        if (File.Exists(Application.persistentDataPath + SaveFileName))
        {
            Load();
        }
        else
        {
            Save();
        }

        // Publishes the restored selection, swapped for the catalogue's default drone when
        // DronesDataManager does not recognise the saved ID.
        CurrentGame.currSelectedDrone = currentSelectedDroneID;

        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(CurrentGame.currSelectedDrone))
        {
            CurrentGame.currSelectedDrone = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
        }

        //Initialising currently viewing drone ID
        CurrentGame.currViewingDrone = CurrentGame.currSelectedDrone;
    }

    public void Save()
    {
        // Stopping the pending autosave avoids a second, redundant write, since this save already
        // captures the current state.
        if (isBusyWaitingForAutoSave && autoSaveCoroutine != null)
        {
            StopCoroutine(autoSaveCoroutine);
        }

        isBusyWaitingForAutoSave = false;
        isBusySaving = true;

        // This branch runs on the first save of a fresh install, or right after Load deleted a
        // file it could not read. Every catalogue-based collection is rebuilt, so any progress
        // held in memory is discarded. currentSelectedDroneID, rtmProfileData and the reward list
        // are left as they are.
        if (!File.Exists(Application.persistentDataPath + SaveFileName))
        {
            //If the save file doesn't exist, reinit all data before saving
            InitCareerLevelsDataDict();
            InitEndlessModeDataDict();
            InitDroneDataDict();
            InitCurrencyDetails();
            InitVirtualItemsDetails();
            InitStarterPackData();
            InitMysteryBoxData();
            gameStats = new Dictionary<string, GameStat>();
            gameAchievements = new Dictionary<string, VELTEREL_Achievement>();
            // This branch stores "0", whereas the field's initial value and ResetData use "none".
            lastCompleteStageID = "0";
            _userControlType = GameControlType.Accelerometer;
            _batteryData = new BatteryData();
            gameObjectives = new Dictionary<string, VELTEREL_DR_Objective>();
        }

        // The SaveData holds references to the live collections rather than copies, but it is
        // serialized at once and not kept.
        SaveData gameData = new SaveData();
        gameData.CurrentSelectedDroneID = currentSelectedDroneID;
        gameData.LastCompletedStageID = lastCompleteStageID;
        gameData.GameStats = gameStats;
        gameData.GameAchievements = gameAchievements;
        gameData.DronesDataDict = dronesDataDict;
        gameData.EndlessModeDataDict = endlessModeDataDict;
        gameData.CareerLevelsDataDict = careerLevelsDataDict;
        //Saving virtual currency and items balance
        gameData.currencyDataList = currencyDataList;
        gameData.virtualItemsData = virtualItemsDataList;
        gameData.RewardNotificationIDList = _rewardNotificationIDList;
        gameData.userSelectedControlType = _userControlType;
        gameData.batteryData = _batteryData;
        gameData.rtmProfileData = rtmProfileData;
        gameData.starterPackData = _starterPackData;
        gameData.mysteryBoxData = mysteryBoxData;
        gameData.GameObjectives = gameObjectives;

        // File.Create truncates any existing file, so each save fully replaces the previous one. A
        // JsonSerializer with default settings writes the SaveData as BSON.
        using (StreamWriter file = new StreamWriter(File.Create(Application.persistentDataPath + SaveFileName)))
        {
            // CloseOutput = false leaves the file stream to the outer StreamWriter, which closes
            // it when its using block ends.
            using (BsonWriter writer = new BsonWriter(file.BaseStream) { CloseOutput = false })
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, gameData);
            }
        }

        // Reached only when serialization returns normally.
        isBusySaving = false;

        if (gameSaved != null)
            gameSaved();
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + SaveFileName))
        {
            using (StreamWriter oFile = new StreamWriter(File.Open(Application.persistentDataPath + SaveFileName, FileMode.Open)))
            {
                try
                {
                    // CloseInput = false leaves the stream to the outer using block.
                    using (BsonReader reader = new BsonReader(oFile.BaseStream) { CloseInput = false })
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        SaveData sdata = serializer.Deserialize<SaveData>(reader);
                        // The deserialized data is merged into the defaults rather than assigned,
                        // so the loaded state follows the current catalogues.
                        LoadSaveData(sdata);
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception lands here, whether from a malformed file or from the merge.
                    // The handle is closed first so File.Delete can remove the file. With the file
                    // gone, the following Save takes its missing-file branch and writes a full
                    // default save.
                    Debug.Log("Error loading save file! Overwriting new one..." + e.Message);
                    oFile.Close();
                    File.Delete(Application.persistentDataPath + SaveFileName);
                    ResetData();
                    Save();
                }
            }
        }
        else
        {
            // Reached when Load is called directly with no file present; Save then writes
            // defaults.
            Debug.LogWarning("******* SAVE FILE NOT FOUND, SAVING A NEW FILE***********");
            Save();
        }
    }

    /// <summary>
    /// Scalar fields are copied as they are. Single objects that are null in the save are replaced
    /// by fresh defaults. Collections are matched by ID against the defaults already in memory, so
    /// an entry is restored only if the current catalogue still has it.
    /// </summary>
    private void LoadSaveData(SaveData sdata)
    {
        currentSelectedDroneID = sdata.CurrentSelectedDroneID;
        lastCompleteStageID = sdata.LastCompletedStageID;

        _userControlType = sdata.userSelectedControlType;

        if (sdata.rtmProfileData != null)
        {
            rtmProfileData = sdata.rtmProfileData;
        }
        else
        {
            rtmProfileData = new RTMProfileData();
        }

        if (sdata.GameObjectives != null)
        {
            gameObjectives = sdata.GameObjectives;
        }
        else
        {
            gameObjectives = new Dictionary<string, VELTEREL_DR_Objective>();
        }

        if (sdata.starterPackData != null)
        {
            _starterPackData = sdata.starterPackData;
        }
        else
        {
            InitStarterPackData();
        }

        if (sdata.mysteryBoxData != null)
        {
            mysteryBoxData = sdata.mysteryBoxData;
        }
        else
        {
            InitMysteryBoxData();
        }

        if (sdata.batteryData != null)
        {
            _batteryData = sdata.batteryData;
        }
        else
        {
            _batteryData = new BatteryData();
        }

        // An empty saved dictionary is treated like a missing one and replaced by a new empty
        // dictionary, so neither field is null after a merge.
        if (sdata.GameStats != null && sdata.GameStats.Count > 0)
        {
            gameStats = sdata.GameStats;
        }
        else
        {
            gameStats = new Dictionary<string, GameStat>();
        }

        if (sdata.GameAchievements != null && sdata.GameAchievements.Count > 0)
        {
            gameAchievements = sdata.GameAchievements;
        }
        else
        {
            gameAchievements = new Dictionary<string, VELTEREL_Achievement>();
        }

        if (sdata.CareerLevelsDataDict != null && sdata.CareerLevelsDataDict.Count > 0)
        {
            // The loop walks the current level list, not the saved one. FirstOrDefault yields a
            // default KeyValuePair with a null Value when no key matches. For example, a level
            // added since the save keeps its incomplete default, while a saved level that
            // EnvironmentGenerator no longer lists is dropped.
            List<string> keys = new List<string>(careerLevelsDataDict.Keys);

            for (int i = 0; i < keys.Count; i++)
            {
                CareerLevelData cld = careerLevelsDataDict[keys[i]];
                KeyValuePair<string, CareerLevelData> x = sdata.CareerLevelsDataDict.FirstOrDefault(p => p.Key.Equals(cld.level_id));
                CareerLevelData savedCld = x.Value;

                if (savedCld != null)
                {
                    careerLevelsDataDict[keys[i]] = savedCld;
                }
            }
        }
        else
        {
            InitCareerLevelsDataDict();
        }

        if (sdata.EndlessModeDataDict != null && sdata.EndlessModeDataDict.Count > 0)
        {
            // The keys are fixed, so endlessModeDataDict must already hold Sun, Fog and Night, or
            // the indexer throws.
            List<WeatherType> keys = new List<WeatherType>() { WeatherType.Sun, WeatherType.Fog, WeatherType.Night };

            for (int i = 0; i < keys.Count; i++)
            {
                EndlessModeData emd = endlessModeDataDict[keys[i]];
                // Matches on each default's modeWeatherType, which InitEndlessModeDataDict sets
                // equal to its key.
                KeyValuePair<WeatherType, EndlessModeData> x = sdata.EndlessModeDataDict.FirstOrDefault(p => p.Key.Equals(emd.modeWeatherType));
                EndlessModeData savedEmd = x.Value;

                if (savedEmd != null)
                {
                    endlessModeDataDict[keys[i]] = savedEmd;
                }
            }
        }
        else
        {
            InitEndlessModeDataDict();
        }

        if (sdata.DronesDataDict != null && sdata.DronesDataDict.Count > 0)
        {
            List<string> keys = new List<string>(dronesDataDict.Keys);

            for (int i = 0; i < keys.Count; i++)
            {
                GDM_DroneData dd = dronesDataDict[keys[i]];
                KeyValuePair<string, GDM_DroneData> x = sdata.DronesDataDict.FirstOrDefault(p => p.Key.Equals(dd.droneID));
                GDM_DroneData savedDd = x.Value;

                if (savedDd != null)
                {
                    // Drones are updated in place rather than replaced, so catalogue fields such
                    // as droneName keep the values from InitDroneDataDict, while ownership and
                    // customization come from the save.
                    LoadGDMDroneDataFromSave(dd, savedDd);
                }
            }
        }
        else
        {
            InitDroneDataDict();
        }

        // The entry at position i is matched by ID, not by position, so a saved list that is
        // shorter or in another order still restores every saved currency.
        if (sdata.currencyDataList != null && sdata.currencyDataList.Count > 0)
        {
            // Saved currencies whose ID is not among the defaults built by InitCurrencyDetails are
            // dropped.
            for (int i = 0; i < currencyDataList.Count; i++)
            {
                CurrencyData cd = currencyDataList[i];
                CurrencyData savedCurrencyData = sdata.currencyDataList.FirstOrDefault(p => p.virtualCurrencyID.Equals(cd.virtualCurrencyID));

                if (savedCurrencyData != null)
                {
                    currencyDataList[i] = savedCurrencyData;
                }
            }
        }
        else
        {
            InitCurrencyDetails();
        }

        if (sdata.virtualItemsData != null && sdata.virtualItemsData.Count > 0)
        {
            // Uses the same ID merge as currencies, over the non-consumable items only.
            for (int i = 0; i < virtualItemsDataList.Count; i++)
            {
                VirtualItemsData vid = virtualItemsDataList[i];
                VirtualItemsData savedVirtualItemsData = sdata.virtualItemsData.FirstOrDefault(p => p.virtualItemID.Equals(vid.virtualItemID));

                if (savedVirtualItemsData != null)
                {
                    virtualItemsDataList[i] = savedVirtualItemsData;
                }
            }
        }
        else
        {
            InitVirtualItemsDetails();
        }

        // Without a non-empty saved list the current list is kept, not cleared, so an
        // OverWriteSaveData with no reward IDs leaves the existing ones in place.
        if (sdata.RewardNotificationIDList != null && sdata.RewardNotificationIDList.Count > 0)
        {
            _rewardNotificationIDList = sdata.RewardNotificationIDList;
        }
    }

    /// <summary>
    /// Copies the ownership flags onto the local drone. When the save has customization data,
    /// paint, lights and nameplate are each copied only if non-null, so a partial save keeps the
    /// catalogue defaults for the rest. activeLightType is copied whenever customization data is
    /// present. localData.customizationData must be non-null, which InitDroneDataDict ensures for
    /// catalogue drones.
    /// </summary>
    private void LoadGDMDroneDataFromSave(GDM_DroneData localData, GDM_DroneData savedData)
    {
        localData.droneID = savedData.droneID;
        localData.isBought = savedData.isBought;
        localData.isFreeFromLevelReq = savedData.isFreeFromLevelReq;

        if (savedData.customizationData != null)
        {
            localData.droneID = savedData.droneID;

            if (savedData.customizationData.paintData != null)
            {
                localData.customizationData.paintData = savedData.customizationData.paintData;
            }

            if (savedData.customizationData.lightsData != null)
            {
                localData.customizationData.lightsData = savedData.customizationData.lightsData;
            }

            if (savedData.customizationData.namePlateData != null)
            {
                localData.customizationData.namePlateData = savedData.customizationData.namePlateData;
            }

            localData.customizationData.activeLightType = savedData.customizationData.activeLightType;
        }
    }

    /// <summary>
    /// Stamps the record with UnbiasedTime's current UTC time; LoadSaveData calls this only when
    /// the save lacks starter-pack data, so a saved stamp is kept.
    /// </summary>
    private void InitStarterPackData()
    {
        _starterPackData = new StarterPackData();
        _starterPackData.StarterPackTimerStamp = UnbiasedTime.Instance.UtcNow();
    }

    /// <summary>
    /// Stamps the record the same way and is likewise called only when no saved record is
    /// available.
    /// </summary>
    private void InitMysteryBoxData()
    {
        mysteryBoxData = new MysteryBoxData();
        mysteryBoxData.LastOpenedTimerStamp = UnbiasedTime.Instance.UtcNow();
    }

    /// <summary>
    /// Builds one record per catalogue drone. Only a drone flagged _isDefDrone starts bought, and
    /// none starts free from the level requirement.
    /// </summary>
    private void InitDroneDataDict()
    {
        if (dronesDataDict == null)
        {
            dronesDataDict = new Dictionary<string, GDM_DroneData>();
        }

        dronesDataDict.Clear();

        List<string> droneIDs = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetAllDroneIDS();
        for (int i = 0; i < droneIDs.Count; i++)
        {
            GDM_DroneData gdm_data = new GDM_DroneData();
            DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(droneIDs[i]);

            gdm_data.droneID = droneIDs[i];
            gdm_data.droneName = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneNameForID(droneIDs[i]);
            gdm_data.isBought = dd._isDefDrone;
            gdm_data.isFreeFromLevelReq = false;

            DroneCustomizationData dcdata = new DroneCustomizationData();
            dcdata.droneID = droneIDs[i];

            //Default paint color
            dcdata.paintData = new DronePaintData(dd._defaultPaintColor);

            //Default Nameplate text
            dcdata.namePlateData = new DroneNamePlateData(dd._defNamePlateText, false);

            // Every drone gets three light entries. The None entry gets true for both flags.
            // Normal and Strobes get true only when they equal _defLightType, so a drone whose
            // default is Strobes gets Strobes true, true and Normal false, false. When
            // _defLightColor is exactly "#FF0000", Normal and Strobes take the default paint
            // colour instead.
            dcdata.lightsData = new Dictionary<DroneLightsData.LightType, DroneLightsData>();
            dcdata.lightsData.Add(DroneLightsData.LightType.None, new DroneLightsData(DroneLightsData.LightType.None, dd._defLightColorType, dd._defLightColor, true, true));
            dcdata.lightsData.Add(DroneLightsData.LightType.Normal, new DroneLightsData(DroneLightsData.LightType.Normal, dd._defLightColorType, (dd._defLightColor.Equals("#FF0000")) ? dd._defaultPaintColor : dd._defLightColor, dd._defLightType == DroneLightsData.LightType.Normal ? true : false, dd._defLightType == DroneLightsData.LightType.Normal ? true : false));
            dcdata.lightsData.Add(DroneLightsData.LightType.Strobes, new DroneLightsData(DroneLightsData.LightType.Strobes, dd._defLightColorType, (dd._defLightColor.Equals("#FF0000")) ? dd._defaultPaintColor : dd._defLightColor, dd._defLightType == DroneLightsData.LightType.Strobes ? true : false, dd._defLightType == DroneLightsData.LightType.Strobes ? true : false));

            dcdata.activeLightType = dd._defLightType;

            gdm_data.customizationData = dcdata;

            dronesDataDict.Add(droneIDs[i], gdm_data);
        }
    }

    private void InitEndlessModeDataDict()
    {
        if (endlessModeDataDict == null)
        {
            endlessModeDataDict = new Dictionary<WeatherType, EndlessModeData>();
        }

        // Clear keeps the same dictionary instance. Sun is then created with true as its second
        // argument, and Fog and Night with false.
        endlessModeDataDict.Clear();
        endlessModeDataDict.Add(WeatherType.Sun, new EndlessModeData(WeatherType.Sun, true));
        endlessModeDataDict.Add(WeatherType.Fog, new EndlessModeData(WeatherType.Fog, false));
        endlessModeDataDict.Add(WeatherType.Night, new EndlessModeData(WeatherType.Night, false));
    }

    private void InitCareerLevelsDataDict()
    {
        if (careerLevelsDataDict == null)
        {
            careerLevelsDataDict = new Dictionary<string, CareerLevelData>();
        }

        // Every level ID reported by EnvironmentGenerator starts incomplete, keyed by its
        // level_id.
        careerLevelsDataDict.Clear();

        List<string> stageIDs = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.GetAllLevelIDS();
        for (int i = 0; i < stageIDs.Count; i++)
        {
            CareerLevelData cld = new CareerLevelData();
            cld.level_id = stageIDs[i];
            cld.isComplete = false;

            careerLevelsDataDict.Add(cld.level_id, cld);
        }
    }

    //Virtual currency and items related functions
    private void InitCurrencyDetails()
    {
        if (currencyDataList == null)
        {
            currencyDataList = new List<CurrencyData>();
        }

        // Save's missing-file branch calls this on an already populated list, so without the Clear
        // the three entries would be appended a second time.
        currencyDataList.Clear();

        // These three IDs are the only currencies that UpdateCurrencyDetails and LoadSaveData will
        // update.
        AddNewCurrencyEntry("Cash", 0);
        AddNewCurrencyEntry("XP", 0);
        AddNewCurrencyEntry("Gold", 0);
    }

    /// <summary>
    /// One entry per non-consumable item of the catalogue, the ones UpdateVirtualItemDetails is given.
    /// </summary>
    private void InitVirtualItemsDetails()
    {
        if (virtualItemsDataList == null)
        {
            virtualItemsDataList = new List<VirtualItemsData>();
        }

        virtualItemsDataList.Clear();

        foreach (VirtualItem item in new VirtualAssets().GetVirtualItems())
        {
            // Consumable items get no entry, so UpdateVirtualItemDetails finds nothing for them
            // and ignores their balance.
            if (item.ItemType == VirtualItem.VirtualItemType.NonConsumable)
                AddNewVirtualItemEntry(item.ItemID, 0);
        }
    }

    private void AddNewVirtualItemEntry(string id, int balance)
    {
        VirtualItemsData vid = new VirtualItemsData(id, balance);
        virtualItemsDataList.Add(vid);
    }

    private void AddNewCurrencyEntry(string id, int balance)
    {
        CurrencyData cd = new CurrencyData(id, balance);
        currencyDataList.Add(cd);
    }

    public void SetCurrentSelectedDroneID(string droneID)
    {
        currentSelectedDroneID = droneID;
    }

    public string GetCurrentSelectedDroneID()
    {
        return currentSelectedDroneID;
    }

    public string GetLastCompletedStageID()
    {
        return lastCompleteStageID;
    }

    public bool GetCompletionStatusOfLevel(string levelID)
    {
        // "none" counts as complete; an ID missing from the level list counts as incomplete.
        if (levelID.Equals("none"))
        {
            return true;
        }

        if (careerLevelsDataDict.ContainsKey(levelID))
        {
            return careerLevelsDataDict[levelID].isComplete;
        }

        return false;
    }

    /// <summary>
    /// Completion is sticky: once a level is complete, a later call with false leaves it complete.
    /// Unknown IDs are ignored, and nothing reaches disk until the next Save.
    /// </summary>
    public void SetCompletionOfLevel(string levelID, bool isSuccess)
    {
        if (careerLevelsDataDict.ContainsKey(levelID))
        {
            if (careerLevelsDataDict[levelID].isComplete)
            {
                //No need to update when level was already complete
                return;
            }

            careerLevelsDataDict[levelID].isComplete = isSuccess;
        }
    }

    public bool GetBonusCompletionStatusOfLevel(string levelID)
    {
        if (careerLevelsDataDict.ContainsKey(levelID))
        {
            return careerLevelsDataDict[levelID].isBonusComplete;
        }

        return false;
    }

    /// <summary>
    /// Unlike SetCompletionOfLevel, this overwrites the flag, so a true value can be set back to
    /// false.
    /// </summary>
    public void SetBonusCompletionOfLevel(string levelID, bool isSuccess)
    {
        if (careerLevelsDataDict.ContainsKey(levelID))
        {
            careerLevelsDataDict[levelID].isBonusComplete = isSuccess;
        }
    }

    /// <summary>
    /// Counts the levels whose isComplete is true; with 3 of 10 complete it returns 3.
    /// </summary>
    public int GetNumberOfCompletedCareerLevels()
    {
        int count = 0;
        for (int i = 0; i < new List<CareerLevelData>(careerLevelsDataDict.Values).Count; i++)
        {
            if (new List<CareerLevelData>(careerLevelsDataDict.Values)[i].isComplete)
            {
                count++;
            }
        }
        return count;
    }

    public int GetTotalNumberOfLevels()
    {
        return careerLevelsDataDict.Count;
    }

    /// <summary>
    /// Returns null for an unknown ID; the customization setters below map unknown IDs to the
    /// default drone before calling this.
    /// </summary>
    public GDM_DroneData GetDroneDataFor(string droneID)
    {
        if (dronesDataDict.ContainsKey(droneID))
        {
            return dronesDataDict[droneID];
        }

        return null;
    }

    public GDM_DroneData GetCurrentViewingDroneData()
    {
        // A viewing ID that DronesDataManager does not recognise falls back to the default drone.
        string viewingDrone = CurrentGame.currViewingDrone;

        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(viewingDrone))
        {
            viewingDrone = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
        }

        return GetDroneDataFor(viewingDrone);
    }

    public BatteryData GetBatteryData()
    {
        return _batteryData;
    }

    /// <summary>
    /// Clamps at zero and saves at once; with 2 charges, consuming 3 leaves 0 rather than -1.
    /// </summary>
    public void ConsumeBatteryCharge(int chargeCount)
    {
        _batteryData.currBatteryCount -= chargeCount;
        if (_batteryData.currBatteryCount < 0)
        {
            _batteryData.currBatteryCount = 0;
        }

        Save();
    }

    /// <summary>
    /// Clamps to GameManager.maxBatteryCount; with a maximum of 5 and 4 charges, giving 3 leaves 5.
    /// </summary>
    public void GiveBatteryCharges(int chargeCount)
    {
        _batteryData.currBatteryCount += chargeCount;
        if (_batteryData.currBatteryCount > GameManager.maxBatteryCount)
        {
            _batteryData.currBatteryCount = GameManager.maxBatteryCount;
        }

        Save();
    }

    public void SetBatteryTimerStamp(DateTime timerStartStamp)
    {
        _batteryData.batteryTimerStamp = timerStartStamp;
        Save();
    }

    public void SetDronePaintColor(string droneID, Color paintCol)
    {
        // An unknown drone ID changes the default drone's paint rather than failing.
        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
        {
            droneID = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
        }

        GDM_DroneData gdm_DData = GetDroneDataFor(droneID);
        gdm_DData.customizationData.paintData._paintColorHex = VELTEREL_Utilities.colorToHex(paintCol);
        Save();
    }

    public DroneCustomizationData GetDroneCustomizationData(string droneID)
    {
        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
        {
            droneID = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
        }

        GDM_DroneData dd = GetDroneDataFor(droneID);
        // Returns a new DroneCustomizationData built from the stored one; callers edit that object
        // and pass it back through SetDroneCustomizationData.
        return new DroneCustomizationData(dd.customizationData);
    }

    public void SetDroneCustomizationData(string droneID, DroneCustomizationData dcd)
    {
        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
        {
            droneID = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
        }

        GDM_DroneData dd = GetDroneDataFor(droneID);
        // The stored object is built from dcd, but the event passes dcd itself to listeners, and
        // it fires before the file is written.
        DroneCustomizationData copyDcd = new DroneCustomizationData(dcd);
        dd.customizationData = copyDcd;

        if (droneCustomizeDataUpdated != null)
        {
            droneCustomizeDataUpdated(dcd);
        }

        Save();
    }

    public void SetDroneBought(string droneID)
    {
        // Unknown IDs are ignored here, whereas the customization setters redirect to the default
        // drone.
        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
        {
            return;
        }

        GDM_DroneData dd = GetDroneDataFor(droneID);
        dd.isBought = true;
        Save();
    }

    public void SetFreeFromLevelReq(string droneID)
    {
        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
        {
            return;
        }

        GDM_DroneData dd = GetDroneDataFor(droneID);
        dd.isFreeFromLevelReq = true;
        Save();
    }

    public bool GetFreeFromLevelReq(string droneID)
    {
        if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
        {
            return false;
        }

        GDM_DroneData dd = GetDroneDataFor(droneID);
        return dd.isFreeFromLevelReq;
    }

    public void SetEndlessModeFreeFromLevelReq(WeatherType emodeType)
    {
        // Indexes directly, so a WeatherType other than Sun, Fog or Night throws
        // KeyNotFoundException.
        endlessModeDataDict[emodeType].isFreeFromLevelReq = true;
        Save();
    }

    public bool GetEndlessModeFreeFromLevelReq(WeatherType emodeType)
    {
        return endlessModeDataDict[emodeType].isFreeFromLevelReq;
    }

    public Dictionary<string, GameStat> GetGameStats()
    {
        if (gameStats != null)
        {
            // The returned dictionary is a new container, but it holds the same GameStat objects.
            return new Dictionary<string, GameStat>(gameStats);
        }
        else
        {
            return null;
        }
    }

    public List<GameStat> GetGameStatsList()
    {
        if (gameStats != null)
        {
            return new List<GameStat>(gameStats.Values);
        }
        else
        {
            Debug.Log("Stats null?");
            return null;
        }
    }

    public void SaveStats(Dictionary<string, GameStat> stats)
    {
        // Replaces the reference only; the stats reach disk with the next Save.
        gameStats = stats;
    }

    public Dictionary<string, VELTEREL_Achievement> GetGameAchievements()
    {
        if (gameAchievements != null)
        {
            return new Dictionary<string, VELTEREL_Achievement>(gameAchievements);
        }
        else
        {
            return null;
        }
    }

    public void SaveAchievements(Dictionary<string, VELTEREL_Achievement> achievements)
    {
        gameAchievements = achievements;
    }

    //User selected Control type
    public GameControlType GetUserSelectedControlType()
    {
        return _userControlType;
    }

    public void SetUserSelectedControlType(GameControlType type)
    {
        _userControlType = type;
        Save();
    }

    public RTMProfileData GetRTMProfileData()
    {
        return rtmProfileData;
    }

    public void SetRTMProfileData(RTMProfileData data)
    {
        rtmProfileData = data;
        Save();
    }

    public void ResetRTMProfileData()
    {
        // Resets the profile and the four RTM counters in GameStatistics, then writes the result.
        rtmProfileData = new RTMProfileData();

        //Resetting RTM Stats
        VELTEREL_DR_Singleton<GameStatistics>.Instance.ResetStatValue("STAT_RTM_WINS");
        VELTEREL_DR_Singleton<GameStatistics>.Instance.ResetStatValue("STAT_RTM_LOSSES");
        VELTEREL_DR_Singleton<GameStatistics>.Instance.ResetStatValue("STAT_RTM_PLAYS");
        VELTEREL_DR_Singleton<GameStatistics>.Instance.ResetStatValue("STAT_RTM_MAX_WIN_STREAK");

        Save();
    }

    public Dictionary<string, VELTEREL_DR_Objective> GetGameObjectives()
    {
        // Returns the live dictionary, so edits made through it are written by the next Save.
        return gameObjectives;
    }

    public void SaveObjectives(Dictionary<string, VELTEREL_DR_Objective> objsDict)
    {
        gameObjectives = objsDict;
    }

    public SaveData CreateNewSaveFromCurrent()
    {
        // Unlike Save, the returned SaveData shares the live collections, so changing its
        // collections changes this manager's state too.
        return new SaveData()
        {
            DronesDataDict = this.dronesDataDict,
            CurrentSelectedDroneID = this.currentSelectedDroneID,
            CareerLevelsDataDict = this.careerLevelsDataDict,
            EndlessModeDataDict = this.endlessModeDataDict,
            LastCompletedStageID = this.lastCompleteStageID,
            GameStats = this.gameStats,
            GameAchievements = this.gameAchievements,
            currencyDataList = this.currencyDataList,
            virtualItemsData = this.virtualItemsDataList,
            RewardNotificationIDList = this._rewardNotificationIDList,
            userSelectedControlType = this._userControlType,
            batteryData = this._batteryData,
            rtmProfileData = this.rtmProfileData,
            starterPackData = this._starterPackData,
            GameObjectives = this.gameObjectives,
            mysteryBoxData = this.mysteryBoxData
        };
    }

    public void OverWriteSaveData(SaveData saveData)
    {
        // Merges through the same ID matching as a file load, writes the result, then raises
        // gameSaveUpdated.
        LoadSaveData(saveData);
        Save();

        if (gameSaveUpdated != null)
        {
            gameSaveUpdated();
        }
    }

    public void UpdateCurrencyDetails(RalraTo.VirtualItem currency, int balance)
    {
        // Rebuilds the defaults when the list is empty. A currency ID that is not present leaves
        // every balance untouched but still schedules the delayed save.
        if (currencyDataList == null || currencyDataList.Count == 0)
        {
            InitCurrencyDetails();
        }

        CurrencyData cd = currencyDataList.Find(p => p.virtualCurrencyID.Equals(currency.ItemID));

        if (cd != null)
        {
            cd.balance = balance;
        }

        // Repeated balance changes within five seconds share one write.
        AutoSaveIn(5);
    }

    /// <summary>
    /// Unlike UpdateCurrencyDetails, this schedules no save; the new balance persists with the next
    /// Save.
    /// </summary>
    public void UpdateVirtualItemDetails(RalraTo.VirtualItem virtualGood, int balance)
    {
        if (virtualItemsDataList == null || virtualItemsDataList.Count == 0)
        {
            InitVirtualItemsDetails();
        }

        VirtualItemsData vid = virtualItemsDataList.Find(p => p.virtualItemID.Equals(virtualGood.ItemID));

        if (vid != null)
        {
            vid.balance = balance;
        }
    }

    public List<CurrencyData> GetAllCurrencyData()
    {
        // A new list holding the same CurrencyData objects.
        return new List<CurrencyData>(currencyDataList);
    }

    public List<VirtualItemsData> GetAllVirtualItemsData()
    {
        return new List<VirtualItemsData>(virtualItemsDataList);
    }

    public List<string> GetRewardNotificationIDS()
    {
        // Returns the live list, not a copy.
        return _rewardNotificationIDList;
    }

    /// <summary>
    /// Adds only IDs not already present, but saves even when the ID was already there.
    /// </summary>
    public void SetRewardID(string id)
    {
        if (!_rewardNotificationIDList.Contains(id))
        {
            _rewardNotificationIDList.Add(id);
        }

        Save();
    }

    public StarterPackData GetStarterPackData()
    {
        return _starterPackData;
    }

    public void SetStarterPackData(StarterPackData sd)
    {
        _starterPackData = sd;
        Save();
    }

    public MysteryBoxData GetMysteryBoxData()
    {
        return mysteryBoxData;
    }

    public void SetMysteryBoxData(MysteryBoxData md)
    {
        mysteryBoxData = md;
        Save();
    }

    /// <summary>
    /// Debounces saves: the first call starts one timer, and later calls are ignored while it waits
    /// or while a save runs. For example, balance updates at 0 s and 3 s produce a single write at
    /// 5 s holding both, because Save reads the current state when it runs.
    /// </summary>
    private void AutoSaveIn(int seconds)
    {
        if (isBusyWaitingForAutoSave || isBusySaving)
        {
            return;
        }

        isBusyWaitingForAutoSave = true;
        autoSaveCoroutine = StartCoroutine(AutoSave(seconds));
    }

    private IEnumerator AutoSave(int afterSeconds)
    {
        yield return new WaitForSeconds(afterSeconds);
        Save();
        // Save has already cleared this flag; clearing the handle as well leaves AutoSaveIn free
        // to schedule again.
        isBusyWaitingForAutoSave = false;
        autoSaveCoroutine = null;
    }

    /// <summary>
    /// Resets only the selected drone and the last stage. In Load's recovery path the following
    /// Save rebuilds everything else and sets lastCompleteStageID to "0".
    /// </summary>
    private void ResetData()
    {
        currentSelectedDroneID = string.Empty;
        lastCompleteStageID = "none";
    }
}
