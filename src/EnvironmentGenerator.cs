/*
 * Builds the course as a line of pooled environment blocks along the z axis, and drives the
 * scene's weather, sky colour, lights and fog. Init subscribes to game, level-load, trigger and
 * menu events, then parses two XML assets into per-difficulty block name lists and per-level
 * LevelMap records. When a game starts, the weather is set from the current level. A coroutine
 * then keeps up to five blocks queued ahead, each placed flush after the previous one. Block names
 * come from the level's list, or in Highscore games from a random pick at the difficulty for the
 * running block count. Weather changes run as chains of LeanTween tweens on this object, and
 * _currentWeatherType is updated only when a chain finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Inherits single-instance access from VELTEREL_DR_Singleton and implements IInitCallBack through
/// Init, which must run before any game starts because it fills the block and level tables.
/// </summary>
[System.Serializable]
public class EnvironmentGenerator : VELTEREL_DR_Singleton<EnvironmentGenerator>,IInitCallBack
{
    public const string EnvBlocksPath = "Prefabs/_Environment/ENV_BLOCKS";
    
    /// <summary>
    /// Raised after ResetOriginOfActive has moved every tracked block.
    /// </summary>
    public static event System.Action onOriginReset;
    /// <summary>
    /// Raised by SetWeather each time _currentWeatherType is assigned, even when the new value
    /// equals the old one.
    /// </summary>
    public static event System.Action onWeatherChange;

    #region variables
    /// <summary>
    /// Holds level elements with an id attribute, each listing block elements by name; read by
    /// ReadInfEnvBlocksXML into EnvBlocksForLevelDict.
    /// </summary>
    public TextAsset InfEnvBlocksXML;
    /// <summary>
    /// Level definitions, possibly encrypted, parsed by ReadLevelsXML into _LevelsDataDict.
    /// </summary>
    public TextAsset LevelsXML;
    public Material TreesMaterial;
    public Texture TreesSnowTex;
    public Material DaySkybox, NightSkybox, FogSkybox;
    
    /// <summary>
    /// Seconds used by ChangeToDay and ChangeToNight for both the sky colour tween and the light
    /// intensity tween.
    /// </summary>
    private const float timeChangeDuration = 15f;

    public List<EnvironmentBlock> EnvBlockScriptsList = new List<EnvironmentBlock>();
    /// <summary>
    /// Filled by LoadEnvBlkSizes from EnvBlockScriptsList, so two scripts on objects with the same
    /// name make Add throw.
    /// </summary>
    public Dictionary<string, float> EnvBlockSizeDict = new Dictionary<string, float>();//< block name , block size >
    /// <summary>
    /// A level id that appears twice in the file appends to one list, and a name listed twice is
    /// twice as likely to be picked by GetRandomBlockForLvl.
    /// </summary>
    private Dictionary<int, List<string>> EnvBlocksForLevelDict = new Dictionary<int, List<string>>();//< level id , blocks >
    /// <summary>
    /// Keyed by the level's id attribute; the first level with a given id is kept and later ones
    /// are skipped.
    /// </summary>
    private Dictionary<string, LevelMap> _LevelsDataDict = new Dictionary<string, LevelMap>();

    public Dictionary<string, LevelMap> LevelsDataDict
    {
        get { return _LevelsDataDict; }
    }

    /// <summary>
    /// Blocks currently in play, oldest first; DecideAndGenerateNextBlock compares its count with
    /// maxBlocksInQ, and ReturnEnvBlock only removes from the head.
    /// </summary>
    private Queue<GameObject> _envBlockQ = new Queue<GameObject>();
    /// <summary>
    /// Holds the same objects as _envBlockQ so ResetOriginOfActive can reach each block's script
    /// directly.
    /// </summary>
    private Dictionary<GameObject, EnvironmentBlock> _blkScriptsDict = new Dictionary<GameObject, EnvironmentBlock>();//< block game objects , environment block script >
    /// <summary>
    /// Loop condition of the generation coroutine; cleared when a finite level hands out its finish
    /// block, and by ResetParams.
    /// </summary>
    private bool canGen;
    private int maxBlocksInQ = 5;
    private const int blkCountToChangeTOD = 10;
    /// <summary>
    /// Densities EnableFog tweens up to: the first for sunny or foggy weather, the second for
    /// night, both with ExponentialSquared fog.
    /// </summary>
    private const float maxDayTimeFogDensityVal = 0.0025f, maxNightTimeFogDensityVal = 0.00125f;
    private const float lightIntensityDayTimeMainMenu = 1.2f,lightIntensityDayTime = 1.4f,lightIntensityFogTime = 1.0f, lightIntensityNightTime = 0.2f;
    private const float lightIntensityDroneLightSelect = 0.5f;
    private const float shadowStrengthDayNightTime = 0.5f, shadowStrengthFogTime = 0.2f;

    /// <summary>
    /// Last block placed, the anchor GetNextBlockPosition measures from; null means the next block
    /// goes to the origin.
    /// </summary>
    private GameObject _prevQObj = null;
    /// <summary>
    /// Handle of the running generation coroutine; StopEnvGen does nothing while it is null.
    /// </summary>
    private Coroutine CRenvGen = null;
    public string _startBlockName = "EB_DEF";
    private string _finishBlockName = "EB_FINISH";
    /// <summary>
    /// isFirst makes GetNextBlock hand out the start block; isFinish marks the finish block, so it
    /// gets no checkpoint, no trigger and no counter step.
    /// </summary>
    private bool isFirst = true, isFinish;
    private bool isInfiniteLevel = true;
    private LevelMap currLmap;
    /// <summary>
    /// Index into the level's block list in finite levels, and the input to the difficulty lookup
    /// in Highscore games; the start and finish blocks do not advance it.
    /// </summary>
    private int blkCounter;
    /// <summary>
    /// Guards EnableFog and DisableFog so each runs only from the opposite state; DisableFog clears
    /// it only when its tween completes.
    /// </summary>
    private bool isFogActive;
    /// <summary>
    /// Weather saved by a Start trigger and restored by the matching End trigger.
    /// </summary>
    private WeatherType _previousWeather;//< for triggers
    public WeatherType _currentWeatherType;//< m ain for logic not for trigger

    public Light DayTimeLight, NightTimeLight;
    public Color32 camColDayTime = new Color32(137,177,255,255), 
        camColFogTime = Color.white, 
        camColNightTime = Color.black;
    private Color32 lightColorDayTime = Color.white,
        lightColorFogTime = new Color32(240, 240, 240, 255),
        fogColorFogTime = new Color32(235, 235, 235, 255),
        lightColorNightTime = new Color32(85, 85, 85, 255);

    /// <summary>
    /// Inclusive block difficulty range per drone class used by
    /// GetLevelMapForMultiplayerDroneClass; class A, for example, draws each block's level from 3
    /// to 9.
    /// </summary>
    private Dictionary<DroneData.DroneClass, RTMDroneClassBlockRange> RTM_BlkLevelRangeDict = 
        new Dictionary<DroneData.DroneClass, RTMDroneClassBlockRange>() 
    {
        {DroneData.DroneClass.C , new RTMDroneClassBlockRange(1,4)},
        {DroneData.DroneClass.B , new RTMDroneClassBlockRange(2,6)},
        {DroneData.DroneClass.A , new RTMDroneClassBlockRange(3,9)},
        {DroneData.DroneClass.S , new RTMDroneClassBlockRange(5,10)},
    };
    /// <summary>
    /// Number of regular blocks in a generated multiplayer course for each drone class; the start
    /// and finish blocks come on top of these.
    /// </summary>
    private Dictionary<DroneData.DroneClass, int> RTM_BlkCountForClass = new Dictionary<DroneData.DroneClass, int>()
    {
        {DroneData.DroneClass.C , 9},
        {DroneData.DroneClass.B , 8},
        {DroneData.DroneClass.A , 8},
        {DroneData.DroneClass.S , 8},
    };

    public List<Color> EnvColorList = new List<Color>()
    {
        new Color32(255, 122, 122,255),
        new Color32(182, 255, 122,255),
        new Color32(122, 238, 255, 255),
        new Color32(176, 122, 255, 255),
        new Color32(255, 163, 122, 255),
    };//< colors of clouds
    /// <summary>
    /// Picked from EnvColorList once at the start of each generation run.
    /// </summary>
    public Color CurrentEnvColor;

    #endregion
    /// <summary>
    /// Subscribes the handlers, then parses both XML assets and caches block sizes before calling
    /// callBack, so the tables are ready when the caller continues; the splash screen
    /// unregistration happens only after callBack returns.
    /// </summary>
    public void Init(System.Action callBack)
    {
        GameManager.startEnvironmentGen += GameManager_startEnvironmentGen;
        LevelLoader.beforeLevelLoad += LevelLoader_beforeLevelLoad;
        GameManager.gameFinished += GameManager_gameFinished;
        WeatherChangeTrigger.onWeatherChangeTrigger += WeatherChangeTrigger_onWeatherChangeTrigger;
        UIDroneCustomizeTypeToggle.droneCustomizeTypeSelected += UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected;
        UIDroneCustomizeMenu.menuClosed += UIDroneCustomizeMenu_menuClosed;
        ReadInfEnvBlocksXML();
        ReadLevelsXML();
        LoadEnvBlkSizes();
        callBack();
        UISplashScreen.UnRegisterSingleton(this.gameObject);
    }
    /// <summary>
    /// Dims the day light to 0.5 while the Lights customise tab is selected and restores the main
    /// menu value 1.2 for any other tab; nothing happens when DayTimeLight is unset.
    /// </summary>
    private void UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected(UIDroneCustomizeMenu.CustomizeType ctype)
    {
        if (ctype == UIDroneCustomizeMenu.CustomizeType.Lights)
        {
            if (DayTimeLight != null)
                DayTimeLight.intensity = lightIntensityDroneLightSelect;
        }
        else
        {
            if (DayTimeLight != null)
                DayTimeLight.intensity = lightIntensityDayTimeMainMenu;
        }
    }
 
    private void UIDroneCustomizeMenu_menuClosed()
    {
        if (DayTimeLight != null)
            DayTimeLight.intensity = lightIntensityDayTimeMainMenu;
    }

    /// <summary>
    /// Start remembers the weather in force and moves to the trigger's weather; End moves back to
    /// it. Because _currentWeatherType changes only when a transition finishes, a Start arriving
    /// mid-transition stores the weather that transition began from.
    /// </summary>
    private void WeatherChangeTrigger_onWeatherChangeTrigger(WeatherChangeTriggerData data)
    {
        switch (data.triggerType)
        {
            case WeatherTriggerType.Start:
                _previousWeather = _currentWeatherType;
                ChangeWeatherTo(data.wtype);
                break;
            case WeatherTriggerType.End:
                ChangeWeatherTo(_previousWeather);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Stops generation when a game ends; the weather is left as it is.
    /// </summary>
    private void GameManager_gameFinished()
    {
        StopEnvGen();
    }

    /// <summary>
    /// Stops generation and cancels every tween on this object, so no weather transition keeps
    /// writing render settings across the load.
    /// </summary>
    void LevelLoader_beforeLevelLoad(string levelName)
    {
        StopEnvGen();
        LeanTween.cancel(this.gameObject);
    }

    /// <summary>
    /// Resets the per-run flags, marks Highscore games as infinite, and sets the weather before
    /// starting the coroutine, because its first step reads _currentWeatherType. StartCoroutine
    /// runs the body up to its first yield at once, so the start block is placed during this call.
    /// </summary>
    private void GameManager_startEnvironmentGen(GameType gameType)
    {
        canGen = true;
        isFirst = true;
        isFinish = false;
        currLmap = CurrentGame.currentLevelData;

        blkCounter = 0;
        if (gameType == GameType.Highscore)
            isInfiniteLevel = true;
        else
            isInfiniteLevel = false;
        SetInitialWeatherParams();
        CRenvGen = StartCoroutine(StartDynamicEnvGeneration());
    }

    /// <summary>
    /// Caches each block's z length by GameObject name, so lengths can be looked up through
    /// GetEnvBlockSizeZ without a pooled instance.
    /// </summary>
    void LoadEnvBlkSizes()
    {
        // Cleared first so a repeated call rebuilds the table instead of failing on duplicate
        // keys.
        EnvBlockSizeDict.Clear();
        for (int i = 0; i < EnvBlockScriptsList.Count; i++)
        {
            EnvBlockSizeDict.Add(EnvBlockScriptsList[i].gameObject.name,
                EnvBlockScriptsList[i].Size.z);
        }
    }

    void ReadInfEnvBlocksXML()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(InfEnvBlocksXML.text);
        // Level elements are taken as the children of the document's second top-level node;
        // int.Parse below throws if an id is not a whole number.
        XmlNodeList levelsNodeList = xmlDoc.ChildNodes[1].ChildNodes;//< levels 

        int lvl;
        for (int i = 0; i < levelsNodeList.Count; i++)
        {
            lvl = int.Parse(levelsNodeList[i].Attributes["id"].Value);

            if (!EnvBlocksForLevelDict.ContainsKey(lvl))
                EnvBlocksForLevelDict.Add(lvl, new List<string>());

            XmlNodeList blocksNodeList = levelsNodeList[i].ChildNodes;
            for (int j = 0; j < blocksNodeList.Count; j++)
            {
                EnvBlocksForLevelDict[lvl].Add(blocksNodeList[j].Attributes["name"].Value);
            }
        }
    }
    
    //< read config xml file
    void ReadLevelsXML()
    {
        // Parses every level element into a LevelMap holding its attributes and an ordered list of
        // block entries.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(LevelsXML.text);
        // CheckForEncryption may hand back a different document, so xmlDoc is reassigned before
        // reading.
        xmlDoc = XMLEncrypter.CheckForEncryption(xmlDoc);

        XmlNodeList levelsNodeList = xmlDoc.ChildNodes[1].ChildNodes;//< levels

        string lID ;
        for (int i = 0; i < levelsNodeList.Count; i++)
        {
            // Comment nodes are skipped because they carry no attributes to read.
            if (levelsNodeList[i].NodeType == XmlNodeType.Comment) continue;
            lID = (levelsNodeList[i].Attributes["id"].Value);
            // Only the first definition of an id is kept.
            if (!_LevelsDataDict.ContainsKey(lID))
            {
                LevelMap lmap = new LevelMap();
                lmap._envBlocksList = new List<EnvBlockData>();
                lmap._levelID = (lID);


                // The name is read directly here; when FillLevelAttributes sees it again it falls
                // to the default case and changes nothing.
                lmap._levelName = levelsNodeList[i].Attributes["name"].Value;
                //level attributes
                XmlAttributeCollection lvlAttribs = levelsNodeList[i].Attributes;
                for (int j = 0; j < lvlAttribs.Count; j++)
                {
                    FillLevelAttributes(lvlAttribs[j].Name, lvlAttribs[j].Value, ref lmap);
                }
                //--------subnodes--------
                XmlNodeList lvlChildNodeList = levelsNodeList[i].ChildNodes;
                // Each child element of the level becomes one EnvBlockData, in document order,
                // which is the order GetNextBlock places them.
                for (int j = 0; j < lvlChildNodeList.Count; j++)
                {
                    AutoFillNodeDataToLevelMap(lvlChildNodeList[j], ref lmap);
                }
                _LevelsDataDict.Add((lID), lmap);
            }
        }
    }
    
    /// <summary>
    /// Maps one level attribute onto the LevelMap. Unknown attribute names and unknown enum strings
    /// leave the field unchanged, while the numeric cases throw on text that does not parse.
    /// float.Parse follows the current culture.
    /// </summary>
    void FillLevelAttributes(string attrname, string val, ref LevelMap lmap)
    {
        switch (attrname)
        {
            case "type":
                switch (val)
                {
                    case "Checkpoint":
                        lmap._gameType = GameType.Checkpoint;
                        break;
                    // The XML value RaceToFinish maps to RTMRaceToFinish.
                    case "RaceToFinish":
                        lmap._gameType = GameType.RTMRaceToFinish;
                        break;
                    case "Highscore":
                        lmap._gameType = GameType.Highscore;
                        break;
                    case "StarCollectRun":
                        lmap._gameType = GameType.StarCollectRun;
                        break;
                    // The XML value LimitedRespawnRun maps to LimitedCrashRun.
                    case "LimitedRespawnRun":
                        lmap._gameType = GameType.LimitedCrashRun;
                        break;
                    default:
                        break;
                }
                break;
            case "weathers" :
                lmap._weatherTypes = new List<WeatherType>();
                // Values are colon separated, so "Sun:Night" gives [Sun, Night]; unrecognised
                // tokens are dropped, and SetInitialWeatherParams uses only the first entry.
                string[] weathers = val.Split(new[] { ':' });
                for (int i = 0; i < weathers.Length; i++)
                {
                    switch (weathers[i])
                    {
                        case "Sun":
                            lmap._weatherTypes.Add(WeatherType.Sun);
                            break;
                        case "Fog":
                            lmap._weatherTypes.Add(WeatherType.Fog);
                            break;
                        case "Night":
                            lmap._weatherTypes.Add(WeatherType.Night);
                            break;
                        default:
                            break;
                    }
                }
                break;
            case "unlockReqID":
                lmap._unlockReqLevelID = val;
                break;
            case "minDroneClass":
                switch (val)
                {
                    case "C":
                        lmap._minDroneClass = DroneData.DroneClass.C;
                        break;
                    case "B":
                        lmap._minDroneClass = DroneData.DroneClass.B;
                        break;
                    case "A":
                        lmap._minDroneClass = DroneData.DroneClass.A;
                        break;
                    case "S":
                        lmap._minDroneClass = DroneData.DroneClass.S;
                        break;
                    default:
                        break;
                }
                break;
            case "initialTime":
                lmap._initialTimeGiven = float.Parse(val);
                break;
            case "cash" :
                lmap._cashReward = int.Parse(val);
                break;
            case "bonusGold" :
                lmap._bonusGoldReward = int.Parse(val);
                break;
            case "xp" :
                lmap._xpReward = int.Parse(val);
                break;
            case "scoreTarget":
                lmap._scoreTarget = float.Parse(val);
                break;
            case "speedZoneStayTarget":
                lmap._speedZoneStayTarget = float.Parse(val);
                break;
            case "speedZoneSpeedTarget":
                lmap._speedZoneSpeedTarget = float.Parse(val);
                break;
            case "bonusWithTimeLeft":
                lmap._bonusWithTimeLeft = float.Parse(val);
                break;
            case "starsToCollect":
                lmap._starsToCollect = int.Parse(val);
                break;
            case "maxRespawns" :
                lmap._maxRespawns = int.Parse(val);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns one block element into an EnvBlockData carrying its id plus optional checkpoint and
    /// weather trigger data. If a block holds several Checkpoint or several WeatherChange children,
    /// the last of each kind wins. A WeatherChange with an unknown type or triggerType keeps that
    /// field's default.
    /// </summary>
    void AutoFillNodeDataToLevelMap(XmlNode node, ref LevelMap lmap)
    {
        CheckpointData cpData = null;
        WeatherChangeTriggerData weatherTrData = null;

        if (node.ChildNodes.Count > 0)
        {//checkpoint & wather change nodes
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name.Equals("Checkpoint"))
                {
                    XmlNode cpNode = node.ChildNodes[i];
                    cpData = new CheckpointData();
                    cpData._addTime = float.Parse(cpNode.Attributes["addTime"].Value);
                    // cpType is stored as an integer and cast to the enum without a range check.
                    cpData._type = (CheckPoint.CheckPointType)(int.Parse(cpNode.Attributes["cpType"].Value));
                }
                else if (node.ChildNodes[i].Name.Equals("WeatherChange"))
                {
                    XmlNode weatherNode = node.ChildNodes[i];
                    weatherTrData = new WeatherChangeTriggerData();
                    string triggerType = weatherNode.Attributes["triggerType"].Value;
                    string type = weatherNode.Attributes["type"].Value;

                    switch (type)
                    {
                        case "Sun" :
                            weatherTrData.wtype = WeatherType.Sun;
                            break;
                        case "Fog":
                            weatherTrData.wtype = WeatherType.Fog;
                            break;
                        case "Night":
                            weatherTrData.wtype = WeatherType.Night;
                            break;
                        default:
                            break;
                    }

                    switch (triggerType)
                    {
                        case "Start" :
                            weatherTrData.triggerType = WeatherTriggerType.Start;
                            break;
                        case "End":
                            weatherTrData.triggerType = WeatherTriggerType.End;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // The id attribute is required; without it this line throws.
        EnvBlockData nodeData = new EnvBlockData();
        nodeData._ID = (node.Attributes["id"].Value);
        nodeData._cpData = cpData;//< maybe null
        nodeData._weatherChangeData = weatherTrData;//< maybe null
        lmap._envBlocksList.Add(nodeData);
    }

    /// <summary>
    /// Snaps the scene to the current weather without transitions, then tries to add a block every
    /// quarter second until canGen is cleared.
    /// </summary>
    IEnumerator StartDynamicEnvGeneration()
    {
        ResetEnvironmentWeatherParams();
        CurrentEnvColor = GetRandomEnvColor();

        while (canGen)
        {
            DecideAndGenerateNextBlock();
            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// Adds at most one block per call, and only while fewer than five are queued, so the course
    /// grows as ReturnEnvBlock frees the head. _prevQObj moves to the new block only after it is
    /// placed, so the following block is measured from it.
    /// </summary>
    void DecideAndGenerateNextBlock()
    {
        if (_envBlockQ.Count < maxBlocksInQ)
        {
            GameObject genObj = GetNextBlock();

            if (genObj != null)
            {
                EnvironmentBlock blkScript = genObj.GetComponent<EnvironmentBlock>();

                Vector3 calcPos = GetNextBlockPosition(blkScript);
                genObj.transform.localPosition = calcPos;

                blkScript.Initialize();
                _envBlockQ.Enqueue(genObj);
                _prevQObj = genObj;
                // Add throws if this object is still a key, so a block must leave through
                // ReturnEnvBlock before it is handed out again.
                _blkScriptsDict.Add(genObj, blkScript);
            }
        }
    }

    /// <summary>
    /// Chooses the next block name, takes an instance from the pool and attaches any checkpoint or
    /// weather trigger the level asks for. The first call of a run yields the start block. After
    /// that, a finite level walks its list by blkCounter and, past the end, yields the finish block
    /// and clears canGen; an infinite run picks randomly. A null name or an empty pool returns null
    /// with flags and counter unchanged, so the step is retried next tick.
    /// </summary>
    GameObject GetNextBlock()
    {
        string blkName = null;//< name of the next block
        if (!isFirst)
        {
            if (isInfiniteLevel)
            {
                // The difficulty level is derived from how many regular blocks have been placed so
                // far.
                int lvl = VELTEREL_DR_Singleton<GameDifficultyManager>.Instance.GetDifficultyParam(blkCounter);
                blkName = GetRandomBlockForLvl(lvl);
            }
            else
            {
                if (blkCounter < currLmap._envBlocksList.Count)
                {
                    blkName = currLmap._envBlocksList[(blkCounter)]._ID;
                }
                else
                {
                    canGen = false;//< stop block generation
                    isFinish = true;
                    blkName = _finishBlockName;
                }
            }
        }
        else
        {
            blkName = _startBlockName;//< start block
        }

        if (blkName != null)
        {//get from pool
            GameObject blkObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.EnvBlock, blkName);
            if (blkObj != null)
            {
                if (!isFirst && !isFinish)
                {
                    if (!isInfiniteLevel)
                    {//< no inf mode
                        //checkpoint
                        if (currLmap._gameType == GameType.Checkpoint && (currLmap._envBlocksList[blkCounter]._cpData != null))
                        {
                            // Checkpoints are placed only in Checkpoint games and only on blocks
                            // whose data has checkpoint settings. The marker sits at minus half
                            // the block length on local z, the edge facing the previous block, so
                            // a 40 unit block gets it at z = -20.
                            EnvironmentBlock envBlkScript = blkObj.GetComponent<EnvironmentBlock>();
                            float cpZpos = -envBlkScript.Size.z / 2;
                            GameObject cpObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.CheckPoint, "CheckPoint");

                            cpObj.transform.SetParent(blkObj.transform);
                            cpObj.transform.localPosition = new Vector3(0, 0, cpZpos);
                            cpObj.transform.localScale = Vector3.one;
                            cpObj.GetComponent<CheckPoint>().Initialize(currLmap._envBlocksList[blkCounter]._cpData);

                            envBlkScript.CheckPointObj = cpObj;
                        }
                        // A weather change trigger is placed on the block's near edge the same way.
                        if (currLmap._envBlocksList[blkCounter]._weatherChangeData != null)
                        {
                            EnvironmentBlock envBlkScript = blkObj.GetComponent<EnvironmentBlock>();
                            GameObject wcObj = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.WeatherTrigger, "WeatherChangeTrigger");
                            wcObj.transform.SetParent(blkObj.transform);
                            wcObj.transform.localPosition = new Vector3(0, 0, -envBlkScript.Size.z / 2);
                            wcObj.transform.localScale = Vector3.one;
                            wcObj.GetComponent<WeatherChangeTrigger>().Initialize(currLmap._envBlocksList[blkCounter]._weatherChangeData);
                            envBlkScript.WeatherChangeTriggerObj = wcObj;
                        }
                    }
                    // Only regular blocks advance the counter, so for a three block list indices
                    // 0, 1 and 2 are used and the next regular call yields the finish block.
                    blkCounter++;
                }
                else
                {
                    // isFinish is reset here too, so after the finish block is handed out both
                    // flags read false.
                    isFirst = false;//< will be second block generated
                    isFinish = false;
                }
                return blkObj;
            }
        }

        return null;
    }

    /// <summary>
    /// Places the next block flush after the previous one along z, keeping the previous x and y.
    /// With the previous block at z = 100 and 40 long and the next 60 long, the next centre is 100
    /// + 20 + 30 = 150, which takes both pivots to be block centres.
    /// </summary>
    Vector3 GetNextBlockPosition(EnvironmentBlock nxtBlkScript)
    {
        Vector3 nxtPos = Vector3.zero;

        if (_prevQObj != null)
        {
            EnvironmentBlock prevBlkScript = _prevQObj.GetComponent<EnvironmentBlock>();
            Vector3 prevPos = _prevQObj.transform.localPosition;
            nxtPos = new Vector3(prevPos.x, prevPos.y, prevPos.z + (prevBlkScript.Size.z / 2) +
                                 (nxtBlkScript.Size.z) / 2);//< must be prev pos always on z axis
            return nxtPos;
        }
        else
        {
            return nxtPos;//< origin
        }
    }
    
    /// <summary>
    /// Returns a uniformly random name from the level's list, or null for a level with no entry;
    /// Random.Range with ints excludes its upper bound, so indices 0 to Count - 1 are all possible.
    /// </summary>
    string GetRandomBlockForLvl(int l)
    {
        if (EnvBlocksForLevelDict.ContainsKey(l))
        {
            int blockCount = EnvBlocksForLevelDict[l].Count;
            return EnvBlocksForLevelDict[l][Random.Range(0,blockCount)];
        }
        else
        {
            return null;
        }
    }

    #region pub
    /// <summary>
    /// Removes a block from tracking only when it is the oldest one queued; any other object, or a
    /// call on an empty queue, is ignored. Freeing a slot lets the next tick generate another
    /// block.
    /// </summary>
    public void ReturnEnvBlock(GameObject obj)
    {
        if (_envBlockQ.Count > 0 && _envBlockQ.Peek() == obj)
        {
            if (_blkScriptsDict.ContainsKey(obj))
            {
                _blkScriptsDict.Remove(obj);
            }
            _envBlockQ.Dequeue();
        }
    }

    /// <summary>
    /// Moves every tracked block to x = 0, y = 0 and z equal to the local player's z plus the
    /// block's ZOffset, then raises onOriginReset. When _prevQObj is still tracked, later blocks
    /// follow on from its moved position.
    /// </summary>
    public void ResetOriginOfActive()
    {
        List<EnvironmentBlock> envBlks = new List<EnvironmentBlock>(_blkScriptsDict.Values);
        for (int i = 0; i < envBlks.Count; i++)
        {
            envBlks[i].transform.localPosition =
                new Vector3(0, 0, VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer.transform.localPosition.z +
                                envBlks[i].ZOffset);
        }
        if (onOriginReset != null)
            onOriginReset();
    }
    /// <summary>
    /// Acts only while a generation coroutine is running: it stops the coroutine and clears the
    /// queue, tracking and anchor, so the next run starts from the origin. The block objects
    /// themselves are not touched here.
    /// </summary>
    public void StopEnvGen()
    {
        if (CRenvGen != null)
        {
            StopCoroutine(CRenvGen);
            ResetParams();
            CRenvGen = null;
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public LevelMap GetLevelMapForLevelID(string id)
    {
        if (_LevelsDataDict.ContainsKey(id))
        {
            return _LevelsDataDict[id];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Returns a new list, so callers can change it without affecting the table.
    /// </summary>
    public List<string> GetAllLevelIDS()
    {
        return new List<string>(_LevelsDataDict.Keys);
    }

    /// <summary>
    /// Builds a random race course for a drone class without storing it in _LevelsDataDict. Class
    /// C, for instance, gets 9 blocks, each from a random difficulty level 1 to 4, the + 1 making
    /// the upper bound reachable. A class missing from either dictionary throws, and a level with
    /// no blocks gives an entry with a null id.
    /// </summary>
    public LevelMap GetLevelMapForMultiplayerDroneClass(DroneData.DroneClass forDroneClass)
    {
        LevelMap lmap = new LevelMap();
        lmap._envBlocksList = new List<EnvBlockData>();

        int totalBlk = RTM_BlkCountForClass[forDroneClass];
        for (int i = 0; i < totalBlk; i++)
        {
            EnvBlockData blkData = new EnvBlockData();
            RTMDroneClassBlockRange range = RTM_BlkLevelRangeDict[forDroneClass];
            int blkLevel =  Random.Range(range.minBlkLevel, range.maxBlkLevel + 1);//< inclusive
            string blkName = GetRandomBlockForLvl(blkLevel);
            blkData._ID = (blkName);
            blkData._cpData = null;
            lmap._envBlocksList.Add(blkData);
        }

        lmap._gameType = GameType.RTMRaceToFinish;
        lmap._cashReward = VELTEREL_DR_Singleton<GameManager>.Instance.RTM_DroneClassRewardsDict[forDroneClass].cash;
        lmap._xpReward = VELTEREL_DR_Singleton<GameManager>.Instance.RTM_DroneClassRewardsDict[forDroneClass].xp;

        //wth 
        int rWth = Random.Range(0, 3);//< 0 , 1, 2
        // The random integer 0, 1 or 2 is cast straight to WeatherType, so the result depends on
        // the enum's declared order.
        lmap._weatherTypes = new List<WeatherType>() { (WeatherType)rWth};
      
        return lmap;
    }

    private Color GetRandomEnvColor()
    {
        int rCol = Random.Range(0, EnvColorList.Count);
        return EnvColorList[rCol];
    }
    /// <summary>
    /// Returns 0 for an unknown name, which a caller cannot tell apart from a block of zero length.
    /// </summary>
    public float GetEnvBlockSizeZ(string envBlkName)
    {
        if (EnvBlockSizeDict.ContainsKey(envBlkName))
            return EnvBlockSizeDict[envBlkName];
        else
            return 0;
    }
    #endregion

    #region fog

    /// <summary>
    /// Clears generation state only; weather and render settings stay as they are.
    /// </summary>
    private void ResetParams()
    {
        _envBlockQ.Clear();
        _blkScriptsDict.Clear();
        _prevQObj = null;
        canGen = false;
    }

    /// <summary>
    /// Turns fog on at density 0 and tweens it up over overTime seconds: to the day maximum for Sun
    /// and Fog, or to the lower night maximum with black fog. Does nothing, and never calls
    /// onComplete, when fog is already active. From Sun, the weather becomes Fog only when the
    /// tween completes, after onComplete has run.
    /// </summary>
    private void EnableFog(float overTime = 3, System.Action onComplete = null)
    {
        if (!isFogActive)
        {
            isFogActive = true;
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogDensity = 0;
            RenderSettings.fog = true;

            switch (_currentWeatherType)
            {
                case WeatherType.Sun:
                    RenderSettings.fogColor = Color.white;
                    LeanTween.value(this.gameObject, RenderSettings.fogDensity, maxDayTimeFogDensityVal, overTime)
                        .setOnUpdate((float val) =>
                        {
                            RenderSettings.fogDensity = val;
                        })
                        .setOnComplete(() =>
                        {
                            if (onComplete != null)
                                onComplete();
                            SetWeather(WeatherType.Fog);
                        });
                    break;
                case WeatherType.Fog:
                    RenderSettings.fogColor = fogColorFogTime;
                    LeanTween.value(this.gameObject, RenderSettings.fogDensity, maxDayTimeFogDensityVal, overTime)
                        .setOnUpdate((float val) =>
                        {
                            RenderSettings.fogDensity = val;
                        })
                        .setOnComplete(() =>
                        {
                            if (onComplete != null)
                                onComplete();
                        });

                    break;
                case WeatherType.Night:
                    RenderSettings.fogColor = Color.black;
                    LeanTween.value(this.gameObject, RenderSettings.fogDensity, maxNightTimeFogDensityVal, overTime)
                        .setOnUpdate((float val) =>
                        {
                            RenderSettings.fogDensity = val;
                        })
                        .setOnComplete(() =>
                        {
                            if (onComplete != null)
                                onComplete();
                        });

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Tweens density to 0 over five seconds and clears isFogActive only at the end, so EnableFog
    /// stays blocked until then. When fog is not active nothing runs, so an onComplete chained here
    /// is not called; the Fog and Night branches of ChangeWeatherTo continue only through this
    /// callback.
    /// </summary>
    private void DisableFog(System.Action onComplete = null)
    {
        if (isFogActive)
        {
            LeanTween.value(this.gameObject, RenderSettings.fogDensity, 0, 5).setOnUpdate(
                (float val) =>
                {
                    RenderSettings.fogDensity = val;
                }).setOnComplete(() =>
                {
                    isFogActive = false;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
          
        }
    }
    #endregion

    #region weather

    /// <summary>
    /// Whitens the sky over 3 seconds, then starts fog over 3 more; EnableFog's Sun branch sets the
    /// weather to Fog at the end. Nothing happens unless the current weather is Sun.
    /// </summary>
    private void ChangeFromSunnyToFoggy()
    {
        if (_currentWeatherType == WeatherType.Sun)
        {
            ChangeSkyColor(Color.white, 3, () =>
            {
                EnableFog();
            });
        }
    }

    /// <summary>
    /// After the fog has faded, switches to Sun only if the weather is still Fog. The sky then
    /// tweens to day colour over 3 seconds while the weather is already reported as Sun.
    /// </summary>
    private void ChangeFromFoggyToSunny()
    {//disable fog first
        DisableFog(() =>
        {
            if (_currentWeatherType == WeatherType.Fog)
            {
                ChangeSkyColor(camColDayTime);

                SetWeather(WeatherType.Sun);

            } 
        });
    }
        
    /// <summary>
    /// Highscore games take the weather chosen for endless mode, other levels take the first entry
    /// of their weather list, and levels without one start sunny.
    /// </summary>
    void SetInitialWeatherParams()
    {
        if (currLmap._gameType == GameType.Highscore)
            SetWeather(CurrentGame.currEndlessModeWeatherType);
        else if (currLmap._weatherTypes != null && currLmap._weatherTypes.Count > 0)
            SetWeather(currLmap._weatherTypes[0]);
        else
            SetWeather(WeatherType.Sun);
    }

    private void SetWeather(WeatherType wther)
    {
        _currentWeatherType = wther;
        if (onWeatherChange != null)
            onWeatherChange();
    }

    /// <summary>
    /// Snaps lights, skybox, sky colour and fog to _currentWeatherType using zero duration tweens.
    /// isFogActive is cleared just before EnableFog(0) so its guard lets it run; for Fog the
    /// weather is left unchanged, since only EnableFog's Sun branch calls SetWeather.
    /// </summary>
    private void ResetEnvironmentWeatherParams()
    {
        LeanTween.cancel(this.gameObject);
        switch (_currentWeatherType)
        {
            case WeatherType.Sun:
                {
                    isFogActive = false;
                    RenderSettings.fog = false;
                    RenderSettings.fogMode = FogMode.ExponentialSquared;

                    RenderSettings.skybox = DaySkybox;
                    ChangeSkyColor(camColDayTime, 0);

                    DayTimeLight.intensity = lightIntensityDayTime;
                    DayTimeLight.color = lightColorDayTime;
                    DayTimeLight.enabled = true;
                    NightTimeLight.enabled = false;
                    DayTimeLight.shadowStrength = shadowStrengthDayNightTime;
                }
                break;
            case WeatherType.Fog:
                {
                    isFogActive = false;
                    RenderSettings.fog = false;
                    RenderSettings.fogMode = FogMode.ExponentialSquared;

                    RenderSettings.skybox = FogSkybox;
                    ChangeSkyColor(camColFogTime, 0);
                    EnableFog(0);

                    DayTimeLight.intensity = lightIntensityFogTime;
                    DayTimeLight.color = lightColorFogTime;
                    DayTimeLight.enabled = true;
                    NightTimeLight.enabled = false;
                    DayTimeLight.shadowStrength = shadowStrengthFogTime;
                }
                break;
            case WeatherType.Night:
                {
                    isFogActive = false;
                    RenderSettings.fog = false;
                    RenderSettings.fogMode = FogMode.ExponentialSquared;

                    RenderSettings.skybox = NightSkybox;
                    ChangeSkyColor(camColNightTime, 0);
                    EnableFog(0);

                    // Night switches to the separate night light; the day light's intensity and
                    // colour are left as they were.
                    DayTimeLight.enabled = false;
                    NightTimeLight.enabled = true;
                    DayTimeLight.shadowStrength = shadowStrengthDayNightTime;
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Tweens the main camera's background colour from its current value, so an overTime of 0 is
    /// used elsewhere as a snap; onComplete runs when the tween ends.
    /// </summary>
    private void ChangeSkyColor(Color col, float overTime = 3, System.Action onComplete = null)
    {
        LeanTween.value(this.gameObject, Camera.main.backgroundColor, col, overTime).setOnUpdate((Color c) =>
        {
            Camera.main.backgroundColor = c;
        }).setOnComplete(() =>
        {
            if (onComplete != null)
                onComplete();
        });
    }

    /// <summary>
    /// The weather becomes Sun only when the 15 second sky tween ends, after which onComplete runs.
    /// </summary>
    private void ChangeToDay(System.Action onComplete = null)
    {
        ChangeSkyColor(camColDayTime, timeChangeDuration, () =>
        {
            SetWeather(WeatherType.Sun);
            if (onComplete != null)
                onComplete();
        });
        // Intensity always tweens from the night value up to the day value over 15 seconds,
        // whatever the light is at now. A level that started at night lit only its night light.
        DayTimeLight.enabled = true;
        NightTimeLight.enabled = false;
        LeanTween.value(this.gameObject, lightIntensityNightTime, lightIntensityDayTime, timeChangeDuration).setOnUpdate((float val) =>
        {
            DayTimeLight.intensity = val;
        });
    }

    /// <summary>
    /// Tweens the sky to black and the day light down from 1.4 to 0.2 over 15 seconds. When the sky
    /// is done, the weather is set to Night and black fog fades in over 5 seconds, with onComplete
    /// passed on to EnableFog. Light enabled flags are not changed here.
    /// </summary>
    private void ChangeToNight(System.Action onComplete = null)
    {
        ChangeSkyColor(camColNightTime, timeChangeDuration, () =>
        {
            SetWeather(WeatherType.Night);
            EnableFog(5, onComplete);
        });
        LeanTween.value(this.gameObject, lightIntensityDayTime, lightIntensityNightTime, timeChangeDuration).setOnUpdate((float val) =>
        {
            DayTimeLight.intensity = val;
        });
    }

    /// <summary>
    /// Cancels every tween on this object first, so a transition in progress stops where it is and
    /// its completion callbacks never run. Choosing the weather already in force does nothing.
    /// Night to Fog, for example, fades fog out over 5 seconds, returns to day over 15, then
    /// whitens the sky and fades fog in over 3 + 3, about 26 seconds in all.
    /// </summary>
    private void ChangeWeatherTo(WeatherType newWeather)
    {
        LeanTween.cancel(this.gameObject);
        
        switch (_currentWeatherType)
        {
            case WeatherType.Sun:
                switch (newWeather)
                {
                    case WeatherType.Sun:
                        break;
                    case WeatherType.Fog:
                        ChangeFromSunnyToFoggy();
                        break;
                    case WeatherType.Night:
                        ChangeToNight();
                        break;
                    default:
                        break;
                }
                break;
            case WeatherType.Fog:
                switch (newWeather)
                {
                    case WeatherType.Sun:
                        ChangeFromFoggyToSunny();
                        break;
                    case WeatherType.Fog:
                        break;
                    case WeatherType.Night:
                        DisableFog(()=> {
                            ChangeToNight();
                        });
                        break;
                    default:
                        break;
                }
                break;
            case WeatherType.Night:
                switch (newWeather)
                {
                    case WeatherType.Sun:
                        DisableFog(() =>
                        {
                            ChangeToDay();
                        });
                        break;
                    case WeatherType.Fog:
                        DisableFog(() =>
                        {
                            ChangeToDay(() =>
                            {
                                ChangeFromSunnyToFoggy();
                            });
                        });
                        break;
                    case WeatherType.Night:
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

    }
    #endregion
}
