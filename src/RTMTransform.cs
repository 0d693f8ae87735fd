/*
 * Syncs one drone part's local transform over real-time multiplayer. When Drone signals that this
 * drone should send, a coroutine serializes the local position and rotation to JSON every 0.3
 * seconds and sends it unreliably to all players. When Drone signals reading, updates from the
 * multiplayer manager whose transform name matches are applied in LateUpdate. Position
 * interpolates from the pose at the moment a message arrived toward the received position and
 * snaps once every seven messages; rotation blends the previous and latest received values. An
 * opponent leaving the room, or ResetToDefaults, stops both directions.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;

public class RTMTransform : MonoBehaviour,IResetToDefaults {
    /// <summary>
    /// Send interval in seconds, counted down by deltaTime, so each send lands on the first frame
    /// at or past 0.3 seconds.
    /// </summary>
    private const float _dataTransferTimeInterval = 0.3f;
    private const float _expectedDelay = 0.2f;
    /// <summary>
    /// After this many received messages, the next position update snaps straight to the received
    /// value instead of interpolating.
    /// </summary>
    private const int _syncToRealMessageCount = 7;

    public enum UpdateType
    {
        Position,
        Rotation,
        PositionAndRotation
    };
    public UpdateType updateType;
    bool isReadTransformValuesFromRTM;
    bool isSendTransformValuesOverRTM;
    Vector3 latestRTMPos;
    Vector3 prevRTMPos;
    Quaternion latestRTMRot;
    Quaternion prevRTMRot;
    Drone droneScript;
    int messagesSinceLastSyncToReal;
    bool _isUpdateRTMTransform;
    bool _syncToLatest;
    VELTEREL_DR_MP_TransformData _updatedRTMTransformData;
    /// <summary>
    /// Interpolation factor, recomputed each LateUpdate as currTime / 0.5: currTime 0.3 gives 0.6.
    /// It reaches 1 half a second after the last matching message and keeps growing past 1 until a
    /// new message resets currTime.
    /// </summary>
    float rtmProgVal =1;

    void Awake()
    {
        droneScript = GetComponent<Drone>();
        if (droneScript == null)
        {
            droneScript = VELTEREL_Utilities.GetComponentForTypeInParent<Drone>(gameObject);
        }
        if (droneScript == null)
        {
            Debug.LogError("RTM Transform :: Drone Script NotFound in the hierarchy!");
        }
    }
    void OnEnable()
    {
        Drone.droneStartReadingPosFromRTMValues += Drone_droneStartReadingPosFromRTMValues;
        Drone.droneStartSendingPosOverRTMValues += Drone_droneStartSendingPosOverRTMValues;
        VELTEREL_DR_MultiplayerManager.updateRTMTransformData += VELTEREL_DR_MultiplayerManager_updateRTMTransformData;
        VELTEREL_DR_MultiplayerManager.opponentPlayerLeftRoom += VELTEREL_DR_MultiplayerManager_opponentPlayerLeftRoom;
    }
    void OnDisable()
    {
        Drone.droneStartReadingPosFromRTMValues -= Drone_droneStartReadingPosFromRTMValues;
        Drone.droneStartSendingPosOverRTMValues -= Drone_droneStartSendingPosOverRTMValues;
        VELTEREL_DR_MultiplayerManager.updateRTMTransformData -= VELTEREL_DR_MultiplayerManager_updateRTMTransformData;
        VELTEREL_DR_MultiplayerManager.opponentPlayerLeftRoom -= VELTEREL_DR_MultiplayerManager_opponentPlayerLeftRoom;
    }
    private void VELTEREL_DR_MultiplayerManager_opponentPlayerLeftRoom()
    {
        isReadTransformValuesFromRTM = false;
        isSendTransformValuesOverRTM = false;
    }
    void VELTEREL_DR_MultiplayerManager_updateRTMTransformData(VELTEREL_DR_MP_TransformData rtmtd)
    {
        // Only a drone in MultiplayerPeer mode applies incoming data.
        if (droneScript._droneMode == Drone.DroneMode.MultiplayerPeer)
        {
            ProcessTransformUpdateRecieve(rtmtd);
        }
    }
    void Drone_droneStartSendingPosOverRTMValues(Drone drscript)
    {
        // The Drone events are static and shared by all drones, so each component reacts only to
        // its own drone.
        if (drscript.Equals(droneScript))
        {
            startPos = transform.localPosition;
            isSendTransformValuesOverRTM = true;
            StartCoroutine(SendTransformDataOverRTM());
        }
    }
    void Drone_droneStartReadingPosFromRTMValues(Drone drscript)
    {
        if (drscript.Equals(droneScript))
        {
            isReadTransformValuesFromRTM = true;
        }
    }

    void ProcessTransformUpdateRecieve(VELTEREL_DR_MP_TransformData rtmtd)
    {
        // Updates are matched by GameObject name alone, so every synced transform with the same
        // name takes the same data.
        if (transform.name.Equals(rtmtd._transformName))
        {
            // Resetting startPos and currTime restarts interpolation from the pose held when the
            // message arrives.
            startPos = transform.localPosition;
            currTime = 0;
            _updatedRTMTransformData = rtmtd;
            _isUpdateRTMTransform = true;
            messagesSinceLastSyncToReal++;
        }
    }
    void SoftUpdateZPosOfLatestRTMPos(float val)
    {
        Vector3 pos = prevRTMPos;
        pos.z += (val);
        latestRTMPos = pos;
    }
    // Updates the Old and Latest RTM Tranform Values
    void UpdateRTMTransformData(VELTEREL_DR_MP_TransformData next)
    {
        // The latest values shift into the previous slots before the new ones are stored, so
        // rotation blends from the last received rotation to the newest.
        prevRTMPos = latestRTMPos;
        prevRTMRot = latestRTMRot;
        latestRTMPos = next.PositionVector;
        latestRTMRot = next.RotationQuaternion;
    }

    VELTEREL_DR_MP_TransformData GetRTMTransformData()
    {
        VELTEREL_DR_MP_TransformData rtmtd = new VELTEREL_DR_MP_TransformData();
        rtmtd._transformName = transform.name;
        rtmtd._packetNumber = 0;
        rtmtd.PositionVector = transform.localPosition;
        rtmtd.RotationQuaternion = transform.localRotation;
        return rtmtd;
    }
    IEnumerator SendTransformDataOverRTM()
    {
        currTime = 0;
        // The loop runs for the coroutine's whole life; while sending is off it idles one frame at
        // a time, so turning the flag back on resumes sending.
        while (true)
        {
            if (isSendTransformValuesOverRTM)
            {
                SendTransformData();
                // At 60 frames per second, about 18 frames pass between sends.
                float _tiempo = _dataTransferTimeInterval;
                while (_tiempo > 0)
                {
                    yield return null;
                    _tiempo -= Time.deltaTime;
                }
            } 
            else
            {
                yield return null;
            }
        }
    }

    void SendTransformData()
    {
        VELTEREL_DR_MP_TransformData rtmtd = GetRTMTransformData();
        RTMDataType dataType = RTMDataType.TransformData;
        // Wire format: the RTMDataType id as an integer, a '|', then the JSON, for example "N|{...}".
        string json = ((int) dataType) + "|" + JsonConvert.SerializeObject(rtmtd);
        byte[] bytes = VELTEREL_Utilities.ConvertToBytesUTF8(json);
        // Sent unreliably, so a lost packet is not resent; the next send 0.3 seconds later carries
        // newer values.
        VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.RTM_SendDataToAll(bytes,RTMDataSendType.UNRELIABLE);
    }

    float currTime;
    Vector3 startPos;
    // Update is called once per frame
    void LateUpdate()
    {
        currTime += Time.deltaTime;
        rtmProgVal = currTime / 0.5f;
        // Nothing is applied until reading is on and at least one matching message has arrived.
        if (isReadTransformValuesFromRTM && _updatedRTMTransformData != null)
        {
            switch (updateType)
            {
                case UpdateType.Position:
                    UpdatePosition();
                    break;
                case UpdateType.Rotation:
                    UpdateRotation();
                    break;
                case UpdateType.PositionAndRotation:
                    UpdateBoth();
                    break;
            }
            // This runs after the pose update, so a new rotation pair takes effect from the next
            // frame.
            if (_isUpdateRTMTransform)
            {
                UpdateRTMTransformData(_updatedRTMTransformData);
                _isUpdateRTMTransform = false;
            }
        }
    }

    void UpdatePosition()
    {
        if (messagesSinceLastSyncToReal >= _syncToRealMessageCount)
        {
            messagesSinceLastSyncToReal = 0;
            transform.localPosition = _updatedRTMTransformData.PositionVector;
        }
        else
        {
            transform.localPosition = VELTEREL_Utilities.LerpWithoutClamp(startPos,_updatedRTMTransformData.PositionVector, rtmProgVal);
        }
    }
    void UpdateRotation()
    {
        // Quaternion.Lerp clamps t to 0 to 1, so rotation holds at latestRTMRot once rtmProgVal
        // passes 1.
        transform.localRotation = Quaternion.Lerp(prevRTMRot, latestRTMRot, rtmProgVal);  
    }
    void UpdateBoth()
    {
        UpdatePosition();
        UpdateRotation();
    }

    public void ResetToDefaults()
    {
        // With these cleared, LateUpdate applies nothing until the Drone events turn reading or
        // sending on again and fresh data arrives.
        isSendTransformValuesOverRTM = false;
        isReadTransformValuesFromRTM = false;
        _updatedRTMTransformData = null;
    }
}
