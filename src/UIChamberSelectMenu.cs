/*
 * Lets the player browse chamber portals by swiping or tapping, and shows the chosen level's
 * details. Swipe events set a horizontal camera speed that Update applies while moveNow is set,
 * and swipe end eases that speed to zero. Taps raycast for a portal. MoveToPortal then tweens the
 * camera to it, fills the level panel, raises portalSelected and glides the showcase drone there.
 * The camera tweens share this GameObject's LeanTween id, so each new move cancels the one in
 * progress. PlayLevel relies on the level map stored by the last unlocked selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChamberSelectMenu : MonoBehaviour
{
    /// <summary>
    /// The click mask.
    /// </summary>
    public LayerMask clickMask;

    /// <summary>
    /// The move factor.
    /// </summary>
    private const float moveFactor = 2.5f;

    /// <summary>
    /// Sets the menu container X value.
    /// </summary>
    private float moveX;

    /// <summary>
    /// Determines if we are not sliding the ui container currently.
    /// </summary>
    private bool moveNow;

    /// <summary>
    /// Whether to Ignore single taps on the screen
    /// </summary>
    private bool ignoreClick;

    /// <summary>
    /// The play button.
    /// </summary>
    public Button PlayButton;

    /// <summary>
    /// The play button icon.
    /// </summary>
    public Image PlayButtonIcon;

    /// <summary>
    /// The description text.
    /// </summary>
    public Text MainObjectiveText;

    /// <summary>
    /// The bonus objective text.
    /// </summary>
    public Text BonusObjectiveText;

    /// <summary>
    /// The main reward text.
    /// </summary>
    public Text MainRewardText;

    /// <summary>
    /// The bonus reward text.
    /// </summary>
    public Text BonusRewardText;

    /// <summary>
    /// The curr level name text.
    /// </summary>
    public Text CurrLevelNameText;

    public Image MainObjTick;
    public Image BonusObjTick;
    public Image BonusObjCompleteCover;
    public GameObject WeatherIconsContainer;

    private Drone currDroneScript;
    private List<GameObject> currWeatherIcons = new List<GameObject>();

    private LevelMap currSelectedLmap;

    public static event Action<GameObject> portalSelected;

    void OnEnable()
    {
        // Removal in OnDisable works even though each line builds a new delegate, because
        // delegates compare equal when their target and method match.
        UITouchControl.uiSwipe += new UITouchControl.UISwipe(UITouchControl_uiSwipe);
        UITouchControl.swipeStart += new System.Action(UITouchControl_swipeStart);
        UITouchControl.swipeEnd += new System.Action(UITouchControl_swipeEnd);
        UITouchControl.onClick += new Action<Vector2>(UITouchControl_onClick);
    }

    void OnDisable()
    {
        UITouchControl.uiSwipe -= new UITouchControl.UISwipe(UITouchControl_uiSwipe);
        UITouchControl.swipeStart -= new System.Action(UITouchControl_swipeStart);
        UITouchControl.swipeEnd -= new System.Action(UITouchControl_swipeEnd);
        UITouchControl.onClick -= new Action<Vector2>(UITouchControl_onClick);
    }

    void UITouchControl_onClick(Vector2 touchPos)
    {
        // moveNow stays true through the whole swipe and its ease-out glide, so taps made during
        // either are not treated as portal picks.
        if(!moveNow)
        {
            CheckForPortalSelect(touchPos);
        }
    }

    void UITouchControl_swipeEnd()
    {
        // Eases moveX to zero over 0.5s so the camera glides to a stop; moveNow is cleared only
        // when that finishes, so Update keeps applying the shrinking speed until then.
        LeanTween.cancel(this.gameObject);
        LeanTween.value(this.gameObject, (float val)=>{ moveX = val; }, moveX, 0, 0.5f).setOnComplete(()=>{ moveNow = false; });
    }

    void UITouchControl_swipeStart()
    {
        // Stops any portal or quick-move tween on this object so it doesn't fight the
        // finger-driven camera.
        LeanTween.cancel(this.gameObject);
        moveNow = true;
    }

    void UITouchControl_uiSwipe(Vector2 swipeValue, Vector2 startPos, Vector2 delta)
    {
        // Converts the swipe delta into a speed that Update multiplies by deltaTime. For example,
        // delta.x 10 gives moveX -25, so the camera moves opposite to the finger at 25 units per
        // second.
        moveX = -delta.x * moveFactor;
    }

    public void Initialize()
    {
        // On a first call, MoveToPortal's own drone move does nothing because no drone exists yet;
        // InitDrone spawns the drone and moves it afterwards.
        MoveToPortal(ChamberPortal.LatestAvailablePortal);

        InitDrone(ChamberPortal.LatestAvailablePortal);
    }

    private void InitDrone(GameObject portal)
    {
        if(portal == null) { portal = ChamberPortal.LastPortal; }

        // Spawns the drone at height 12 and the portal's depth, at the camera's x at this moment,
        // so the drone then visibly travels to the portal.
        GameObject drone = VELTEREL_DR_Singleton<GameManager>.Instance.InitDroneInShowcaseMode(CurrentGame.currSelectedDrone, new Vector3(UnityEngine.Camera.main.transform.position.x, 12, portal.transform.position.z));

        currDroneScript = drone.GetComponent<Drone>();
        drone.transform.eulerAngles = new Vector3(0, 90, 0);
        MoveDroneToPortal(ChamberPortal.LatestAvailablePortal);
    }

    private void MoveDroneToPortal(GameObject portal)
    {
        if(portal == null) { portal = ChamberPortal.LastPortal; }

        if(currDroneScript != null)
        {
            // The drone covers the distance to the portal's x over 0.75s, slower than the 0.5s
            // camera tween.
            currDroneScript.MoveToXIn(portal.transform.position.x, 0.75f);
        }
    }

    private void CheckForPortalSelect(Vector2 screenPos)
    {
        RaycastHit hit;
        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(screenPos);
        // Only colliders on the clickMask layers count. The hit object is passed on as a portal,
        // so it must carry a ChamberPortal for ProcessChamberDetails to read.
        if(Physics.Raycast(ray, out hit, Mathf.Infinity, clickMask))
        {
            if(hit.collider != null)
            {
                MoveToPortal(hit.collider.gameObject);
            }
        }
    }
    
    private void MoveToPortal(GameObject portal)
    {
        // A null portal falls back to ChamberPortal.LastPortal. The fallback portal is the one the
        // camera, the panel, the event and the drone all use.
        if(portal == null) { portal = ChamberPortal.LastPortal; }
        LeanTween.cancel(this.gameObject);
        // Tweens only the camera's x, from where it is now to the portal's x over 0.5s, keeping y
        // and z. Update still clamps the result to the chamber range.
        LeanTween.value(this.gameObject, (float val) => 
        {
            Vector3 pos = UnityEngine.Camera.main.transform.position;
            pos.x = val;
            UnityEngine.Camera.main.transform.position = pos; 
        }, UnityEngine.Camera.main.transform.position.x, portal.transform.position.x, 0.5f).setEase(LeanTweenType.easeOutCubic);
        ProcessChamberDetails(portal);
        if(portalSelected != null)
        {
            portalSelected(portal);
        }

        MoveDroneToPortal(portal);
    }

    private void ProcessChamberDetails(GameObject portal)
    {
        ChamberPortal portalDetails = portal.GetComponent<ChamberPortal>();
        // A chamber is playable once the level named by its _unlockReqLevelID is completed, not
        // this level itself.
        bool islevelCompleted = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetCompletionStatusOfLevel(portalDetails.Lmap._unlockReqLevelID);

        if(islevelCompleted)
        {
            // The map is stored only on unlocked picks, so after a locked pick PlayLevel would
            // still use the previous unlocked level. The play button is disabled in that case
            // anyway.
            this.currSelectedLmap = portalDetails.Lmap;
            UnlockPlay();
            //new drones unlocked
            if(portalDetails.Lmap._levelName.Equals("6") && CurrentGame.currSelectedDrone.Equals(VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID()) && PlayerPrefs.GetInt("NewDronesHint", 0) == 0)
            {
                // The flag is set before the popup opens, so this hint appears at most once,
                // whichever answer the player gives.
                PlayerPrefs.SetInt("NewDronesHint", 1);
                VELTEREL_DR_Singleton<UISystem>.Instance.OpenConfirmPopUp(VELTEREL_DR_Strings.WOULD_YOU_LIKE_TO_SEE_THEM, VELTEREL_DR_Strings.NEW_DRONES_UNLOCKED, (bool val)=>
                    {
                        if(val)
                        {
                            VELTEREL_DR_Singleton<GameManager>.Instance.takeUserToDronesMenu = true;
                            VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainMenu, true);
                        }
                    });
            }
        }
        else
        {
            LockPlay();   
        }

        ProcessLevelDetails(portalDetails.Lmap);
    }

    /// <summary>
    /// Processes the level details.
    /// </summary>
    /// <param name="lmap">Lmap.</param>
    private void ProcessLevelDetails(LevelMap lmap)
    {
        string objective = string.Empty;
        // Highscore and any type not listed here leave the main objective text empty.
        switch(lmap._gameType)
        {
            case GameType.Checkpoint:
                objective = VELTEREL_DR_Strings.CHECKPOINT_OBJECTIVE_TEXT;
                break;
            case GameType.RTMRaceToFinish:
                objective = VELTEREL_DR_Strings.RACE_TO_FINISH;
                break;
            case GameType.Highscore:
                break;
            case GameType.StarCollectRun:
                objective = string.Format(VELTEREL_DR_Strings.STAR_COLLECT_RUN_OBJECTIVE_TEXT, lmap._starsToCollect);
                break;
            case GameType.LimitedCrashRun:
                objective = string.Format(VELTEREL_DR_Strings.LIMITED_RESPAWN_RUN_OBJECTIVE_TEXT, lmap._maxRespawns);
                break;
        }

        string bonusObjective;
        // With no bonus gold, the bonus objective reads "N/A". ProcessCompletedCoversAndTickMarks
        // also covers the bonus slot in that case.
        if(lmap._bonusGoldReward > 0)
        {
            bonusObjective = string.Format(VELTEREL_DR_Strings.COMPLETE_IT_WITH_SECONDS_LEFT, lmap._bonusWithTimeLeft);
        }
        else
        {
            bonusObjective = "N/A";
        }

        MainObjectiveText.text = objective;
        BonusObjectiveText.text = bonusObjective;

        if(VELTEREL_DR_Singleton<GameDataManager>.Instance.GetCompletionStatusOfLevel(lmap._levelID))
        {
            // Replaying a completed level shows a tenth of the cash reward, for example 250 shows
            // as 25.
            MainRewardText.text = (lmap._cashReward / 10).ToString();
        }
        else
        {
            MainRewardText.text = lmap._cashReward.ToString();
        }
        BonusRewardText.text = lmap._bonusGoldReward.ToString();

        ProcessCompletedCoversAndTickMarks(lmap);

        if(lmap._levelID.Equals("tutorial"))
        {
            CurrLevelNameText.text = VELTEREL_DR_Strings.TUTORIAL;
        }
        else
        {
            CurrLevelNameText.text = VELTEREL_DR_Strings.LEVEL + " " + lmap._levelName;
        }

        ProcessLevelWeathersDisplay(lmap);
    }

    /// <summary>
    /// Processes the level weathers display.
    /// </summary>
    /// <param name="lmap">Lmap.</param>
    private void ProcessLevelWeathersDisplay(LevelMap lmap)
    {
        // Returns the previous chamber's icons to the pool first, so icons don't pile up as the
        // player moves between portals.
        ResetWeatherIcons();

        var list = lmap._weatherTypes;
        for(int i = 0; i < list.Count; i++)
        {
            var icon = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_Icon");
            icon.transform.SetParent(WeatherIconsContainer.transform);
            // SetParent keeps world scale by default, which can change the local scale. Resetting
            // it to one makes pooled icons match the container's layout.
            icon.transform.localScale = Vector3.one;
            icon.GetComponent<UIIcon>().Initialize(VELTEREL_DR_Singleton<GameManager>.Instance.GetIconNameForWeatherType(list[i]), Color.black);
            this.currWeatherIcons.Add(icon);
        }
    }

    /// <summary>
    /// Resets the weather icons.
    /// </summary>
    private void ResetWeatherIcons()
    {
        for(int i = 0; i < this.currWeatherIcons.Count; i++)
        {
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.currWeatherIcons[i]);
        }
        this.currWeatherIcons.Clear();
    }

    /// <summary>
    /// Processes the main and bonus objective completion status.
    /// </summary>
    /// <param name="lmap">Lmap.</param>
    private void ProcessCompletedCoversAndTickMarks(LevelMap lmap)
    {
        // Clears every tick and cover first so marks from the previously viewed level don't carry
        // over.
        DisableAllTicksAndCovers();

        if(VELTEREL_DR_Singleton<GameDataManager>.Instance.GetCompletionStatusOfLevel(lmap._levelID))
        {
            MainObjTick.enabled = true;
        }

        // A level with no bonus gets the cover without a tick, marking the bonus slot as
        // unavailable. A completed bonus shows both the tick and the cover.
        if(lmap._bonusGoldReward == 0)
        {
            BonusObjTick.enabled = false;
            BonusObjCompleteCover.enabled = true;
        }
        else if(VELTEREL_DR_Singleton<GameDataManager>.Instance.GetBonusCompletionStatusOfLevel(lmap._levelID))
        {
            BonusObjTick.enabled = true;
            BonusObjCompleteCover.enabled = true;
        }
    }

    private void DisableAllTicksAndCovers()
    {
        MainObjTick.enabled = false;
        BonusObjTick.enabled = false;
        BonusObjCompleteCover.enabled = false;
    }

    /// <summary>
    /// Locks the play.
    /// </summary>
    private void LockPlay()
    {
        PlayButton.interactable = false;
        PlayButtonIcon.color = Color.gray;
    }

    /// <summary>
    /// Unlocks the play.
    /// </summary>
    private void UnlockPlay()
    {
        PlayButton.interactable = true;
        PlayButtonIcon.color = Color.white;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if(moveNow)
        {
            // Translate moves along the camera's own x axis, and moveX already carries the sign
            // for the swipe direction.
            UnityEngine.Camera.main.transform.Translate(moveX * Time.deltaTime, 0, 0);
        }

        // Prevent the camera from going beyond or below the chambers location.
        if(UnityEngine.Camera.main.transform.position.x < ChambersLoader.startX)
        {
            // This clamp runs every frame, whether the camera is swiping, gliding or tweening, so
            // portal and quick-move tweens can't leave the chamber span.
            UnityEngine.Camera.main.transform.position = new Vector3(ChambersLoader.startX, UnityEngine.Camera.main.transform.position.y, UnityEngine.Camera.main.transform.position.z);
        }
        else if(UnityEngine.Camera.main.transform.position.x > ChambersLoader.endX)
        {
            UnityEngine.Camera.main.transform.position = new Vector3(ChambersLoader.endX, UnityEngine.Camera.main.transform.position.y, UnityEngine.Camera.main.transform.position.z);
        }
    }

    /// <summary>
    /// Loads the main menu.
    /// </summary>
    public void LoadMainMenu()
    {
        VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainMenu, true);
    }

    /// <summary>
    /// Plays the level.
    /// </summary>
    public void PlayLevel()
    {
        // Without enough battery nothing happens here.
        if(VELTEREL_DR_Singleton<GameManager>.Instance.DoesUserHaveEnoughBattery())
        {
            // The drone's class is compared with the selected level's minimum. The popup's
            // callback ignores its bool and always sends the player to the drones menu in the main
            // menu scene.
            if(VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneClassForDrone(CurrentGame.currSelectedDrone) < this.currSelectedLmap._minDroneClass)
            {
                //here we dont have enough class, send user to drone page to upgrade drone
                VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(
                        string.Format(VELTEREL_DR_Strings.ATLEAST_DRONE_CLASS_REQUIRED, ("'" + this.currSelectedLmap._minDroneClass.ToString() + "'")), 
                        (bool val)=>{
                            VELTEREL_DR_Singleton<GameManager>.Instance.takeUserToDronesMenu = true;
                            VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainMenu, true);
                        }
                    );
            }
            else
            {
                // The level data is handed over and one game's battery is spent only on this
                // branch, just before the level loads.
                CurrentGame.currentLevelData = this.currSelectedLmap;
                VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeOneGamesWorthBattery();
                VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainLevel, true);
            }
        }        
    }

    public void QuickMoveAhead()
    {
        LeanTween.cancel(this.gameObject);
        // The cancel may stop a swipe's slow-down, so the glide ends here.
        moveNow = false;
        // Shifts the camera 200 units right over 0.5s. Near endX, Update's clamp stops it short.
        LeanTween.value(this.gameObject, (float val) => 
            { 
                Vector3 pos = UnityEngine.Camera.main.transform.position; 
                pos.x = val; 
                UnityEngine.Camera.main.transform.position = pos; 
            }, UnityEngine.Camera.main.transform.position.x, UnityEngine.Camera.main.transform.position.x + 200, 0.5f).setEase(LeanTweenType.easeOutCubic);
    }

    public void QuickMoveBehind()
    {
        // As in QuickMoveAhead, this cancels any glide and ends manual movement before tweening
        // 200 units left, which the startX clamp bounds.
        LeanTween.cancel(this.gameObject);
        moveNow = false;
        LeanTween.value(this.gameObject, (float val) => 
            { 
                Vector3 pos = UnityEngine.Camera.main.transform.position; 
                pos.x = val; 
                UnityEngine.Camera.main.transform.position = pos; 
            }, UnityEngine.Camera.main.transform.position.x, UnityEngine.Camera.main.transform.position.x - 200, 0.5f).setEase(LeanTweenType.easeOutCubic);
    }
}
