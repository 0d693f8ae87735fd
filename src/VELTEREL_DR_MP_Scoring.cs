/*
 * Two plain data holders for multiplayer: a race result made of a finished flag and a time, and a
 * serializable per-user win and loss profile.
 */
using UnityEngine;
using System;
public class RTMPlayerScoreData
{
    public bool _didFinish;
    public float _raceTime;

    public RTMPlayerScoreData(bool didFinish, float raceTime)
    {
        _didFinish = didFinish;
        _raceTime = raceTime;
    }
}

[Serializable]
public class RTMProfileData
{
    public string userID;
    public int winCount;
    public int lossCount;
    public int totalGamesPlayed;
    public int currentWinStreak;
    public int maxWinStreak;

    public RTMProfileData()
    {
        // userID starts as an empty string rather than null; the counters default to 0.
        userID = string.Empty;
    }

}
