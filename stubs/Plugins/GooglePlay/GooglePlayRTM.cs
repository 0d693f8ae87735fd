// Stand-in for the real-time multiplayer and invitations part of the Android Native plug-in: rooms with the local player, outgoing data handed to the peer, entry points for a peer to join, send and leave, and the loopback peer (LoopbackPeer.cs) that joins each room or plays the inviter's side of an invitation.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

public enum GP_GamesStatusCodes { STATUS_OK, STATUS_FAILED }
public enum GP_RTM_PackageType { RELIABLE, UNRELIABLE }
public enum GP_InvitationType { TYPE_REAL_TIME }
public enum AN_ActivityResultCode { RESULT_OK }

public class AndroidActivityResult : Result
{
    public AndroidActivityResult(AN_ActivityResultCode code) : base(code == AN_ActivityResultCode.RESULT_OK) { this.code = code; }
    public AN_ActivityResultCode code { get; }
}

public class GP_Participant
{
    public event Action<Texture2D> SmallPhotoLoaded;

    public GP_Participant(string id, string playerId, string displayName)
    {
        this.id = id;
        this.playerId = playerId;
        DisplayName = displayName;
    }

    public string id { get; }
    public string playerId { get; }
    public string DisplayName { get; }
    public Texture2D smallPhoto;
    public void LoadSmallPhoto() => SmallPhotoLoaded?.Invoke(smallPhoto ??= new Texture2D(96, 96) { name = "avatar_" + playerId });
}

public class GP_RTM_Room
{
    public string id = string.Empty;
    public List<GP_Participant> participants = new List<GP_Participant>();
    public GP_Participant GetParticipantById(string id) => participants.Find(p => p.id == id);
}

public class GP_RTM_Result
{
    public GP_RTM_Result(GP_GamesStatusCodes status, string roomId) { this.status = status; this.roomId = roomId; }
    public GP_GamesStatusCodes status { get; }
    public string roomId { get; }
}

public class GP_RTM_Network_Package
{
    public GP_RTM_Network_Package(string participantId, byte[] buffer) { this.participantId = participantId; this.buffer = buffer; }
    public string participantId { get; }
    public byte[] buffer { get; }
}

public class GP_Invite
{
    public GP_Invite(string id, GP_InvitationType type, GP_Participant participant) { Id = id; InvitationType = type; Participant = participant; }
    public string Id { get; }
    public GP_InvitationType InvitationType { get; }
    public GP_Participant Participant { get; }
}

public class GooglePlayInvitationManager : Singleton<GooglePlayInvitationManager>
{
    public static event Action<GP_Invite> ActionInvitationReceived;
    public static event Action<GP_Invite> ActionInvitationAccepted;

    public bool listening;
    public List<GP_Invite> invitations = new List<GP_Invite>();

    public void RegisterInvitationListener() => listening = true;

    // Entry point for a peer inviting the local player: kept as pending and announced to the listener.
    public void ReceiveInvitation(GP_Invite invite)
    {
        invitations.Add(invite);
        if (listening) ActionInvitationReceived?.Invoke(invite);
    }
}

public class GooglePlayRTM : Singleton<GooglePlayRTM>
{
    public static event Action<GP_GamesStatusCodes> ActionRoomCreated;
    public static event Action<GP_GamesStatusCodes> ActionJoinedRoom;
    public static event Action<GP_RTM_Result> ActionLeftRoom;
    public static event Action<string[]> ActionPeersConnected;
    public static event Action<string[]> ActionPeerLeft;
    public static event Action<string[]> ActionPeerInvitedToRoom;
    public static event Action<GP_RTM_Network_Package> ActionDataRecieved;
    public static event Action<AndroidActivityResult> ActionInvitationBoxUIClosed;

    // Empty (no participants) while not in a room.
    public GP_RTM_Room currentRoom = new GP_RTM_Room();
    int roomCount;

    GP_Participant LocalParticipant()
    {
        var p = GooglePlayManager.Instance.player;
        return new GP_Participant("p_" + p.playerId, p.playerId, p.name);
    }

    bool InRoom => currentRoom.participants.Count > 0;

    // The loopback peer is the only opponent, so the match variant picks nothing.
    public void SetVariant(int val) { }

    // Auto-match: the room is created with the local player and waits for an opponent to join (PeerJoined).
    public void FindMatch(int minPlayers, int maxPlayers, params string[] playersToInvite)
    {
        if (!GooglePlayConnection.CheckState()) { ActionRoomCreated?.Invoke(GP_GamesStatusCodes.STATUS_FAILED); return; }
        currentRoom = new GP_RTM_Room { id = "room_" + ++roomCount };
        currentRoom.participants.Add(LocalParticipant());
        ActionRoomCreated?.Invoke(GP_GamesStatusCodes.STATUS_OK);
        LoopbackPeer.Instance.Join(currentRoom.id);
    }

    // The friend picker offers the loopback peer: the invitation is sent, and the room is made for it to join.
    public void OpenInvitationBoxUI(int minPlayers, int maxPlayers)
    {
        ActionInvitationBoxUIClosed?.Invoke(new AndroidActivityResult(AN_ActivityResultCode.RESULT_OK));
        FindMatch(minPlayers, maxPlayers, LoopbackPeer.Instance.playerId);
    }

    // Joins the inviter's room, where the loopback peer plays the inviter; both are then connected.
    public void AcceptInvitation(string invitationId)
    {
        var im = GooglePlayInvitationManager.Instance;
        var inv = im.invitations.Find(i => i.Id == invitationId);
        if (inv == null || !GooglePlayConnection.CheckState()) { ActionJoinedRoom?.Invoke(GP_GamesStatusCodes.STATUS_FAILED); return; }
        im.invitations.Remove(inv);
        currentRoom = new GP_RTM_Room { id = "room_" + invitationId };
        currentRoom.participants.Add(inv.Participant);
        currentRoom.participants.Add(LocalParticipant());
        LoopbackPeer.Instance.Enter(currentRoom.id, inv.Participant);
        ActionJoinedRoom?.Invoke(GP_GamesStatusCodes.STATUS_OK);
        ActionPeersConnected?.Invoke(new[] { inv.Participant.id });
    }

    public void DeclineInvitation(string invitationId) => GooglePlayInvitationManager.Instance.invitations.RemoveAll(i => i.Id == invitationId);

    public void LeaveRoom()
    {
        if (!InRoom) return;
        string id = currentRoom.id;
        currentRoom = new GP_RTM_Room();
        ActionLeftRoom?.Invoke(new GP_RTM_Result(GP_GamesStatusCodes.STATUS_OK, id));
    }

    // The other participant in the room is the loopback peer: it gets the packet.
    public void SendDataToAll(byte[] data, GP_RTM_PackageType sendType)
    {
        if (InRoom) LoopbackPeer.Instance.Receive(data);
    }

    // Entry points for the remote side of a room (a peer or a test).
    public void PeerJoined(GP_Participant peer)
    {
        if (!InRoom) return;
        currentRoom.participants.Add(peer);
        ActionPeersConnected?.Invoke(new[] { peer.id });
    }

    public void PeerSent(string participantId, byte[] data)
    {
        if (currentRoom.GetParticipantById(participantId) != null) ActionDataRecieved?.Invoke(new GP_RTM_Network_Package(participantId, data));
    }

    public void PeerLeft(string participantId)
    {
        if (currentRoom.participants.RemoveAll(p => p.id == participantId) > 0) ActionPeerLeft?.Invoke(new[] { participantId });
    }
}
