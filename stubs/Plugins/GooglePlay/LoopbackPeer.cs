// Stand-in for the other player of a real-time room: a loopback peer on this machine. It joins the room the local player opens
// (quick match or the friend picker) and answers the game's messages ("<RTMDataType number>|<JSON>") as the game's own handler
// (VELTEREL_DR_MultiplayerManager) does on the other device: its player data in answer to the local player's (same build, drone
// and standing, its own name and win/loss record), the host id 2 s later (the lowest participant id; the peer's sorts after the
// local player's, so the local player hosts and builds the track, which the peer has no data to do), ready to load once the track
// arrives, ready to start and started once the local player is ready, then its transform every 0.3 s flying the lane mirrored
// from the local player's at a steady pace (seconds per block of the map), and its race time once it has flown the map.
// It answers a rematch request with its data and a request of its own.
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

    public string playerId = "remote_player", playerName = "Opponent";
    public float joinDelay = 1f, latency = 0.1f, hostDelay = 2f, countdown = 2.5f, secondsPerBlock = 3f, blockDepth = 600f;
    public int wins, losses, streak, bestStreak;

    string roomId, localData;
    readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();
    int blocks;
    bool hasLane, timeSent;
    Vector3 lane;
    float startAt = -1, finishAt, nextTransform;
    float? localTime;

    string Id => "p_" + playerId;
    static float Now => Time.unscaledTime;
    GooglePlayRTM Rtm => GooglePlayRTM.Instance;

    // A new room: the peer joins it after the matchmaking delay.
    public void Join(string room)
    {
        due.Clear();
        roomId = room;
        At(joinDelay, () => Rtm.PeerJoined(new GP_Participant(Id, playerId, playerName)));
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
            case LevelMap:
                blocks = ((JArray)JObject.Parse(payload)["_envBlocksList"])?.Count ?? 0;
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

    string MyData()
    {
        JObject d = JObject.Parse(localData);
        d["_pid"] = Id;
        d["_playerName"] = playerName;
        d["_dcd"] = null;
        d["_rtmProfileData"] = JObject.FromObject(new { userID = playerId, winCount = wins, lossCount = losses,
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
