/*
 * Shows how many participants the current Google Play real-time room has. The count refreshes on
 * Inititalize and on each join and leave event while enabled. ExitRTMRoom leaves the room.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRTMRoomMenu : MonoBehaviour {

    public Text PCountText;

    void OnEnable()
    {
        GooglePlayRTM.ActionJoinedRoom += OnRoomJoin;
        GooglePlayRTM.ActionLeftRoom += OnRoomLeft;
    }

    void OnDisable()
    {
        GooglePlayRTM.ActionJoinedRoom -= OnRoomJoin;
        GooglePlayRTM.ActionLeftRoom -= OnRoomLeft;
    }

    void OnRoomLeft(GP_RTM_Result result)
    {
        Debug.Log("Player left room " + result.status);
        RefreshPCount();
    }

    public void Inititalize()
    {
        RefreshPCount();
    }

    void OnRoomJoin(GP_GamesStatusCodes status)
    {
        Debug.Log("Player joined room " + status);
        RefreshPCount();
    }

    void RefreshPCount()
    {
        // Reads the count from GooglePlayRTM's current room at the time of the call.
        PCountText.text = GooglePlayRTM.Instance.currentRoom.participants.Count.ToString();
    }

    public void ExitRTMRoom()
    {
        GooglePlayRTM.Instance.LeaveRoom();
    }
}
