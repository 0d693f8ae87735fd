/*
 * Runs a two-player real-time drone race session over the RTM room API. Init subscribes to room,
 * invitation and game events, and every message goes out and comes in as UTF-8 text of the form
 * "<RTMDataType as int>|<JSON payload>". When peers connect, each side sends its player data,
 * waits two seconds and broadcasts the host id it picked. The host then generates and sends the
 * level map, the other side answers that it is ready to load, and two coroutines poll shared ready
 * flags before raising the static events the game listens to. ResetSessionData clears those flags
 * and stops every coroutine here, so it runs on room creation, on peer departure, on leaving and
 * on rematch.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Newtonsoft.Json;
/// <summary>
/// Profile snapshot that each peer sends as JSON in PlayerData and PlayerDataUpdate messages; the
/// receiver keeps a copy in _p2dataCache.
/// </summary>
[Serializable]
public class VELTEREL_DR_MP_PlayerData
{
    /// <summary>
    /// The sender fills this with rtmVersionCode.
    /// </summary>
    public int _playerRTMVersion;
    /// <summary>
    /// Holds the sender's room participant id, not its account player id; GetPlayerData maps one to
    /// the other.
    /// </summary>
    public string _pid;
    public string _playerName;
    public int _playerXPLevel;
    public string _currDroneName;
    public DroneCustomizationData _dcd;
    public int _playerCurrentCash;
    public int _playerCurrBatteryCharges;
    public RTMProfileData _rtmProfileData;

    public VELTEREL_DR_MP_PlayerData() { }

    // Copy Constructor
    public VELTEREL_DR_MP_PlayerData(VELTEREL_DR_MP_PlayerData pdata)
    {
        // Copies field by field; fields that hold objects are assigned as they are rather than
        // rebuilt.
        _playerRTMVersion = pdata._playerRTMVersion;
        _pid = pdata._pid;
        _playerName = pdata._playerName;
        _playerXPLevel = pdata._playerXPLevel;
        _currDroneName = pdata._currDroneName;
        _dcd = pdata._dcd;
        _playerCurrentCash = pdata._playerCurrentCash;
        _playerCurrBatteryCharges = pdata._playerCurrBatteryCharges;
        _rtmProfileData = pdata._rtmProfileData;
    }
}
/// <summary>
/// Position and rotation of one named transform, exchanged as JSON for the updateRTMTransformData
/// event. Only _pos and _quat are serialized, through [JsonProperty]; the Unity-typed properties
/// are marked [JsonIgnore], so only the serializable wrappers go over the wire.
/// </summary>
[Serializable]
public class VELTEREL_DR_MP_TransformData
{
    public string _transformName;
    public int _packetNumber;

    [JsonProperty]
    Vector3Serializable _pos;
    [JsonProperty]
    QuaternionSerializable _quat;

    public VELTEREL_DR_MP_TransformData() { }

    [JsonIgnore]
    public Vector3 PositionVector
    {
        get
        {
            // A packet without a position deserializes with _pos null, which reads as the origin
            // instead of failing the cast.
            if (_pos == null) return Vector3.zero;
            return (Vector3)_pos;
        }

        set
        {
            _pos = (Vector3Serializable)value;
        }
    }

    [JsonIgnore]
    public Quaternion RotationQuaternion
    {
        get
        {
            // A missing rotation reads as no rotation.
            if (_quat == null) return Quaternion.identity;
            return (Quaternion)_quat;
        }
        set
        {
            _quat = (QuaternionSerializable)value;
        }
    }
}

/// <summary>
/// Singleton that owns the match session. Its flags are read by coroutines started on this
/// MonoBehaviour, which is why StopAllCoroutines is the reset for all of them.
/// </summary>
public class VELTEREL_DR_MultiplayerManager : VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>, IInitCallBack
{
    [HideInInspector]
    public DroneData.DroneClass CurrentSelectedDroneClass;

    /// <summary>
    /// Added to the drone class code to form the matchmaking variant; for example, class B gives 2
    /// + 25 = 27. GetPlayerData also sends this value to the peer.
    /// </summary>
    public const int rtmVersionCode = 25;

    /// <summary>
    /// The events are static, so listeners subscribe without a reference to the singleton; each is
    /// checked for null before it is raised.
    /// </summary>
    public static event Action opponentPlayerLeftRoom;
    public static event Action rtmGameVoid;
    public static event Action localPlayerDisconnected;
    public static event Action allPlayersReadyToStartTheGame;
    public static event Action allPlayerReadyToLoadLevel;
    public static event Action p2StartedGame;
    public static event Action<VELTEREL_DR_MP_TransformData> updateRTMTransformData;
    public static event Action<string, float> playerFinishedRaceWithTime;
    public static event Action opponentRematchRequest;
    public static event Action onPlayerDataUpdate;
    public static event Action onLeaveRTMRoom;

    /// <summary>
    /// Separates the numeric message type from the JSON payload; receivers read part 0 as the type
    /// and part 1 as the payload.
    /// </summary>
    public const string DATA_SEP = "|";

    /// <summary>
    /// Set only when a received host id matches the local participant id; ResetSessionData clears
    /// it.
    /// </summary>
    [HideInInspector]
    public bool _isHost;
    [HideInInspector]
    public bool _p2Connected;

    /// <summary>
    /// Account player id, stored on sign-in and used to find the local participant in the room.
    /// </summary>
    string _yourPlayerID;

    /// <summary>
    /// Seeded from the saved RTM profile data in Init and kept in step with win and loss stat
    /// updates.
    /// </summary>
    int _currentWinStreak = 0;

    [HideInInspector]
    public VELTEREL_DR_MP_PlayerData _p2dataCache;
    [HideInInspector]
    public Sprite _p2IconCache;
    [HideInInspector]
    public GP_Participant _p2Particicpant;

    /// <summary>
    /// p1/isP1 describe the local player and p2/isP2 the opponent. The load-level pair gates
    /// allPlayerReadyToLoadLevel and the start pair gates allPlayersReadyToStartTheGame.
    /// </summary>
    bool p1ReadyToLoadLevel;
    bool p2ReadyToLoadLevel;
    bool isP1Ready;
    bool isP2Ready;

    /// <summary>
    /// True from peer connection until the next reset; while it is true, incoming invitations are
    /// ignored.
    /// </summary>
    bool isRTMGameInProgress = false;
    /// <summary>
    /// Set when the opponent reports a successful start; a peer that leaves before that voids the
    /// game.
    /// </summary>
    bool p2StartSuccess = false;

    /// <summary>
    /// Maps each drone class to the code FindMatch adds to rtmVersionCode, so the variant differs
    /// by class.
    /// </summary>
    Dictionary<DroneData.DroneClass, int> rtmVariantCode = new Dictionary<DroneData.DroneClass, int>()
    {
        {DroneData.DroneClass.C, 1 },
        {DroneData.DroneClass.B, 2 },
        {DroneData.DroneClass.A, 3 },
        {DroneData.DroneClass.S, 4 }
    };

    void OnApplicationPause(bool isPaused)
    {
    }

    #region Init

    /// <summary>
    /// Wires room, invitation, connection and game events to the handlers below, loads the saved
    /// win streak, then invokes the callback and unregisters from the splash screen.
    /// </summary>
    public void Init(System.Action callBack)
    {
        GooglePlayInvitationManager.ActionInvitationReceived += GooglePlayInvitationManager_ActionInvitationReceived;
        GooglePlayInvitationManager.ActionInvitationAccepted += GooglePlayInvitationManager_ActionInvitationAccepted;
        GooglePlayRTM.ActionInvitationBoxUIClosed += GooglePlayInvitationManager_ActionInvitationInboxClosed;
        GooglePlayConnection.ActionPlayerConnected += GooglePlayConnection_ActionPlayerConnected;
        GooglePlayRTM.ActionPeerInvitedToRoom += OnPeerInvitedToRoom;
        GooglePlayRTM.ActionJoinedRoom += OnJoinedRoom;
        GooglePlayRTM.ActionRoomCreated += OnRoomCreated;
        GooglePlayRTM.ActionDataRecieved += OnRTMDataReceived;
        GooglePlayRTM.ActionPeerLeft += OnPeerLeftRoom;
        GooglePlayRTM.ActionLeftRoom += OnLocalPlayerLeftRoom;
        GooglePlayRTM.ActionPeersConnected += OnPeersConnected;
        GameManager.onRTMLocalPlayerReady += GameManager_onRTMLocalPlayerReady;
        GameStatistics.gameStatUpdated += GameStatistics_gameStatUpdated;
        LoadRTMProfileData();
        callBack.Invoke();
        UISplashScreen.UnRegisterSingleton(gameObject);
    }

    private void OnPeerInvitedToRoom(string[] data)
    {
        Debug.Log("<color=red>" + data + "</color>");
    }

    private void OnJoinedRoom(GP_GamesStatusCodes data)
    {
    }

    #region Invitation handlers

    void GooglePlayInvitationManager_ActionInvitationInboxClosed(AndroidActivityResult res)
    {
        // RESULT_OK means the inbox closed normally, and the result then says whether the
        // invitation went out; any other code is shown as raw text.
        if (res.code == AN_ActivityResultCode.RESULT_OK)
        {
            if (res.IsSucceeded)
                VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.INVITATION_SENT, UISystem.NotificationLocation.Top);
            else if (res.IsFailed)
                VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification("<color=red>" + VELTEREL_DR_Strings.INVITATION_FAILED + "</color>", UISystem.NotificationLocation.Top);
        }
        else
            VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(String.Empty + res.code.ToString(), UISystem.NotificationLocation.Top);
    }

    #endregion

    private void OnLocalPlayerLeftRoom(GP_RTM_Result res)
    {
        // Only forwards the local leave to listeners; session flags are reset by LeaveMPRoom or by
        // the peer-left handler.
        if (localPlayerDisconnected != null)
            localPlayerDisconnected();
    }

    void OnPeersConnected(string[] data)
    {
        ProcessPeerConnected();
    }

    void OnPeerLeftRoom(string[] data)
    {
        // Checked before ResetSessionData, which clears p2StartSuccess. Leaving before the
        // opponent confirmed its start voids the game; leaving after that is a normal departure.
        if ((!p2StartSuccess) && (rtmGameVoid != null)) rtmGameVoid();
        _p2Connected = false;
        ResetSessionData();
        if (opponentPlayerLeftRoom != null)
            opponentPlayerLeftRoom();
        VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.OPPONENT_LEFT, UISystem.NotificationLocation.Top);
    }

    void GooglePlayConnection_ActionPlayerConnected()
    {
        // The account id is kept because room messages carry participant ids, and the host check
        // must map between the two.
        _yourPlayerID = GooglePlayManager.Instance.player.playerId;
        GooglePlayInvitationManager.Instance.RegisterInvitationListener();
        // Writes the id into the saved profile so that it travels with GetPlayerData.
        RTMProfileData myProfileData = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetRTMProfileData();
        myProfileData.userID = _yourPlayerID;
        VELTEREL_DR_Singleton<GameDataManager>.Instance.SetRTMProfileData(myProfileData);
        Debug.Log("_yourplayerid: " + _yourPlayerID);
    }

    void GooglePlayInvitationManager_ActionInvitationAccepted(GP_Invite invite)
    {
        // 0 for RTM || 1 for Turn Based
        Debug.Log("<color=green>*** Invitation Accepted ***</color>");
        // Only real-time invitations are handled; any other type returns before the notification.
        if (!invite.InvitationType.Equals(GP_InvitationType.TYPE_REAL_TIME))
            return;

        VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.INVITATION_ACCEPTED, UISystem.NotificationLocation.Top);

        try
        {
            // A failed acceptance is reported as a notification instead of propagating out of the
            // event.
            GooglePlayRTM.Instance.AcceptInvitation(invite.Id);
        }
        catch
        {
            VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.INVITATION_FAILED, UISystem.NotificationLocation.Top);
        }
    }

    void GooglePlayInvitationManager_ActionInvitationReceived(GP_Invite invite)
    {
        Debug.Log("Inivation recieved: " + invite.Id);
        // Invitations that arrive during a session are logged and dropped without a prompt.
        if (isRTMGameInProgress) return;
        GameObject inviteRecievedPopup = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_ConfirmMenu");
        inviteRecievedPopup.GetComponent<UIPopUpHelper>().Initialize(
           string.Format(VELTEREL_DR_Strings.USER_HAS_CHALLENGED_YOU_FOR_A_GAME, invite.Participant.DisplayName),
           VELTEREL_DR_Strings.CHALLENGE_RECEIVED,
           (bool isSuccess) =>
           {
               if (isSuccess)
               {
                   // The class is read before leaving the room, because the host generates its map
                   // from CurrentSelectedDroneClass once the invited room connects.
                   CurrentSelectedDroneClass = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneCommonDataForDrone(CurrentGame.currSelectedDrone)._class;
                   try
                   {
                       // Leaving first resets the session state and exits any current room before
                       // the invitation is accepted.
                       LeaveMPRoom();
                       GooglePlayRTM.Instance.AcceptInvitation(invite.Id);
                   }
                   catch
                   {
                       VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.INVITATION_FAILED, UISystem.NotificationLocation.Top);
                   }
                   // Runs even when acceptance threw, after the failure notification.
                   VELTEREL_DR_Singleton<GameManager>.Instance.OpenMPRoomFromInviteAccept();
               }
               else
               {
                   GooglePlayRTM.Instance.DeclineInvitation(invite.Id);
               }
           });
    }

    void OnRoomCreated(GP_GamesStatusCodes code)
    {
        // Clears flags left over from any earlier room.
        ResetSessionData();
    }

    void OnRTMDataReceived(GP_RTM_Network_Package package)
    {
        try
        {
            // Data recieved from one of the participants
            string recievedData = VELTEREL_Utilities.ConvertToStringUTF8(package.buffer);
            // StringSplitOptions.None keeps empty parts, so index 1 exists whenever a separator is
            // present.
            string[] splitData = recievedData.Split(new string[] { DATA_SEP }, System.StringSplitOptions.None);
            ProcessRecievedData(splitData, package);
        }
        catch (Exception e)
        {
            // Any parse or handler failure, such as a non-numeric type field, shows its message
            // and stack trace in a popup instead of escaping the callback.
            VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(e.Message + "\n" + e.StackTrace, string.Empty);
        }
    }

    #endregion

    /// <summary>
    /// Restarting instead of stacking keeps a second peers-connected event from broadcasting the
    /// host twice or running the ready waits twice: every coroutine here belongs to that sequence.
    /// </summary>
    private void ProcessPeerConnected()
    {
        StopAllCoroutines();

        StartCoroutine(OnPeersConnectedProcess());
    }

    IEnumerator OnPeersConnectedProcess()
    {
        // Marks the session as busy, so incoming invitations are dropped from here on.
        isRTMGameInProgress = true;
        _p2Connected = true;

        // Each side sends its own profile; the peer's copy arrives through ProcessRecievedData as
        // PlayerData.
        SendPlayerDataToOthers();

        // Both waits run beside this coroutine and poll the flags that the message handlers set.
        StartCoroutine(WaitTillBothPlayersAreReadyToStartGame());
        StartCoroutine(WaitTillBothPlayersAreReadyToLoadLevel());

        // Both peers compute the choice from the room's participant list, so with the same list
        // the id each one broadcasts names the same host.
        string hostID = DecideOnAHost();

        Debug.Log("Host id: " + hostID);

        // The host id goes out two seconds after the player data, and the ten-second load wait is
        // already counting during this pause.
        yield return new WaitForSeconds(2f);

        string hostDeciderData = string.Format("{0}{1}{2}", (int)RTMDataType.HostDeciderData, DATA_SEP, hostID);
        byte[] hostDataBytes = VELTEREL_Utilities.ConvertToBytesUTF8(hostDeciderData);
        RTM_SendDataToAll(hostDataBytes, RTMDataSendType.RELIABLE); // send host to everyone
    }

    void ProcessRecievedData(string[] splitData, object otherData)
    {
        GP_RTM_Network_Package package = (GP_RTM_Network_Package)otherData;
        // Part 0 is parsed as the message type; a value that is not a number throws, and
        // OnRTMDataReceived reports it.
        RTMDataType rtmDataType = (RTMDataType)int.Parse(splitData[0]);
        switch (rtmDataType)
        {
            case RTMDataType.PlayerData:
                VELTEREL_DR_MP_PlayerData remoteData = JsonConvert.DeserializeObject<VELTEREL_DR_MP_PlayerData>(splitData[1]);
                _p2dataCache = new VELTEREL_DR_MP_PlayerData(remoteData);
                // The sender's participant id resolves the opponent, whose small photo becomes
                // _p2IconCache once it has loaded.
                _p2Particicpant = GooglePlayRTM.Instance.currentRoom.GetParticipantById(package.participantId);
                _p2Particicpant.SmallPhotoLoaded += (Texture2D tex) =>
                {
                    _p2IconCache = VELTEREL_Utilities.GetSpriteFromTexutre2D(tex); 
                };
                _p2Particicpant.LoadSmallPhoto();
                Debug.Log("**** Pdata recieved from: " + remoteData._playerName);
                // GameManager receives the data only after the cache and the photo request are set
                // up.
                VELTEREL_DR_Singleton<GameManager>.Instance.OpenOrReloadMPRoomWithP2DataReady(remoteData);
                break;
            case RTMDataType.TransformData:
                VELTEREL_DR_MP_TransformData transformData = JsonConvert.DeserializeObject<VELTEREL_DR_MP_TransformData>(splitData[1]);
                if (updateRTMTransformData != null)
                    updateRTMTransformData(transformData);
                break;
            case RTMDataType.HostDeciderData:
                string hostData = splitData[1];
                string meId = String.Empty;

                // The broadcast carries a participant id, so the local participant is found by
                // account id to compare with it. If none matches, player is null and reading .id
                // throws.
                GP_Participant player = GooglePlayRTM.Instance.currentRoom.participants.Find(p => p.playerId.Equals(_yourPlayerID));
                meId = player.id;
                
                Debug.Log("<color=green>Host data broadcast: " + hostData + "</color>");
                // Only the chosen host generates a map; the other peer waits for LevelMapData.
                if (hostData.Equals(meId))
                {
                    Debug.Log("<color=green> Host decider data recived.. setting host and generating levelmap </color>");
                    _isHost = true;
                    // The map is built for the locally selected drone class, stored as a copy in
                    // CurrentGame and sent as JSON.
                    LevelMap generatedLevelMap = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.GetLevelMapForMultiplayerDroneClass(CurrentSelectedDroneClass);
                    CurrentGame.currentLevelData = new LevelMap(generatedLevelMap);
                    string generatedLevelMapData = JsonConvert.SerializeObject(generatedLevelMap);
                    generatedLevelMapData = string.Format("{0}{1}{2}", (int)RTMDataType.LevelMapData, DATA_SEP, generatedLevelMapData);
                    byte[] generatedLevelMapDataBytes = VELTEREL_Utilities.ConvertToBytesUTF8(generatedLevelMapData);
                    RTM_SendDataToAll(generatedLevelMapDataBytes, RTMDataSendType.RELIABLE);
                    // The host's own side is now ready; p2ReadyToLoadLevel waits for the peer's
                    // PlayerReadyToLoadLevel reply.
                    p1ReadyToLoadLevel = true;
                }
                break;
            case RTMDataType.LevelMapData:
                LevelMap generatedData = JsonConvert.DeserializeObject<LevelMap>(splitData[1]);
                CurrentGame.currentLevelData = new LevelMap(generatedData);

                // An empty or missing block list means the map did not arrive whole, so the room
                // is left and no ready state is kept for the next session.
                if (CurrentGame.currentLevelData._envBlocksList == null || CurrentGame.currentLevelData._envBlocksList.Count == 0)
                {
                    LeaveMPRoom();
                    VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.CONNECTION_LOST, string.Empty);
                    break;
                }

                // This reply tells the host that this peer can load, which sets the host's
                // p2ReadyToLoadLevel.
                string readyToLoadLevelData = string.Format("{0}{1}{2}", (int)RTMDataType.PlayerReadyToLoadLevel, DATA_SEP, JsonConvert.SerializeObject(true));
                byte[] readyToLoadLevelBytes = VELTEREL_Utilities.ConvertToBytesUTF8(readyToLoadLevelData);
                RTM_SendDataToAll(readyToLoadLevelBytes, RTMDataSendType.RELIABLE);

                // The receiver already holds the map and the host made it, so both flags are set
                // at once, which releases the load wait.
                p1ReadyToLoadLevel = true;
                p2ReadyToLoadLevel = true;
                break;
            case RTMDataType.PlayerReadyToStart:
                // Takes the value the peer sent, which GameManager_onRTMLocalPlayerReady sends as
                // true.
                isP2Ready = JsonConvert.DeserializeObject<bool>(splitData[1]);
                break;
            case RTMDataType.PlayerReadyToLoadLevel:
                p2ReadyToLoadLevel = true;
                break;

            case RTMDataType.PlayerRaceTime:
                float pt = JsonConvert.DeserializeObject<float>(splitData[1]);
                if (playerFinishedRaceWithTime != null)
                    playerFinishedRaceWithTime(package.participantId, pt);
                break;
            case RTMDataType.PlayerStartSuccessful:
                // Recorded so that a later peer departure counts as leaving a started game rather
                // than voiding it.
                p2StartSuccess = true;
                if (p2StartedGame != null) p2StartedGame();
                break;
            case RTMDataType.RematchRequest:
                if (opponentRematchRequest != null)
                    opponentRematchRequest();
                break;
            case RTMDataType.PlayerDataUpdate:
                // Unlike PlayerData, an update only refreshes the cache and raises
                // onPlayerDataUpdate, with no participant lookup and no room reload.
                VELTEREL_DR_MP_PlayerData remotedata=JsonConvert.DeserializeObject<VELTEREL_DR_MP_PlayerData>(splitData[1]);
                _p2dataCache = new VELTEREL_DR_MP_PlayerData(remotedata);
                if(onPlayerDataUpdate!=null)
                    onPlayerDataUpdate();
                break;
        }
    }

    private void GameStatistics_gameStatUpdated(string statID, GameStat stat, int amountAdded)
    {
        // Only RTM win and loss stats affect the streak. For example, a streak of 3 becomes 4 on a
        // win and 4 is logged as a max candidate, while a loss sets the streak to 0.
        if (statID.Equals("STAT_RTM_WINS") || statID.Equals("STAT_RTM_LOSSES"))
        {
            switch (statID)
            {
                case "STAT_RTM_WINS":
                    _currentWinStreak++;
                    VELTEREL_DR_Singleton<GameStatistics>.Instance.LogMaxStat("STAT_RTM_MAX_WIN_STREAK", _currentWinStreak);
                    break;
                case "STAT_RTM_LOSSES":
                    _currentWinStreak = 0;
                    break;
            }

            // Profile totals are rebuilt from the stats after each change; for example, 7 wins and
            // 5 losses give totalGamesPlayed 12.
            RTMProfileData profileData = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetRTMProfileData();
            profileData.currentWinStreak = _currentWinStreak;
            profileData.maxWinStreak = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetGameStat("STAT_RTM_MAX_WIN_STREAK").Count;
            profileData.winCount = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetGameStat("STAT_RTM_WINS").Count;
            profileData.lossCount = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetGameStat("STAT_RTM_LOSSES").Count;
            profileData.totalGamesPlayed = profileData.winCount + profileData.lossCount;
            VELTEREL_DR_Singleton<GameDataManager>.Instance.SetRTMProfileData(profileData);
        }
    }

    private void GameManager_onRTMLocalPlayerReady()
    {
        // Ready messages are sent only for RTM race levels.
        if (CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish) return;
        isP1Ready = true;

        // Send player ready data
        string localPlayerReadyData = string.Format("{0}{1}{2}", (int)RTMDataType.PlayerReadyToStart, DATA_SEP, JsonConvert.SerializeObject(isP1Ready));
        // The peer stores this as its isP2Ready.
        RTM_SendDataToAll(VELTEREL_Utilities.ConvertToBytesUTF8(localPlayerReadyData), RTMDataSendType.RELIABLE);
    }

    void LoadRTMProfileData()
    {
        RTMProfileData velterelMPData = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetRTMProfileData();
        _currentWinStreak = velterelMPData.currentWinStreak;
    }

    /// <summary>
    /// Clears every per-session flag. StopAllCoroutines also ends the wait coroutines and any
    /// pending host broadcast, so nothing from the old session fires later.
    /// </summary>
    void ResetSessionData()
    {
        _isHost = false;
        isP1Ready = false;
        isP2Ready = false;
        p1ReadyToLoadLevel = false;
        p2ReadyToLoadLevel = false;
        p2StartSuccess = false;
        isRTMGameInProgress = false;

        StopAllCoroutines();
    }

    IEnumerator WaitTillBothPlayersAreReadyToLoadLevel()
    {
        // Wait until we recieve a packet from other player that has the ready state of the player,
        // if connection breaks.. or if the other player is definitely not ready.. disconnect.
        float t = 10.0f;
        // Ten seconds of frame time, counted from peer connection, include the two-second host
        // delay; at 60 fps, t reaches 0 after about 600 frames.
        while (!p1ReadyToLoadLevel || !p2ReadyToLoadLevel)
        {
            yield return null;
            t -= Time.deltaTime;
            if (t <= 0f)
            {
                // LeaveMPRoom calls ResetSessionData, whose StopAllCoroutines ends this coroutine
                // too, so the event below is not raised after a timeout.
                LeaveMPRoom();
                yield return new WaitForSeconds(0.5f);
            }
        }

        if (allPlayerReadyToLoadLevel != null) allPlayerReadyToLoadLevel();
    }

    IEnumerator WaitTillBothPlayersAreReadyToStartGame()
    {
        // This wait has no timeout; it lasts until both ready flags are set or a reset stops it.
        while (!isP1Ready || !isP2Ready)
        {
            yield return null;
        }

        if (allPlayersReadyToStartTheGame != null)
            allPlayersReadyToStartTheGame();

        // Tells the peer that this side has started, which sets the peer's p2StartSuccess.
        string startSuccessData = string.Format("{0}{1}{2}", (int)RTMDataType.PlayerStartSuccessful, DATA_SEP, JsonConvert.SerializeObject(true));
        RTM_SendDataToAll(VELTEREL_Utilities.ConvertToBytesUTF8(startSuccessData), RTMDataSendType.RELIABLE);
    }

    string DecideOnAHost()
    {
        // Copies the list so that sorting leaves the room's own participant order untouched, and
        // the first id under string.CompareTo becomes the host. An empty room makes index 0 throw.
        List<GP_Participant> participants = new List<GP_Participant>(GooglePlayRTM.Instance.currentRoom.participants);
        participants.Sort((GP_Participant x, GP_Participant y) => { return x.id.CompareTo(y.id); });
        return participants[0].id;
    }

    public void LeaveMPRoom()
    {
        // Session state is reset before the room is left, and listeners are told afterwards.
        ResetSessionData();
        GooglePlayRTM.Instance.LeaveRoom();
        if (onLeaveRTMRoom != null)
            onLeaveRTMRoom();
    }

    public void FindMatch()
    {
        // A minimum and maximum of one ask for a single opponent.
        int min = 1;
        int max = 1;
        // The variant is set before the search; for example, class S gives 4 + 25 = 29. A class
        // missing from rtmVariantCode throws KeyNotFoundException.
        GooglePlayRTM.Instance.SetVariant(rtmVariantCode[CurrentSelectedDroneClass] + rtmVersionCode);
        GooglePlayRTM.Instance.FindMatch(min, max);
    }

    public void InviteFriends()
    {
        int min = 1;
        int max = 1;
        GooglePlayRTM.Instance.OpenInvitationBoxUI(min, max);
    }

    /// <summary>
    /// Snapshot of the local player's profile, drone and resources at the time of the call.
    /// </summary>
    VELTEREL_DR_MP_PlayerData GetPlayerData()
    {
        VELTEREL_DR_MP_PlayerData pdata = new VELTEREL_DR_MP_PlayerData();
        pdata._playerRTMVersion = rtmVersionCode;
        // Stores the room participant id. If the local player is not in the room, Find returns
        // null and .id throws, which both send methods catch and log.
        pdata._pid = GooglePlayRTM.Instance.currentRoom.participants.Find(p => p.playerId.Equals(GooglePlayManager.Instance.player.playerId)).id;
        pdata._playerName = GooglePlayManager.Instance.player.name;
        pdata._currDroneName = CurrentGame.currSelectedDrone;
        pdata._playerXPLevel = VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel;
        pdata._dcd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(CurrentGame.currSelectedDrone);
        pdata._playerCurrentCash = VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash;
        pdata._playerCurrBatteryCharges = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetBatteryData().currBatteryCount;
        pdata._rtmProfileData = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetRTMProfileData();
        return pdata;
    }

    void SendPlayerDataToOthers()
    {
        try
        {
            VELTEREL_DR_MP_PlayerData pdata = GetPlayerData();
            string dataStr = JsonConvert.SerializeObject(pdata);
            dataStr = string.Format("{0}{1}{2}", (int)RTMDataType.PlayerData, DATA_SEP, dataStr);
            byte[] bytes = VELTEREL_Utilities.ConvertToBytesUTF8(dataStr);

            // Sent reliably as PlayerData, which makes the receiver open or reload its room view.
            RTM_SendDataToAll(bytes, RTMDataSendType.RELIABLE);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Exception in send player to all in room: " + e.Message);
        }
    }

    public void SendPlayerDataUpdate()
    {
        try
        {
            VELTEREL_DR_MP_PlayerData pdata = GetPlayerData();
            string dataStr = JsonConvert.SerializeObject(pdata);
            // Same payload as SendPlayerDataToOthers but tagged PlayerDataUpdate, so the receiver
            // only refreshes its cache.
            dataStr = string.Format("{0}{1}{2}", (int)RTMDataType.PlayerDataUpdate, DATA_SEP, dataStr);
            byte[] bytes = VELTEREL_Utilities.ConvertToBytesUTF8(dataStr);
            RTM_SendDataToAll(bytes, RTMDataSendType.RELIABLE);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Exception in send player to all in room: " + e.Message);
        }
    }

    public void SendRematchRequest()
    {
        // The profile update is sent before the request, so the opponent's cache is refreshed
        // first.
        SendPlayerDataUpdate();
        byte[] rematchRequestData = VELTEREL_Utilities.ConvertToBytesUTF8(string.Format("{0}{1}{2}", (int)RTMDataType.RematchRequest, DATA_SEP, JsonConvert.SerializeObject(true)));
        RTM_SendDataToAll(rematchRequestData, RTMDataSendType.RELIABLE);
        VELTEREL_DR_Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_DR_Strings.RTM_REMATCH_REQUEST_SENT, UISystem.NotificationLocation.Top);
    }

    public void StartRematch()
    {
        // Resets the flags, then reruns the whole connection sequence: player data, the waits and
        // the host choice.
        ResetSessionData();
        ProcessPeerConnected();
    }

    public void RTM_SendDataToAll(byte[] data, RTMDataSendType sendType)
    {
        if (sendType == RTMDataSendType.RELIABLE)
        {
            // Sends only when a room exists with at least one other participant; otherwise the
            // data is dropped without notice.
            if (GooglePlayRTM.Instance.currentRoom != null && GooglePlayRTM.Instance.currentRoom.participants.Count > 1)
            {
                try
                {
                    GooglePlayRTM.Instance.SendDataToAll(data, GP_RTM_PackageType.RELIABLE);
                }
                catch (Exception e)
                {
                    // Send failures are shown in a popup rather than thrown to the caller.
                    VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(e.Message + "\n" + e.StackTrace, string.Empty);
                }
            }

        }
        else if (sendType == RTMDataSendType.UNRELIABLE)
        {
            // Same guard as the reliable branch; any other send type does nothing.
            if (GooglePlayRTM.Instance.currentRoom != null && GooglePlayRTM.Instance.currentRoom.participants.Count > 1)
            {
                try
                {
                    GooglePlayRTM.Instance.SendDataToAll(data, GP_RTM_PackageType.UNRELIABLE);
                }
                catch (Exception e)
                {
                    VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(e.Message + "\n" + e.StackTrace, string.Empty);
                }
            }
        }
    }
}
