// Stand-in for the Unbiased Time asset: a kept-alive instance whose clock is the system UTC clock at start, advanced by Time.realtimeSinceStartup.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("UnbiasedTime");
                instance = go.AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    static readonly DateTime start = DateTime.UtcNow;

    public DateTime UtcNow() => start.AddSeconds(Time.realtimeSinceStartup);
}
