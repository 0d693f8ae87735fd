// Stand-in for the other player of a real-time room: a loopback peer on this machine. It joins the room the local player opens
// (quick match or the friend picker), or, as a friend, invites the signed-in player (Invite) and plays the room once accepted,
// and answers the game's messages ("<RTMDataType number>|<JSON>") as the game's own handler (VELTEREL_DR_MultiplayerManager)
// does on the other device: its player data in answer to the local player's (same build, drone and standing, its own name and
// win/loss record), the host id 2 s later (the lowest participant id: the opponent's sorts after the local player's, the
// friend's before it), the track when it hosts (built by the game's own generator, which the player program hands it in
// levelMapFor, as the same build runs on both devices) or ready to load once the host's track arrives, ready to start and
// started once the local player is ready, then its transform every 0.3 s flying the lane mirrored from the local player's at
// a steady pace (seconds per block of the map), and its race time once it has flown the map. It answers a rematch request
// with its data and a request of its own, and leaves the room when told (Leave).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using SA.Common.Pattern;

public class LoopbackPeer : Singleton<LoopbackPeer>
{
    const int PlayerData = 0, TransformData = 1, HostDecider = 2, LevelMap = 3, ReadyToStart = 4, ReadyToLoad = 5, RaceTime = 6,
        StartSuccessful = 7, Rematch = 8, DataUpdate = 9;

    public string playerId = "remote_player", playerName = "Opponent", friendId = "friend_player", friendName = "Friend";
    public static Func<string, string> levelMapFor;
    public float joinDelay = 1f, latency = 0.1f, hostDelay = 2f, countdown = 2.5f, secondsPerBlock = 3f, blockDepth = 600f;
    public int wins, losses, streak, bestStreak;

    string roomId, localData;
    readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();
    GP_Participant self;
    int blocks, invitations;
    bool hasLane, timeSent;
    Vector3 lane;
    float startAt = -1, finishAt, nextTransform;
    float? localTime;

    string Id => self?.id;
    static float Now => Time.unscaledTime;
    GooglePlayRTM Rtm => GooglePlayRTM.Instance;

    // A new room: the peer joins it after the matchmaking delay.
    public void Join(string room)
    {
        Enter(room, new GP_Participant("p_" + playerId, playerId, playerName));
        At(joinDelay, () => Rtm.PeerJoined(self));
    }

    // The room of an accepted invitation, where the peer plays the inviter.
    public void Enter(string room, GP_Participant inviter)
    {
        due.Clear();
        roomId = room;
        self = inviter;
    }

    // The friend invites the signed-in player to a real-time game; false when nobody is signed in to be invited.
    public bool Invite()
    {
        if (!GooglePlayConnection.CheckState()) return false;
        var friend = new GP_Participant("p_" + friendId, friendId, friendName);
        GooglePlayInvitationManager.Instance.ReceiveInvitation(new GP_Invite("invitation_" + ++invitations, GP_InvitationType.TYPE_REAL_TIME, friend));
        return true;
    }

    // The peer leaves the room it plays in; false when it is in none with the local player.
    public bool Leave()
    {
        if (Rtm.currentRoom.GetParticipantById(Id) == null) return false;
        roomId = null;
        Rtm.PeerLeft(Id);
        return true;
    }

    // A packet the local player sent to the room; handled after the network's latency.
    public void Receive(byte[] data)
    {
        if (Rtm.currentRoom.GetParticipantById(Id) == null) return;
        string msg = Encoding.UTF8.GetString(data);
        int sep = msg.IndexOf('|');
        At(latency, () => Handle(int.Parse(msg.Substring(0, sep)), msg.Substring(sep + 1)));
    }

    void Handle(int type, string payload)
    {
        switch (type)
        {
            case PlayerData:
                localData = payload;
                hasLane = false;
                startAt = -1;
                Send(PlayerData, MyData());
                var ids = Rtm.currentRoom.participants.ConvertAll(p => p.id);
                ids.Sort((x, y) => x.CompareTo(y));
                At(hostDelay, () => Send(HostDecider, ids[0]));
                break;
            case DataUpdate: localData = payload; break;
            case HostDecider:
                if (payload != Id) break;
                string map = levelMapFor((string)JObject.Parse(localData)["_currDroneName"]);
                blocks = Blocks(map);
                Send(LevelMap, map);
                break;
            case LevelMap:
                blocks = Blocks(payload);
                Send(ReadyToLoad, "true");
                break;
            case TransformData:
                if (hasLane) break;
                JToken p = JObject.Parse(payload)["_pos"];
                if (p == null || !p.HasValues) break;
                lane = new Vector3(-(float)p["x"], (float)p["y"], (float)p["z"]);
                hasLane = true;
                break;
            case ReadyToStart:
                Send(ReadyToStart, "true");
                Send(StartSuccessful, "true");
                localTime = null;
                timeSent = false;
                startAt = Now + countdown;
                finishAt = startAt + (blocks + 1) * secondsPerBlock;
                break;
            case RaceTime: localTime = float.Parse(payload, CultureInfo.InvariantCulture); break;
            case Rematch:
                Send(DataUpdate, MyData());
                Send(Rematch, "true");
                break;
        }
    }

    static int Blocks(string map) => ((JArray)JObject.Parse(map)["_envBlocksList"])?.Count ?? 0;

    string MyData()
    {
        JObject d = JObject.Parse(localData);
        d["_pid"] = Id;
        d["_playerName"] = self.DisplayName;
        d["_dcd"] = null;
        d["_rtmProfileData"] = JObject.FromObject(new { userID = self.playerId, winCount = wins, lossCount = losses,
            totalGamesPlayed = wins + losses, currentWinStreak = streak, maxWinStreak = bestStreak });
        return d.ToString(Newtonsoft.Json.Formatting.None);
    }

    void Send(int type, string payload) => Rtm.PeerSent(Id, Encoding.UTF8.GetBytes(type + "|" + payload));

    void At(float delay, Action action) => due.Add(new KeyValuePair<float, Action>(Now + delay, action));

    void Update()
    {
        if (Rtm.currentRoom.id != roomId) { due.Clear(); return; }
        foreach (var a in due.FindAll(a => a.Key <= Now))
        {
            due.Remove(a);
            a.Value();
        }
        if (!hasLane || Now < nextTransform || localData == null) return;
        nextTransform = Now + 0.3f;
        float flown = startAt < 0 || Now < startAt ? 0 : Mathf.Min(Now, finishAt) - startAt;
        var pos = new { x = lane.x, y = lane.y, z = lane.z + blockDepth / secondsPerBlock * flown };
        Send(TransformData, new JObject { ["_transformName"] = (string)JObject.Parse(localData)["_currDroneName"], ["_packetNumber"] = 0,
            ["_pos"] = JObject.FromObject(pos), ["_quat"] = JObject.FromObject(new { x = 0, y = 0, z = 0, w = 1 }) }.ToString(Newtonsoft.Json.Formatting.None));
        if (timeSent || startAt < 0 || Now < finishAt) return;
        timeSent = true;
        float time = finishAt - startAt;
        Send(RaceTime, time.ToString(CultureInfo.InvariantCulture));
        bool won = localTime == null || time < localTime;
        if (won) { wins++; streak++; bestStreak = Mathf.Max(bestStreak, streak); } else { losses++; streak = 0; }
    }
}
