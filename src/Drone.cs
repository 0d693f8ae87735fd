/*
 * Runs one drone object in one of three modes: the local player (Normal), a Showcase model, or a
 * multiplayer peer whose position is fed from elsewhere. Initialize or InitializeMultiplayerPeer
 * sets the mode, position, colliders, renderers, shadow, customization and headlight, then raises
 * static events so other systems can follow the drone or stream its position. Handlers registered
 * in OnEnable tie pause, resume, game end, accelerate/stop input and weather changes to the fan
 * sound, cached speed and death. Environment collisions go through Die, which delays the real
 * death slightly, raises droneDeath, shows a crash effect and returns the object to the pool, and
 * ResetToDefaults clears state for reuse.
 */
using LostPolygon.SwiftShadows;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Defines all behaviors for drone.
/// Drone can either operate in multiplayer mode playing as a peer or in local mode.
/// If this drone is peer, then simulate the information recieved from the RTM server and playback its position and other parameters 
/// in the game.
/// If this drone instance is the main player in the game, then handle all states for the drone like alive, accelerate, stopping, death, etc.
/// </summary>
public class Drone : MonoBehaviour, IResetToDefaults
{
    /// <summary>
    /// LocalPlayer is an alias with the same value as Normal, so every check against Normal also
    /// matches LocalPlayer.
    /// </summary>
    public enum DroneMode { Normal, Showcase, MultiplayerPeer, LocalPlayer = Normal }
    /// <summary>
    /// World z distance that CheckForResetOrigin watches; once the drone passes it,
    /// GameManager.ResetOrigins is called.
    /// </summary>
    const float OriginResetAfterZVal = 75000f;

    #region events
    /// <summary>
    /// Static events shared by every drone; each raise below is guarded by a null check because a
    /// delegate with no subscribers is null.
    /// </summary>
    public static event System.Action droneDeath;
    public static event System.Action<Drone, DroneMode, bool> droneSpawned;
    public static event System.Action<Drone, Color> droneLightChangeColor;
    public static event System.Action<Drone, DroneLightsData.LightType> droneSwitchOnLightType;
    public static event System.Action<Drone> droneSpawnMultiplayerPeer;
    public static event System.Action<Drone> droneStartReadingPosFromRTMValues;
    public static event System.Action<Drone> droneStartSendingPosOverRTMValues;
    public static event System.Action<GameObject> rtmP2Obj;
    public static event System.Action<Drone> droneRespawnStart;
    public static event System.Action<Drone> droneRespawnComplete;
    #endregion

    #region game logic
    /// <summary>
    /// The same nine handlers are removed in OnDisable, so a disabled drone stops reacting to game,
    /// input and weather events.
    /// </summary>
    private void OnEnable()
    {
        GameManager.pauseGame += GameManager_pauseGame;
        GameManager.resumeGame += GameManager_resumeGame;
        GameManager.gameFinished += GameManager_gameFinished;
        UIMainGame.giveControlToUser += UIMainGame_giveControlToUser;
        ScoringSystem.RTM_GameEnded += ScoringSystem_RTM_GameEnded;
        DroneController.droneAccelerating += DroneController_droneAccelerating;
        DroneController.droneStopping += DroneController_droneStopping;
        ScoringSystem.GameSessionEnded += ScoringSystem_GameSessionEnded;
        EnvironmentGenerator.onWeatherChange += EnvironmentGenerator_onWeatherChange;
    }

    private void OnDisable()
    {
        GameManager.pauseGame -= GameManager_pauseGame;
        GameManager.resumeGame -= GameManager_resumeGame;
        GameManager.gameFinished -= GameManager_gameFinished;
        UIMainGame.giveControlToUser -= UIMainGame_giveControlToUser;
        ScoringSystem.RTM_GameEnded -= ScoringSystem_RTM_GameEnded;
        DroneController.droneAccelerating -= DroneController_droneAccelerating;
        DroneController.droneStopping -= DroneController_droneStopping;
        ScoringSystem.GameSessionEnded -= ScoringSystem_GameSessionEnded;
        EnvironmentGenerator.onWeatherChange -= EnvironmentGenerator_onWeatherChange;
    }

    private void EnvironmentGenerator_onWeatherChange()
    {
        CheckForHeadlight();
    }

    private void ScoringSystem_GameSessionEnded()
    {
        fanSFX.Stop();
    }

    private void DroneController_droneStopping()
    {
        // Ramps the fan pitch from its current value back to 1 over 0.7 seconds.
        LeanTween.value(gameObject, (float val) =>
        {
            fanSFX.pitch = val;
        }, fanSFX.pitch, 1f, .7f);
    }

    private void DroneController_droneAccelerating()
    {
        // LeanTween.cancel stops every tween on this game object, including a running MoveToXIn
        // move, before the pitch is ramped to 1.5.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, (float val) =>
        {
            fanSFX.pitch = val;
        }, fanSFX.pitch, 1.5f, .7f);
    }

    private void ScoringSystem_RTM_GameEnded()
    {
        // Runs in every mode; Die returns at once if the drone is already dead.
        Die();
    }

    private void UIMainGame_giveControlToUser()
    {
        // Only peers react: subscribers start reading this drone's position and receive its game
        // object.
        if(_droneMode == DroneMode.MultiplayerPeer)
        {
            if (droneStartReadingPosFromRTMValues != null)
                droneStartReadingPosFromRTMValues(this);

            if (rtmP2Obj != null)
                rtmP2Obj(gameObject);
        }
    }

    private void GameManager_gameFinished()
    {
        if (_droneMode == DroneMode.Normal)
        {
            // Colliders go off before Die so the finished drone cannot hit anything else while its
            // death is pending.
            DisableAllColliders();
            Die();
        }
    }

    private void GameManager_resumeGame()
    {
        // Skipped in RTMRaceToFinish, so in that mode the drone never enters the paused state and
        // the fan keeps playing.
        if (_droneMode == DroneMode.Normal && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
        {
            _isPaused = false;
            velMagBeforePause = 0f;
            fanSFX.Play();
        }
    }

    private void GameManager_pauseGame()
    {
        if (_droneMode == DroneMode.Normal && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
        {
            _isPaused = true;

            // Caches the forward (local z) velocity so GetSpeed can report it while paused.
            Vector3 relVelocity = transform.InverseTransformDirection(rb.velocity);
            velMagBeforePause = relVelocity.z;

            fanSFX.Stop();
        }
    }

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Caches the rigidbody and component lists once per object; later Initialize calls reuse
        // them.
        FetchRendsAndCols();
    }

    private void FetchRendsAndCols()
    {
        // Clearing first means any Inspector entries are replaced and repeat calls do not
        // duplicate items.
        rends.Clear();
        Cols.Clear();

        var rs = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < rs.Length; i++)
            rends.Add(rs[i]);

        var cs = GetComponentsInChildren<Collider>();
        for (int i = 0; i < cs.Length; i++)
        {
            // Only Player-tagged colliders are switched by Enable/DisableAllColliders; the
            // CheckpointCollider-tagged one is kept apart so it can be switched on its own, and if
            // several carry that tag the last one found is kept.
            if (cs[i].CompareTag("Player"))
                Cols.Add(cs[i]);
            else if (cs[i].CompareTag("CheckpointCollider"))
                checkpointCollider = cs[i];
        }

        // The nameplate's CanvasGroup alpha is set alongside the renderers, so hiding the drone
        // also hides its nameplate.
        nameplateCG = GetComponentInChildren<CanvasGroup>();
    }

    /// <summary>
    /// Does nothing unless mode is MultiplayerPeer. A peer has its Player and checkpoint colliders
    /// off, shows the cached opponent icon or falls back to the guest icon, and keeps its previous
    /// customization when dcd is null.
    /// </summary>
    public void InitializeMultiplayerPeer(DroneMode mode, Vector3 pos, DroneCustomizationData dcd)
    {
        if(mode == DroneMode.MultiplayerPeer)
        {
            DisableAllColliders();
            DisableCheckpointCollider();
            EnableAllRenderers();

            _droneMode = mode;

            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            transform.localPosition = pos;

            _alive = true;

            rtmPlayerIcon.enabled = true;
            if (VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2IconCache != null)
                rtmPlayerIcon.sprite = VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2IconCache;
            else
                rtmPlayerIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("GuestIcon");

            if (dcd != null)
                SetDroneCustomizationData(dcd);

            if (droneSpawnMultiplayerPeer != null)
                droneSpawnMultiplayerPeer(this);
            
            fanSFX.Play();
            
            SetShadowParams(25f, 25f, 2.5f);
            // Turns the headlight off here, because CheckForHeadlight only enables it in Normal
            // mode.
            CheckForHeadlight();
        }
    }

    /// <summary>
    /// Ignores MultiplayerPeer. Stats and customization are both looked up by the game object's
    /// name.
    /// </summary>
    public void Initialize (DroneMode mode, Vector3 pos, bool isRespawn = false)
    {
        if (mode != DroneMode.MultiplayerPeer)
        {
            GetDroneParams();

            _droneMode = mode;

            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            transform.localPosition = pos;

            if (_droneMode == DroneMode.Normal)
            {
                if (isRespawn)
                {
                    // On respawn the blink coroutine leaves the Player colliders off and toggles
                    // the renderers, instead of enabling them here.
                    StartCoroutine(RespawnTempInvincible());
                }
                else
                {
                    EnableAllColliders();
                    EnableAllRenderers();
                    EnableCheckpointCollider();
                }
                // Polls the z position for the origin reset for as long as this coroutine keeps
                // running.
                StartCoroutine(CheckForResetOrigin());

                _alive = true;
                // The camera follows only a Normal drone.
                CameraFollow.target = gameObject.transform;
                fanSFX.Play();

                // In a race, subscribers start sending this drone's position.
                if (CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish && droneStartSendingPosOverRTMValues != null)
                    droneStartSendingPosOverRTMValues(this);
                
                SetShadowParams(80f, 80f, 4f);
            }

            if (_droneMode == DroneMode.Showcase)
            {
                EnableAllRenderers();
                fanSFX.Stop();
                SetShadowParams(5.5f, 5.5f, 1.2f);
            }

            SetDroneCustomizationData(VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(gameObject.name));
            CheckForHeadlight();

            if (droneSpawned != null)
                droneSpawned(this, mode, isRespawn);
        }
    }

    /// <summary>
    /// Sets the projected shadow's size: the player uses 80/80/4, a peer 25/25/2.5 and a showcase
    /// model 5.5/5.5/1.2, always with no fade.
    /// </summary>
    private void SetShadowParams(float projDist, float endScaleDist, float endScale)
    {
        shadowDown.ProjectionDistance = projDist;
        shadowDown.SizeScaleEndDistance = endScaleDist;
        shadowDown.SizeEndScale = endScale;
        shadowDown.FadeDistance = 0f;
    }

    private void GetDroneParams()
    {
        DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(gameObject.name);
        _power = dd._power;
        _handling = dd._handling;
        _aerodynamics = dd._aerodynamics;
    }

    /// <summary>
    /// In Normal mode the headlight turns on only at Night; for any weather other than Sun, Fog or
    /// Night it is left as it was. Every other mode forces it off.
    /// </summary>
    private void CheckForHeadlight()
    {
        if(_droneMode == DroneMode.Normal)
        {
            // Sun and Fog both switch the headlight off.
            if(VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance._currentWeatherType == WeatherType.Sun || 
                VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance._currentWeatherType == WeatherType.Fog)
            {
                headLight.enabled = false;
                return;
            }

            if(VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance._currentWeatherType == WeatherType.Night)
            {
                headLight.enabled = true;
                return;
            }
        }
        else
        {
            headLight.enabled = false;
        }
    }

    /// <summary>
    /// Infinite loop; it ends only when the coroutine is stopped, for example when the game object
    /// is deactivated.
    /// </summary>
    private IEnumerator CheckForResetOrigin()
    {
        while(true)
        {
            yield return new WaitForSeconds(2f);

            if (transform.position.z > OriginResetAfterZVal)
                VELTEREL_DR_Singleton<GameManager>.Instance.ResetOrigins();
        }
    }

    /// <summary>
    /// Waiting for end of frame lets the rest of Initialize, including the droneSpawned event,
    /// finish before droneRespawnStart is raised.
    /// </summary>
    private IEnumerator RespawnTempInvincible()
    {
        yield return new WaitForEndOfFrame();

        if (droneRespawnStart != null)
            droneRespawnStart(this);

        isRespawning = true;
        DisableAllColliders();
        int blinks = 0;
        int maxBlinks = 7;

        if (CurrentGame.currentLevelData._gameType == GameType.Highscore)
            maxBlinks = 15;
        // blinks runs from 0 to maxBlinks inclusive, so 8 cycles of 0.4 seconds (3.2 s) normally,
        // or 16 cycles (6.4 s) in Highscore, with colliders off throughout.
        while (blinks <= maxBlinks)
        {
            yield return new WaitForSeconds(.2f);
            DisableAllRenderers();
            yield return new WaitForSeconds(.2f);
            EnableAllRenderers();
            blinks++;
        }

        // Colliders stay off if the game ended during the blinking, so the drone cannot crash
        // after the finish.
        if (!VELTEREL_DR_Singleton<GameManager>.Instance.isGameEnded)
            EnableAllColliders();

        isRespawning = false;
        if (droneRespawnComplete != null)
            droneRespawnComplete(this);
    }

    /// <summary>
    /// Eases the drone to a world x over secs seconds; cancelling first also stops any fan pitch
    /// tween on this object.
    /// </summary>
    public void MoveToXIn(float xpos, float secs)
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveX(gameObject, xpos, secs).setEase(LeanTweenType.easeOutCubic);
    }
    #endregion

    #region physics logic
    private bool _isPaused;
    private float velMagBeforePause;
   
    public Rigidbody rb;
    RaycastHit rayHitDown;

    public DroneMode _droneMode = DroneMode.Normal;
    private DroneCustomizationData currSessionDCD;
    public DroneCustomizationData CurrSessionDCD { get { return currSessionDCD; } }

    /// <summary>
    /// Counts Die calls since the last death. If Die runs twice before the delay ends, two
    /// coroutines start: the first sees 2, resets it to 0 and calls DieFinally, and the second sees
    /// 0 and does nothing.
    /// </summary>
    private int sameFrameDeathRequests;
    private bool _alive;
    private int _power;
    private int _handling;
    private int _aerodynamics;

    public LostPolygon.SwiftShadows.SwiftShadow shadowDown;

    public int Power { get { return _power; } set { _power = value; } }

    public int Handling { get { return _handling; } set { _handling = value; } }

    public int Aerodynamics { get { return _aerodynamics; } set { _aerodynamics = value; } }

    public bool IsAlive { get { return _alive; } }

    /// <summary>
    /// Returns forward speed in the drone's own frame: facing +z and moving at (0, 0, 30) gives 30,
    /// and moving backwards gives a negative value. While paused it returns the value captured by
    /// the pause handler.
    /// </summary>
    public float GetSpeed()
    {
        if (!_isPaused)
        {
            Vector3 relVelocity = transform.InverseTransformDirection(rb.velocity);
            return relVelocity.z;
        }
        else
            return velMagBeforePause;
    }

    /// <summary>
    /// Gets speed even if the game is paused
    /// </summary>
    public float GetAbsoluteSpeed()
    {
        Vector3 relVelocity = transform.InverseTransformDirection(rb.velocity);
        return relVelocity.z;
    }

    /// <summary>
    /// Only environment blocks and boundaries kill the drone; the first contact point is kept for
    /// the crash indicator.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag(Tags.GetTagFor(Tags.GameTags.EnvBlock))
            || col.gameObject.CompareTag(Tags.GetTagFor(Tags.GameTags.EnvBoundary)))
        {
            droneCollisionPos = col.contacts[0].point;
            Die();
            VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip("Crash");
        }
    }

    /// <summary>
    /// Triggers matter only while respawning: touching a boundary then moves the drone back to the
    /// respawn lane.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (isRespawning)
        {
            if (col.CompareTag(Tags.GetTagFor(Tags.GameTags.EnvBoundary)))
            {
                ResetDronesXYPos();
            }
        }
    }

    /// <summary>
    /// Keeps z, sets x to GameManager's respawn x and fixes height at 75.
    /// </summary>
    private void ResetDronesXYPos()
    {
        Vector3 newPos = transform.position;
        newPos.x = VELTEREL_DR_Singleton<GameManager>.Instance.RespawnXPos;
        newPos.y = 75f;
        transform.position = newPos;
    }
    #endregion

    #region destroy

    /// <summary>
    /// Last recorded crash point; deaths with no collision, such as game end, reuse the previous
    /// value or the default zero vector.
    /// </summary>
    Vector3 droneCollisionPos;

    /// <summary>
    /// Disabling colliders at once stops further collisions from adding more death requests while
    /// the real death is deferred.
    /// </summary>
    private void Die()
    {
        if (!_alive)
            return;
        sameFrameDeathRequests++;
        DisableAllColliders();
        StartCoroutine(DieAfterSometime());
    }

    /// <summary>
    /// Raises droneDeath, schedules the return to the pool in half a second, and places a pooled
    /// crash indicator at droneCollisionPos before marking the drone dead.
    /// </summary>
    private void DieFinally()
    {
        if (droneDeath != null)
            droneDeath();

        StartCoroutine(ReturnDroneToPool());

        FXDroneCrashIndicator fxdci = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.FX, "FX_DroneCrashIndicator").GetComponent<FXDroneCrashIndicator>();
        fxdci.Initialize(droneCollisionPos);
        
        _alive = false;
        fanSFX.Stop();
    }

    IEnumerator DieAfterSometime()
    {
        yield return new WaitForEndOfFrame();

        // Waits a random 0.05–0.15 seconds after the end of the frame before deciding whether to
        // die.
        yield return new WaitForSeconds(Random.Range(.05f, .15f));

        if (sameFrameDeathRequests > 0)
        {
            sameFrameDeathRequests = 0;
            DieFinally();
        }
    }

    #endregion destroy

    #region visiblity logic

    /// <summary>
    /// paintableRenderers receive the paint colour; rends are the renderers hidden and shown for
    /// visibility and blinking.
    /// </summary>
    public List<Renderer> paintableRenderers = new List<Renderer>();
    public List<Renderer> rends = new List<Renderer>();
    public AudioSource fanSFX;
    public Light headLight;

    private Collider checkpointCollider;

    /// <summary>
    /// Contains the texts for nameplates.
    /// </summary>
    public Text nameplateText;

    /// <summary>
    /// only has the icon of the P2 drone
    /// </summary>
    public Image rtmPlayerIcon;

    /// <summary>
    /// This reference is used to show and hide the nameplate after fading
    /// </summary>
    private CanvasGroup nameplateCG;

    /// <summary>
    /// Contains the cols that are only tagged Player
    /// </summary>
    private List<Collider> Cols = new List<Collider>();

    public bool isRespawning;

    void EnableAllRenderers()
    {
        for (int i = 0; i < rends.Count; i++)
            rends[i].enabled = true;

        nameplateCG.alpha = 1f;
    }

    void DisableAllRenderers()
    {
        for (int i = 0; i < rends.Count; i++)
            rends[i].enabled = false;

        nameplateCG.alpha = 0f;
    }

    void EnableAllColliders()
    {
        for (int i = 0; i < Cols.Count; i++)
            Cols[i].enabled = true;
    }

    void DisableAllColliders()
    {
        for (int i = 0; i < Cols.Count; i++)
            Cols[i].enabled = false;
    }

    void EnableCheckpointCollider()
    {
        checkpointCollider.enabled = true;
    }

    void DisableCheckpointCollider()
    {
        checkpointCollider.enabled = false;
    }

    void SetDroneColor(Color c)
    {
        for (int i = 0; i < paintableRenderers.Count; i++)
        {
            // Renderer.materials returns per-renderer material instances, so the colour change
            // affects only this drone.
            Material[] mats = paintableRenderers[i].materials;
            for (int j = 0; j < mats.Length; j++)
                mats[j].color = c;
        }
    }

    /// <summary>
    /// Announces the active light type and, when that light uses a single colour, also announces
    /// its colour parsed from hex. The dictionary lookup throws if activeType has no entry.
    /// </summary>
    void SetLightsData(DroneLightsData.LightType activeType, Dictionary<DroneLightsData.LightType, DroneLightsData> dlddict)
    {
        if (droneSwitchOnLightType != null)
            droneSwitchOnLightType(this, activeType);

        if(dlddict[activeType]._lightColType == DroneLightsData.LightColorType.Single)
        {
            if (droneLightChangeColor != null)
                droneLightChangeColor(this, VELTEREL_Utilities.hexToColor(dlddict[activeType]._lightColorHex));
        }
    }

    void SetNamePlateData(DroneNamePlateData dnpd)
    {
        nameplateText.text = dnpd._nameText;
    }

    /// <summary>
    /// Marks the active light as bought on the passed object itself and keeps that same object as
    /// the session data exposed by CurrSessionDCD.
    /// </summary>
    public void SetDroneCustomizationData(DroneCustomizationData dcd)
    {
        SetDroneColor(VELTEREL_Utilities.hexToColor(dcd.paintData._paintColorHex));
        SetLightsData(dcd.activeLightType, dcd.lightsData);
        SetNamePlateData(dcd.namePlateData);
        dcd.lightsData[dcd.activeLightType]._isBought = true;
        currSessionDCD = dcd;
    }

    public Vector3 GetNameplateCameraPos()
    {
        // Fixed offset from the drone, used to frame the nameplate camera.
        return new Vector3(0f, 1f, -4f);
    }

    IEnumerator ReturnDroneToPool()
    {
        yield return new WaitForSeconds(0.5f);
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }
    #endregion visibility logic

    public float GetAcceleration()
    {
        // Power/10 and Power/2 are integer divisions: with Power 25, (2² + 60 + 12) × 33 = 76 × 33
        // = 2508.
        return (Mathf.Pow(Power / 10, 2) + 60f + Power / 2) * 33f;
    }

    /// <summary>
    /// Clears flags, mode, icon and fan state for reuse from the pool; colliders, renderers and
    /// position are left for the next Initialize to set.
    /// </summary>
    public void ResetToDefaults()
    {
        _isPaused = false;
        isRespawning = false;
        _alive = false;
        velMagBeforePause = 0f;

        _droneMode = DroneMode.Normal;
        rtmPlayerIcon.enabled = false;

        fanSFX.Stop();
        fanSFX.pitch = 1f;
    }
}
