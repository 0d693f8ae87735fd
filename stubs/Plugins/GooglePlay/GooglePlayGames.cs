// Stand-in for the Google Play Games services part of the Android Native plug-in: sign-in as a local player, the player profile and recorded achievements.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GPConnectionState> ActionConnectionStateChanged;
    public static event Action ActionPlayerConnected;

    static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
    public static GPConnectionState State => state;
    public static bool CheckState() => state == GPConnectionState.STATE_CONNECTED;
    public bool IsConnected => state == GPConnectionState.STATE_CONNECTED;

    // Sign-in: CONNECTING now, CONNECTED (as the local player) on the next frame.
    public void Connect()
    {
        if (state == GPConnectionState.STATE_DISCONNECTED) SetState(GPConnectionState.STATE_CONNECTING);
    }

    public void Disconnect()
    {
        if (state == GPConnectionState.STATE_DISCONNECTED) return;
        GooglePlayManager.Instance.player = null;
        SetState(GPConnectionState.STATE_DISCONNECTED);
    }

    void Update()
    {
        if (state != GPConnectionState.STATE_CONNECTING) return;
        var gm = GooglePlayManager.Instance;
        gm.player = new GooglePlayerTemplate(gm.localPlayerId, gm.localPlayerName);
        SetState(GPConnectionState.STATE_CONNECTED);
        ActionPlayerConnected?.Invoke();
    }

    static void SetState(GPConnectionState s)
    {
        state = s;
        ActionConnectionStateChanged?.Invoke(s);
    }
}

public class GooglePlayerTemplate
{
    public event Action<Texture2D> SmallPhotoLoaded;

    public GooglePlayerTemplate(string playerId, string name)
    {
        this.playerId = playerId;
        this.name = name;
        // The icon is a blank 96 by 96 texture made at once in this stub, where the plug-in loads
        // the player's own profile photo.
        icon = new Texture2D(96, 96) { name = "avatar_" + playerId };
    }

    public string playerId { get; }
    public string name { get; }
    public Texture2D icon { get; }
    public void LoadIcon() => SmallPhotoLoaded?.Invoke(icon);
}

public class GP_AchievementResult : Result
{
    public GP_AchievementResult(string achievementId, bool succeeded) : base(succeeded) { this.achievementId = achievementId; }
    public string achievementId { get; }
}

// Keeps achievements for the signed-in player; calls made while signed out are ignored, as the service would.
public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static event Action<GP_AchievementResult> ActionAchievementUpdated;

    public string localPlayerId = "local_player";
    public string localPlayerName = "Player";
    public GooglePlayerTemplate player;
    public List<string> unlockedAchievements = new List<string>();
    public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
    public List<string> shownUIs = new List<string>();

    public void UnlockAchievementById(string achievementId)
    {
        if (!GooglePlayConnection.CheckState()) return;
        if (!unlockedAchievements.Contains(achievementId)) unlockedAchievements.Add(achievementId);
        ActionAchievementUpdated?.Invoke(new GP_AchievementResult(achievementId, true));
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        if (!GooglePlayConnection.CheckState()) return;
        achievementSteps.TryGetValue(achievementId, out int s);
        achievementSteps[achievementId] = s + numsteps;
        ActionAchievementUpdated?.Invoke(new GP_AchievementResult(achievementId, true));
    }

    public void ResetAllAchievements()
    {
        unlockedAchievements.Clear();
        achievementSteps.Clear();
    }

    /// <summary>
    /// Opening a UI here only records its name in shownUIs, where the plug-in opens Google Play's
    /// achievements or leaderboards screen.
    /// </summary>
    public void ShowAchievementsUI() => shownUIs.Add("achievements");
    public void ShowLeaderBoardsUI() => shownUIs.Add("leaderboards");
}
