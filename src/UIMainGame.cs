/*
 * Drives the in-game HUD. OnEnable subscribes to static events from ScoringSystem, CheckPoint,
 * Drone, Pickup, BirdGenerator, GameManager and the hand-type selector, and OnDisable removes
 * them; each handler turns its event into a visible change such as pooled bonus text, a combo
 * slider tween, the timer or the broken-glass panel. While the game has not ended, Update reads
 * the scoring system, drone speed, brake charge and the rtmP2 object each frame to refresh the
 * speed bar, timer, progress bar and pointer indicator. Start links the score texts into
 * ScoringSystem and lays out the HUD for the level's game type. It must capture the control
 * positions before InitControlTypeUI mirrors them. In the other direction, the button handlers
 * raise the static buttonDown and buttonUp events, and the start countdown raises
 * giveControlToUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using VacuumShaders.CurvedWorld;

public class UIMainGame : MonoBehaviour
{
    /// <summary>
    /// Tells buttonDown and buttonUp listeners which on-screen control changed; Left and Right come
    /// from RotateLeft, RotateRight and their Stop counterparts.
    /// </summary>
    public enum ButtonType{Accelerate,Flip,Left,Right,Brake};

    /// <summary>
    /// These events are static, so listeners subscribe on the type, not an instance. Every raise
    /// checks for null first, because an event with no subscribers is null.
    /// </summary>
    public static event Action<ButtonType> buttonDown;
    public static event Action<ButtonType> buttonUp;
    /// <summary>
    /// Raised when the start countdown reaches GO and again by Caliberate.
    /// </summary>
    public static event Action giveControlToUser;

    /// <summary>
    /// Only PauseGameAndHideUI changes this alpha, to hide or show the whole HUD.
    /// </summary>
    public CanvasGroup MainCG;
    //SCORE
    public Image scoreTypeBG;
    public Text scoreText;

    //SPEED
    public Image speedBarFill;
    /// <summary>
    /// Takes its tint from speedBarBGColors, using the same band index as the fill.
    /// </summary>
    public Image speedBarBG;
    public Text bonusText;
    public Text bonusValText;
    /// <summary>
    /// Active only between the speed-bonus active and inactive events; Update rewrites bonusValText
    /// every frame while bonusActive is set.
    /// </summary>
    public GameObject BonusTextObj;
    /// <summary>
    /// Shown only while the speed ratio is 0.8 or above.
    /// </summary>
    public GameObject TopSpeedTextObj;

    //COMBO
    public GameObject ComboObj;
    /// <summary>
    /// Reset to comboSliderMaxVal on every flip and tweened down to comboSliderMinVal over the
    /// combo lifetime.
    /// </summary>
    public Slider ComboSlider;
    public Text ComboNumberText;

    //Timer
    public GameObject TimerObject;
    public Text TimerText;

    //OBJECTIVE
    public GameObject ObjectiveObj;
    public Text ObjectiveText;
    public Text ObjectiveProgressText;

    //TargetSpeed
    public GameObject TargetSpeedObj;
    public Slider TargetSpeedSlider;

    /// <summary>
    /// Start hides this group and turns off interaction. It fades in after GO and stays
    /// non-interactive while the resume counter runs.
    /// </summary>
    public CanvasGroup HideableCG;
    public CanvasGroup ControlsCG;

    /// <summary>
    /// Parent for the pooled bonus and countdown texts.
    /// </summary>
    public GameObject BonusTextContainer;

    /// <summary>
    /// Shown while the timer is above 0 and below 10 seconds.
    /// </summary>
    public GameObject HurryUpObj;
    public Text HurryUpTimerText;
    /// <summary>
    /// Enabled only while the timer is shown; HideTimer stops it before disabling it.
    /// </summary>
    public AudioSource HurryUpTimerSFX;

    public GameObject ProgressBarObj;
    /// <summary>
    /// SetUpProgressBar sets its range, and its value is the local player's local z position.
    /// </summary>
    public Slider ProgressBarSlider;
    /// <summary>
    /// Active only while rtmP2 is non-null; RTMP2Cg fades it with distance.
    /// </summary>
    public GameObject RTMP2Indicator;
    public CanvasGroup RTMP2Cg;

    public UnityEngine.UI.CanvasScaler cs;
    public GameObject BrokenGlassPanelObj;
    public GameObject AcclerateButtonObj;
    public GameObject TouchJoystickObj;

    /// <summary>
    /// Bends a world position the same way the curved world is drawn, so the on-screen blinkers
    /// line up with what the player sees.
    /// </summary>
    public CurvedWorld_Controller cw_controller;

    /// <summary>
    /// Its start position is refreshed after the layout moves the joystick for a new hand type.
    /// </summary>
    public Joystick joystickScript;

    public GameObject BrakeChargeBarObj;
    /// <summary>
    /// Fill shows charge as a fraction of the maximum. The colour uses absolute charge thresholds,
    /// not that fraction.
    /// </summary>
    public Image BrakeChargeFillImg;

    /// <summary>
    /// DecideSpeedBarColors reads indexes 0 to 3, so both colour lists need at least four entries.
    /// </summary>
    public List<Color> speedBarColors;
    public List<Color> speedBarBGColors;

    /// <summary>
    /// Cached in Start from GameManager's local player; UpdateSpeedBar reads it every frame.
    /// </summary>
    Drone droneScript;
    bool bonusActive;
    /// <summary>
    /// Set to 400 in Start; the drone's speed is divided by it to get the bar ratio.
    /// </summary>
    float maxSpeedVal;

    /// <summary>
    /// The combo slider runs from max 1 down to min, which defaults to 0.
    /// </summary>
    float comboSliderMaxVal = 1f;
    float comboSliderMinVal;

    /// <summary>
    /// Id of the running combo drain tween. Each new flip cancels it first, so only one tween
    /// writes the slider.
    /// </summary>
    int comboSliderTweenID;

    bool isTimerActive;

    bool isProgressBarActive;

    /// <summary>
    /// Assigned by the Drone.rtmP2Obj event; while it is null, Update hides the indicator.
    /// </summary>
    public GameObject rtmP2;

    /// <summary>
    /// Screen-depth distance at which the indicator has faded out and shrunk to its base scale.
    /// </summary>
    float rtmP2FadeDistance = 600;

    /// <summary>
    /// Makes sure this instance logs the top-speed statistic only once.
    /// </summary>
    bool isTopSpeedReachedOnce;

    /// <summary>
    /// Default anchored x positions of the accelerate button and joystick, captured in Start; the
    /// left-handed layout uses them negated.
    /// </summary>
    float accXVal, joystickXval;

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable. Without it, the static events
    /// would keep calling into a disabled or destroyed HUD.
    /// </summary>
    void OnEnable()
    {
        ScoringSystem.speedBonusActive += ScoringSystem_speedBonusActive;
        ScoringSystem.speedBonusInactive += ScoringSystem_speedBonusInactive;
        ScoringSystem.onFlipCombo += ScoringSystem_onFlipCombo;
        ScoringSystem.onFlipComboEnd += ScoringSystem_onFlipComboEnd;
        ScoringSystem.onNearMiss += ScoringSystem_onNearMiss;

        CheckPoint.checkPointCrossed += CheckPoint_checkPointCrossed;
        GameManager.readyToStart321GOCounter += GameManager_readyToStart321GOCounter;
        ScoringSystem.showTimer += ScoringSystem_showTimer;
        ScoringSystem.hideTimer += ScoringSystem_hideTimer;

        Drone.rtmP2Obj += Drone_rtmP2Obj;
        Drone.droneDeath += Drone_droneDeath;
        Drone.droneRespawnStart += Drone_droneRespawnStart;
        Pickup.onPickup += Pickup_onPickup;

        BirdGenerator.birdSpwanedWithWorldPos += BirdGenerator_birdSpwanedWithWorldPos;
        GameManager.gameFinished += GameManager_gameFinished;

        GameManager.onControlChanged += GameManager_onControlChanged;
        GameManager.showResumeCounter += GameManager_showResumeCounter;

        UIPlayerHandTypeSelector.onHandTypeSelected += UIPlayerHandTypeSelector_onHandTypeSelected;
    }

    void OnDisable()
    {
        ScoringSystem.speedBonusActive -= ScoringSystem_speedBonusActive;
        ScoringSystem.speedBonusInactive -= ScoringSystem_speedBonusInactive;
        ScoringSystem.onFlipCombo -= ScoringSystem_onFlipCombo;
        ScoringSystem.onFlipComboEnd -= ScoringSystem_onFlipComboEnd;
        ScoringSystem.onNearMiss -= ScoringSystem_onNearMiss;

        CheckPoint.checkPointCrossed -= CheckPoint_checkPointCrossed;
        GameManager.readyToStart321GOCounter -= GameManager_readyToStart321GOCounter;
        ScoringSystem.showTimer -= ScoringSystem_showTimer;
        ScoringSystem.hideTimer -= ScoringSystem_hideTimer;

        Drone.rtmP2Obj -= Drone_rtmP2Obj;
        Drone.droneDeath -= Drone_droneDeath;
        Drone.droneRespawnStart -= Drone_droneRespawnStart;
        Pickup.onPickup -= Pickup_onPickup;

        BirdGenerator.birdSpwanedWithWorldPos -= BirdGenerator_birdSpwanedWithWorldPos;
        GameManager.gameFinished -= GameManager_gameFinished;

        GameManager.onControlChanged -= GameManager_onControlChanged;
        GameManager.showResumeCounter -= GameManager_showResumeCounter;

        UIPlayerHandTypeSelector.onHandTypeSelected -= UIPlayerHandTypeSelector_onHandTypeSelected;

    }

    /// <summary>
    /// Re-lays out the controls first, then refreshes the joystick start position, so the joystick
    /// records where it now sits.
    /// </summary>
    void UIPlayerHandTypeSelector_onHandTypeSelected (PlayerHandType htype)
    {
        InitControlTypeUI();
        joystickScript.RefreshStartPos();
    }

    void GameManager_showResumeCounter (float time)
    {
        ResumeGameCounter(time);
    }

    void GameManager_onControlChanged (GameControlType type)
    {
        InitControlTypeUI();
    }

    void GameManager_gameFinished ()
    {
        HideTimer();
    }

    void BirdGenerator_birdSpwanedWithWorldPos (Vector3 spawnWorldPos)
    {
        ShowBlinkerNotification(spawnWorldPos);
    }

    private void ScoringSystem_onNearMiss()
    {
        DisplayNearMissBonus();
    }

    /// <summary>
    /// Picks the icon by pickup type; any other type gets an empty icon. This is the only bonus
    /// text shown at Normal speed; the others use the default Slow.
    /// </summary>
    void Pickup_onPickup (PickupType ptype, int amt, GameObject obj)
    {
        string iconString = string.Empty;
        switch(ptype)
        {
            case PickupType.Cash:
                {
                    iconString = "DollarCoin";
                }
                break;
            case PickupType.Gold:
                {
                    iconString = "GoldCoin";
                }
            break;
        }
        ShowBonusText(string.Format("+{0}",amt), 90, iconString, true, BonusTextContainer, UIComponentEnterAnimator.AnimSpeed.Normal);
    }

    void Drone_droneRespawnStart (Drone obj)
    {
        BrokenGlassPanelObj.SetActive(false);
    }

    /// <summary>
    /// The broken-glass overlay appears only if the game is still running, and respawn hides it
    /// again.
    /// </summary>
    void Drone_droneDeath ()
    {
        if(!GameManager.Instance.isGameEnded)
            BrokenGlassPanelObj.SetActive(true);
    }

    void Drone_rtmP2Obj (GameObject obj)
    {
        rtmP2 = obj;
    }

    void ScoringSystem_hideTimer ()
    {
        HideTimer();
    }

    void ScoringSystem_showTimer ()
    {
        ShowTimer();
    }

    void GameManager_readyToStart321GOCounter ()
    {
        StartCoroutine(InitialCounter());
    }

    /// <summary>
    /// Only normal checkpoints show text, for example addTime 5 shows "+5s"; other checkpoint types
    /// show nothing here.
    /// </summary>
    void CheckPoint_checkPointCrossed (float addTime, CheckPoint.CheckPointType type)
    {
        switch(type)
        {
            case CheckPoint.CheckPointType.NormalCheckPoint:
                ShowBonusText(string.Format("+{0}s",addTime), 90, string.Empty, true, BonusTextContainer);
                break;
        }
    }

    void ScoringSystem_onFlipComboEnd ()
    {
        ComboObj.SetActive(false);
    }

    /// <summary>
    /// The combo panel appears only from the second flip on, but the slider and number reset on
    /// every call. onFlipComboEnd hides the panel. With a lifetime of 3, the slider drains from 1
    /// to 0 over 3 seconds.
    /// </summary>
    void ScoringSystem_onFlipCombo (int comboNumber, float comboLifeTime)
    {
        if(comboNumber > 1)
            ComboObj.SetActive(true);

        ComboSlider.value = comboSliderMaxVal;
        ComboNumberText.text = comboNumber.ToString();
        LeanTween.cancel(comboSliderTweenID);
        comboSliderTweenID = LeanTween.value(gameObject, val => 
            {
                ComboSlider.value = val;
            }
            , comboSliderMaxVal, comboSliderMinVal, comboLifeTime).uniqueId;

        // Every flip, including the first, also shows the game-type flip bonus.
        DisplayFlipBonusForCurrentGame();
    }

    void ScoringSystem_speedBonusInactive ()
    {
        bonusActive = false;
        BonusTextObj.SetActive(false);
    }

    void ScoringSystem_speedBonusActive ()
    {
        bonusActive = true;
        BonusTextObj.SetActive(true);
    }

    /// <summary>
    /// Hides the timer before the first frame; Start hides it again and the game-type setup may
    /// then show it.
    /// </summary>
    void Awake()
    {
        HideTimer();
    }

    // Use this for initialization
    void Start ()
    {
        HideTimer();
        // ScoringSystem.Instance must already exist here, since the scoring system writes directly
        // into these HUD texts.
        ScoringSystem.Instance.scoreText = this.scoreText;
        ScoringSystem.Instance.objectiveProgressText = ObjectiveProgressText;
        droneScript = GameManager.Instance.LocalPlayerDroneScript;
        HideCGs();
        maxSpeedVal = 400f;

        InitComboSlider();

        // Must run before InitControlTypeUI, which overwrites x with the captured or negated
        // values. Capturing afterwards could store a mirrored position as the default.
        GetDefaultControlUIPositions();

        InitControlTypeUI();

        ChangeUIBasedOnGameType();

        // Clears any rotation left on the indicator before UpdateRTMP2Indicator starts aiming it.
        RTMP2Indicator.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Once the game has ended, none of this per-frame refresh runs, and neither does the Escape
    /// pause.
    /// </summary>
    void Update()
    {
        if(!GameManager.Instance.isGameEnded)
        {
            if(isTimerActive)
                UpdateTimer();
            
            UpdateSpeedBar();

            if(bonusActive)
                bonusValText.text = ScoringSystem.Instance.SpeedBonusVal.ToString("F1");

            if(isProgressBarActive)
                UpdateProgressBar();

            // SetActive is called only when the indicator's state has to change.
            if(rtmP2 != null)
            {
                if(!RTMP2Indicator.activeInHierarchy)
                    RTMP2Indicator.SetActive(true);
                
                UpdateRTMP2Indicator();
            }
            else
            {
                if(RTMP2Indicator.activeInHierarchy)
                    RTMP2Indicator.SetActive(false);
            }

            UpdateBrakeChargeRelated();

            if(Input.GetKeyUp(KeyCode.Escape))
                PauseGame();
        }
    }

    /// <summary>
    /// Shows the bar only while the charge is below the maximum. The colour rule is absolute: at 15
    /// or below (15.000001 lets exactly 15 count) it is red; above 15 and below 35 it is orange; 35
    /// or more is green. For example, a charge of 20 is orange whatever the maximum is.
    /// </summary>
    void UpdateBrakeChargeRelated()
    {
        float currBrakeChargeVal = DroneController.currBrakeChargeVal;
        if(currBrakeChargeVal < DroneController.maxBrakeChargeVal)
        {
            if(!BrakeChargeBarObj.activeInHierarchy)
                BrakeChargeBarObj.SetActive(true);

            BrakeChargeFillImg.fillAmount = DroneController.currBrakeChargeVal/DroneController.maxBrakeChargeVal;
        }

        if(currBrakeChargeVal >= DroneController.maxBrakeChargeVal)
        {
            if(BrakeChargeBarObj.activeInHierarchy)
                BrakeChargeBarObj.SetActive(false);
        }

        if(currBrakeChargeVal < 35f )
        {
            if(currBrakeChargeVal < 15.000001f)
                BrakeChargeFillImg.color = Color.red;
            else
                BrakeChargeFillImg.color = new Color(1f,0.5f,0f,1f);
        }
        else
        {
            BrakeChargeFillImg.color = Color.green;
        }
    }

    void UpdateRTMP2Indicator()
    {
        // In WorldToScreenPoint's result, z is the depth in front of the camera and is negative
        // when the target is behind.
        Vector3 screenP2 = Camera.main.WorldToScreenPoint(rtmP2.transform.position);
        float dist = Mathf.Abs(screenP2.z);
        // For a target behind the camera the indicator's y scale is flipped.
        if(screenP2.z < 0)
            RTMP2Indicator.transform.localScale = new Vector3(1,-1,1);
        else
            RTMP2Indicator.transform.localScale = Vector3.one;
        
        VELTEREL_Utilities.LookAt2DImmediate(RTMP2Indicator, screenP2);

        // Alpha falls from 1 at depth 0 toward 0 at rtmP2FadeDistance. Scale goes from 1.75 down
        // to 1 and is clamped, so at depth 300 the scale is about 1.375.
        float fadeVal = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(dist, 0,1,rtmP2FadeDistance,0);

        float scaleVal = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(dist, 0,1.75f,rtmP2FadeDistance,1);
        scaleVal = Mathf.Clamp(scaleVal,1f,1.75f);

        // Multiplies the current scale rather than replacing it, so the flip set above is kept.
        RTMP2Indicator.transform.localScale = scaleVal * RTMP2Indicator.transform.localScale;
        RTMP2Cg.alpha = fadeVal;
    }

    /// <summary>
    /// Has three bands. At 0 or below, only the sound stops, and the hurry-up panel and red colour
    /// stay. Above 0 and below 10 is the hurry-up state. At 10 or above the text is green and the
    /// hurry-up panel is hidden. The test uses the raw value, so 9.96 shows "10.0" but is already
    /// red.
    /// </summary>
    void UpdateTimer()
    {
        float timeVal = ScoringSystem.Instance.TimerValue;
        TimerText.text = string.Format("{0:F1}",timeVal);
        if(timeVal <= 0f)
        {
            if(HurryUpTimerSFX.isPlaying)
                HurryUpTimerSFX.Stop();
        }
        else if(timeVal <10)
        {
            if(!HurryUpObj.activeInHierarchy)
                HurryUpObj.SetActive(true);
            HurryUpTimerText.text = string.Format("{0:F1}",timeVal);
            TimerText.color = Color.red;
            if(!HurryUpTimerSFX.isPlaying)
                HurryUpTimerSFX.Play();
        }
        else
        {
            if(HurryUpObj.activeInHierarchy)
                HurryUpObj.SetActive(false);
            if(HurryUpTimerSFX.isPlaying)
                HurryUpTimerSFX.Stop();
            TimerText.color = Color.green;
        }
    }

    void ShowBlinkerNotification(Vector3 wpos)
    {
        // Bends the spawn position before projecting it to screen space, so the blinker matches
        // the curved rendering.
        Vector3 bentPos = cw_controller.TransformPoint(wpos, BEND_TYPE.Regular);
        Vector2 screenWorldPos = RectTransformUtility.WorldToScreenPoint(Camera.main,bentPos);
        GameObject blinkerObj = ObjectPool.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_Blinker");
        blinkerObj.transform.SetParent(transform);
        blinkerObj.transform.position = screenWorldPos;
        // Resets the scale after reparenting, since a pooled object can keep a scale from its
        // previous parent.
        blinkerObj.transform.localScale = Vector3.one;
        blinkerObj.GetComponent<UIBlinker>().Inititalize();
    }

    /// <summary>
    /// Near-miss amounts here are fixed per game type and only displayed; game types not listed
    /// show nothing.
    /// </summary>
    void DisplayNearMissBonus()
    {
        switch(CurrentGame.currentLevelData._gameType)
        {
            case GameType.Checkpoint:
                {
                    float val = 0.5f;
                    // NEAR_MISS is joined into the format string itself, so any braces it
                    // contained would be read as format items.
                    ShowBonusText(string.Format(VELTEREL_DR_Strings.NEAR_MISS+" +{0:F1}s",val), 60, string.Empty, true, BonusTextContainer);
                }
                break;
            case GameType.RTMRaceToFinish:
                {
                    int val = 10;
                    ShowBonusText(string.Format(VELTEREL_DR_Strings.NEAR_MISS+" +{0}",val), 60, "DollarCoin", true, BonusTextContainer);
                }
                break;
            case GameType.Highscore:
                {
                    // A float of 500 formats as "500" with no decimals.
                    float val = 500f;
                    ShowBonusText(string.Format(VELTEREL_DR_Strings.NEAR_MISS+" +{0}",val), 60, string.Empty, true, BonusTextContainer);
                }
                break;
            case GameType.StarCollectRun:
                {
                    float val = 0.5f;
                    ShowBonusText(string.Format(VELTEREL_DR_Strings.NEAR_MISS+" +{0:F1}s",val), 60, string.Empty, true, BonusTextContainer);
                }
                break;
            case GameType.LimitedCrashRun:
                {
                    float val = 0.5f;
                    ShowBonusText(string.Format(VELTEREL_DR_Strings.NEAR_MISS+" +{0:F1}s",val), 60, string.Empty, true, BonusTextContainer);
                }
                break;
        }
    }

    /// <summary>
    /// Reads the actual flip reward from ScoringSystem for each game type; game types not listed
    /// show no text.
    /// </summary>
    void DisplayFlipBonusForCurrentGame()
    {
        switch(CurrentGame.currentLevelData._gameType)
        {
            case GameType.Checkpoint:
                {
                    float bonusVal = ScoringSystem.Instance.FlipBonusTime;
                    ShowBonusText(string.Format("+{0:F1}s",bonusVal), 90, string.Empty, true, BonusTextContainer);
                }
                break;
            case GameType.RTMRaceToFinish:
                {
                    int bonusVal = ScoringSystem.Instance.FlipBonusCash;
                    ShowBonusText(string.Format("+{0}",bonusVal), 90, "DollarCoin", true, BonusTextContainer);
                }
                break;
            case GameType.Highscore:
                {
                    float bonusVal = ScoringSystem.Instance.GetFlipComboScore();
                    ShowBonusText(string.Format("+{0}",bonusVal),90, string.Empty, true, BonusTextContainer);
                }
                break;

                case GameType.StarCollectRun:
                {
                    float bonusVal = ScoringSystem.Instance.FlipBonusTime;
                    ShowBonusText(string.Format("+{0:F1}s",bonusVal),90, string.Empty, true, BonusTextContainer);
                }
                break;
            case GameType.LimitedCrashRun:
                {
                    float bonusVal = ScoringSystem.Instance.FlipBonusTime;
                    ShowBonusText(string.Format("+{0:F1}s",bonusVal),90, string.Empty, true, BonusTextContainer);
                }
                break;
        }
    }

    /// <summary>
    /// Takes a text object from the UI pool, parents it under the container and starts its entry
    /// animation; speed defaults to Slow.
    /// </summary>
    void ShowBonusText(string msg, int fontSize, string optionalIconID, bool isAutoReturn, GameObject parentContainer, UIComponentEnterAnimator.AnimSpeed speed = UIComponentEnterAnimator.AnimSpeed.Slow)
    {
        GameObject bonusTextObj = ObjectPool.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_BonusText");
        VELTEREL_Utilities.SetParentForUIElement(parentContainer,bonusTextObj);
        bonusTextObj.GetComponent<UITextWithAnim>().Initialize(msg, speed, fontSize, isAutoReturn, optionalIconID);
    }

    /// <summary>
    /// Uses a separate pooled prefab and an Initialize overload with no speed argument.
    /// </summary>
    void Show321GoText(string msg, int fontSize, string iconString, bool isAutoReturn, GameObject parentContainer = null)
    {
        GameObject bonusTextObj = ObjectPool.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_321GoText");
        VELTEREL_Utilities.SetParentForUIElement(parentContainer,bonusTextObj);
        bonusTextObj.GetComponent<UITextWithAnim>().Initialize(msg, fontSize, isAutoReturn,iconString);
    }

    /// <summary>
    /// Hides the group at once, with no tween.
    /// </summary>
    void HideCGs()
    {
        HideableCG.interactable = false;
        HideableCG.alpha = 0f;
    }

    /// <summary>
    /// Interaction comes back at once while the alpha fades in over half a second.
    /// </summary>
    void ShowCGS()
    {
        HideableCG.interactable = true;
        LeanTween.alphaCanvas(HideableCG, 1f, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Splits the time into three equal steps on tweens that ignore time scale, so they run even
    /// while Time.timeScale is paused. With a time of 3, "3" shows at once, "2" at 1 s, "1" at 2 s,
    /// and interaction returns at 3 s.
    /// </summary>
    void ResumeGameCounter(float time)
    {
        HideableCG.interactable = false;
        float subDur = time/3f;
        Show321GoText("3",60,string.Empty,true,BonusTextContainer);
        LeanTween.value(gameObject, 1f, 0f, subDur).setIgnoreTimeScale(true);

        LeanTween.value(gameObject, 1f, 0f, subDur).setIgnoreTimeScale(true).setDelay(subDur).setOnStart(()=>
            {
                Show321GoText("2",60,string.Empty,true,BonusTextContainer);
            });

        LeanTween.value(gameObject, 1f, 0f, subDur).setIgnoreTimeScale(true).setDelay(2*subDur).setOnStart(()=>
            {
                Show321GoText("1",60,string.Empty,true,BonusTextContainer);
            }).setOnComplete(()=>
            {
                HideableCG.interactable = true;
            });
    }

    /// <summary>
    /// Uses scaled-time waits: 1 s, then 3, 2 and 1 half a second apart with a beep each, so GO
    /// appears about 2.5 s after the start.
    /// </summary>
    IEnumerator InitialCounter()
    {
        yield return new WaitForSeconds(1f);
        int count = 3;
        while(count > 0)
        {
            Show321GoText(count.ToString(),90, string.Empty,true, BonusTextContainer);
            VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip("Beep", 1f, false, false, LeanTweenType.linear);
            yield return new WaitForSeconds(0.5f);
            count--;
        }

        Show321GoText(VELTEREL_DR_Strings.GO, 90, string.Empty, true, BonusTextContainer);
        VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip("BeepGo", 1f, false, false, LeanTweenType.linear);
        //start game
        ShowCGS();

        // GO fades the HUD in and hands control to listeners at the same moment.
        if(giveControlToUser != null)
        {
            giveControlToUser();
        }

        // The "tutorial" level always shows the accelerate prompt. Other levels show it only until
        // the PlayerPrefs flag is set. Controller users return early without setting the flag, so
        // the prompt can still appear on a later touch run.
        if(CurrentGame.currentLevelData._levelID.Equals("tutorial"))
        {
            LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnComplete(()=>{
                if(GameManager.Instance.ControlType == GameControlType.Controller)
                    return;
                
                GameManager.Instance.PauseGameWithoutMenu();
                ObjectPool.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_TutorialAccelerate");
                PlayerPrefs.SetInt("TutorialAccelerate", 1);
            });
        }
        else
        {
            if(PlayerPrefs.GetInt("TutorialAccelerate",0) == 0)
            {
                LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnComplete(()=>{
                    if(GameManager.Instance.ControlType == GameControlType.Controller)
                        return;

                    GameManager.Instance.PauseGameWithoutMenu();
                    ObjectPool.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_TutorialAccelerate");
                    PlayerPrefs.SetInt("TutorialAccelerate", 1);
                });
            }
        }
    }

    /// <summary>
    /// The ratio is speed divided by 400, so a speed of 200 gives 0.5 and falls in the third colour
    /// band.
    /// </summary>
    void UpdateSpeedBar()
    {
        float val = droneScript.GetSpeed()/maxSpeedVal;
        DecideSpeedBarColors(val);
        speedBarFill.fillAmount = val;
    }

    /// <summary>
    /// While the local player is inactive, the slider keeps its last value.
    /// </summary>
    void UpdateProgressBar()
    {
        if(GameManager.Instance.LocalPlayer.activeInHierarchy)
            ProgressBarSlider.value = GameManager.Instance.LocalPlayer.transform.localPosition.z;
    }

    void ShowProgressBar()
    {
        ProgressBarObj.SetActive(true);
        isProgressBarActive = true;
        SetUpProgressBar();
    }

    void HideProgressBar()
    {
        ProgressBarObj.SetActive(false);
        isProgressBarActive = false;
    }

    /// <summary>
    /// The range runs from -300 to half the start block's length plus the length of every level
    /// block. A 200 start block with blocks of 500 and 300 gives a maximum of 900.
    /// </summary>
    void SetUpProgressBar()
    {
        List<EnvBlockData> envBlocksList = CurrentGame.currentLevelData._envBlocksList;
        ProgressBarSlider.minValue = -300f;
        float length = EnvironmentGenerator.Instance.GetEnvBlockSizeZ(EnvironmentGenerator.Instance._startBlockName);
        float val = length/2f;
        for(int i = 0; i < envBlocksList.Count; i++)
        {
            val += EnvironmentGenerator.Instance.GetEnvBlockSizeZ(envBlocksList[i]._ID);
        }
        ProgressBarSlider.maxValue = val;
    }

    void DecideSpeedBarColors(float speedVal)
    {
        // Bands are below 0.2, below 0.4, below 0.8, and everything else; only the top band shows
        // the top-speed text and logs the statistic.
        if(speedVal < 0.2f)
        {
            speedBarBG.color = speedBarBGColors[0];
            speedBarFill.color = speedBarColors[0];
            if(TopSpeedTextObj.activeInHierarchy)
                TopSpeedTextObj.SetActive(false);
        }
        else if(speedVal < 0.4f)
        {
            speedBarBG.color = speedBarBGColors[1];
            speedBarFill.color = speedBarColors[1];
            if(TopSpeedTextObj.activeInHierarchy)
                TopSpeedTextObj.SetActive(false);
        }
        else if(speedVal < 0.8f)
        {
            speedBarBG.color = speedBarBGColors[2];
            speedBarFill.color = speedBarColors[2];
            if(TopSpeedTextObj.activeInHierarchy)
                TopSpeedTextObj.SetActive(false);
        }
        else
        {
            speedBarBG.color = speedBarBGColors[3];
            speedBarFill.color = speedBarColors[3];
            if(!TopSpeedTextObj.activeInHierarchy)
                TopSpeedTextObj.SetActive(true);

            if(!isTopSpeedReachedOnce)
            {
                isTopSpeedReachedOnce = true;
                GameStatistics.Instance.LogIncreasingStat("STAT_TIMES_TOP_SPEED_REACHED", 1);
            }
        }
    }

    void GetDefaultControlUIPositions()
    {
        // The casts assume both objects are UI elements with RectTransforms.
        RectTransform accRect = (RectTransform)AcclerateButtonObj.transform;
        accXVal = accRect.anchoredPosition.x;
        RectTransform joyRect = (RectTransform)TouchJoystickObj.transform;
        joystickXval = joyRect.anchoredPosition.x;
    }

    /// <summary>
    /// First sets visibility by control type; any other control type leaves visibility unchanged.
    /// Then it anchors by hand type and changes only x. If accXVal is 150, right-handed anchors the
    /// button bottom-left at x 150, and left-handed anchors it bottom-right at -150; the joystick
    /// mirrors the same way.
    /// </summary>
    void InitControlTypeUI()
    {
        if(GameManager.Instance.ControlType == GameControlType.Accelerometer)
        {
            AcclerateButtonObj.SetActive(true);
            TouchJoystickObj.SetActive(false);
        }
        else if(GameManager.Instance.ControlType == GameControlType.Joystick)
        {
            AcclerateButtonObj.SetActive(true);
            TouchJoystickObj.SetActive(true);
        }
        else if(GameManager.Instance.ControlType == GameControlType.Controller)
        {
            AcclerateButtonObj.SetActive(false);
            TouchJoystickObj.SetActive(false);
        }

        if(GameManager.Instance.HandType == PlayerHandType.RightHanded)
        {
            RectTransform accRect = (RectTransform)AcclerateButtonObj.transform;
            Vector2 t = accRect.anchoredPosition;
            accRect.anchorMax = new Vector2(0f,0f);
            accRect.anchorMin = new Vector2(0f,0f);
            t.x =accXVal;
            accRect.anchoredPosition = t;

            RectTransform joyRect = (RectTransform)TouchJoystickObj.transform;
            Vector2 j = joyRect.anchoredPosition;
            joyRect.anchorMax = new Vector2(1f,0f);
            joyRect.anchorMin = new Vector2(1f,0f);
            j.x =joystickXval;
            joyRect.anchoredPosition = j;
        }
        else
        {
            RectTransform accRect = (RectTransform)AcclerateButtonObj.transform;
            Vector2 t = accRect.anchoredPosition;
            accRect.anchorMax = new Vector2(1f,0f);
            accRect.anchorMin = new Vector2(1f,0f);
            t.x =-accXVal;
            accRect.anchoredPosition = t;

            RectTransform joyRect = (RectTransform)TouchJoystickObj.transform;
            Vector2 j = joyRect.anchoredPosition;
            joyRect.anchorMax = new Vector2(0f,0f);
            joyRect.anchorMin = new Vector2(0f,0f);
            j.x =-joystickXval;
            joyRect.anchoredPosition = j;
        }
    }

    /// <summary>
    /// Sets the slider range from the combo fields and keeps the combo panel hidden until a second
    /// flip.
    /// </summary>
    void InitComboSlider()
    {
        ComboObj.SetActive(false);
        ComboSlider.minValue = comboSliderMinVal;
        ComboSlider.maxValue = comboSliderMaxVal;
    }

    /// <summary>
    /// ResetUI runs first, so each case only turns on what it needs. Each case also writes
    /// CurrentGame.currLevelObjText, which is shared beyond this HUD. Highscore clears that text
    /// and hides the objective banner and progress bar.
    /// </summary>
    void ChangeUIBasedOnGameType()
    {
        ResetUI();

        switch(CurrentGame.currentLevelData._gameType)
        {
            case GameType.Checkpoint:
                {
                    CurrentGame.currLevelObjText = VELTEREL_DR_Strings.CHECKPOINT_OBJECTIVE_TEXT;
                    ObjectiveText.text = CurrentGame.currLevelObjText;
                    ShowTimer();
                    ShowProgressBar();
                }
                break;
            case GameType.RTMRaceToFinish:
                {
                    CurrentGame.currLevelObjText = VELTEREL_DR_Strings.RACE_TO_FINISH;
                    ObjectiveText.text = CurrentGame.currLevelObjText;
                    ShowProgressBar();
                    HideTimer();
                }
                break;
            case GameType.Highscore:
                {
                    CurrentGame.currLevelObjText = string.Empty;
                    HideObjectiveBanner();
                    HideProgressBar();
                }
                break;

                case GameType.StarCollectRun:
                {
                    // Puts the level's star target into the objective text; the limited-crash case
                    // below uses the maximum respawn count the same way.
                    CurrentGame.currLevelObjText = string.Format( VELTEREL_DR_Strings.STAR_COLLECT_RUN_OBJECTIVE_TEXT, 
                            CurrentGame.currentLevelData._starsToCollect);
                    ObjectiveText.text = CurrentGame.currLevelObjText;
                    ShowProgressBar();
                    ShowTimer();
                }
                break;
            case GameType.LimitedCrashRun:
                {
                    CurrentGame.currLevelObjText = string.Format( VELTEREL_DR_Strings.LIMITED_RESPAWN_RUN_OBJECTIVE_TEXT, 
                        CurrentGame.currentLevelData._maxRespawns);
                    ObjectiveText.text = CurrentGame.currLevelObjText;
                    ShowProgressBar();
                    ShowTimer();
                }
                break;
        }
    }

    void ShowObjectiveBanner()
    {
        ObjectiveObj.SetActive(true);
    }

    void HideObjectiveBanner()
    {
        ObjectiveObj.SetActive(false);
    }

    /// <summary>
    /// Returns to the base state shared by all game types: no timer, no speed target, and the
    /// objective banner visible.
    /// </summary>
    void ResetUI()
    {
        HideTimer();
        HideSpeedTarget();
        ShowObjectiveBanner();
    }

    void ShowSpeedTarget()
    {
        TargetSpeedObj.SetActive(true);
        TargetSpeedSlider.value = CurrentGame.currentLevelData._speedZoneSpeedTarget;
    }

    void HideSpeedTarget()
    {
        TargetSpeedObj.SetActive(false);
    }

    /// <summary>
    /// Sets the flag that Update checks before calling UpdateTimer, and re-enables the hurry-up
    /// sound that HideTimer disabled.
    /// </summary>
    public void ShowTimer()
    {
        TimerObject.SetActive(true);
        isTimerActive = true;
        HurryUpTimerSFX.enabled = true;
    }

    /// <summary>
    /// Stops the sound before disabling its source, so a playing clip does not carry over.
    /// </summary>
    void HideTimer()
    {
        TimerObject.SetActive(false);
        isTimerActive = false;
        if(HurryUpTimerSFX.isPlaying)
            HurryUpTimerSFX.Stop();
        HurryUpTimerSFX.enabled = false;
    }

    /// <summary>
    /// joystick stuffs
    /// </summary>

    public void AccelerateDown()
    {
        // Each button handler raises either a down or an up event with its ButtonType, and
        // listeners rely on them arriving in pairs.
        if(buttonDown != null)
            buttonDown(ButtonType.Accelerate);
    }

    public void FlipDown()
    {
        if(buttonDown != null)
            buttonDown(ButtonType.Flip);
    }

    public void AcceleratorUp()
    {
        if(buttonUp != null)
            buttonUp(ButtonType.Accelerate);
    }

    public void BrakeUp()
    {
        if(buttonUp != null)
            buttonUp(ButtonType.Brake);
    }

    public void BrakeDown()
    {
        if(buttonDown != null)
            buttonDown(ButtonType.Brake);
    }

    public void FlipUp()
    {
        if(buttonUp != null)
            buttonUp(ButtonType.Flip);
    }

    public void RotateLeft()
    {
        if(buttonDown != null)
            buttonDown(ButtonType.Left);
    }

    public void RotateRight()
    {
        if(buttonDown != null)
            buttonDown(ButtonType.Right);
    }

    public void StopRotateLeft()
    {
        if(buttonUp != null)
            buttonUp(ButtonType.Left);
    }

    public void StopRotateRight()
    {
        if(buttonUp != null)
            buttonUp(ButtonType.Right);
    }

    /// <summary>
    /// Raises giveControlToUser again without rerunning the countdown.
    /// </summary>
    public void Caliberate()
    {
        if(giveControlToUser != null)
            giveControlToUser();
    }

    public void PauseGame()
    {
        GameManager.Instance.PauseGameWithMenu();
    }

    /// <summary>
    /// Treats a time scale of exactly 1 as running, and any other value as paused, which resumes.
    /// The HUD is hidden only through alpha; its interactability is not changed.
    /// </summary>
    public void PauseGameAndHideUI()
    {
        if(Time.timeScale == 1)
        {
            GameManager.Instance.PauseGameWithoutMenu();
            MainCG.alpha = 0f;
        }
        else
        {
            GameManager.Instance.ResumeGame();
            MainCG.alpha = 1f;
        }
    }
}
