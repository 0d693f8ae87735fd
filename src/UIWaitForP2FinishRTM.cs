/*
 * Countdown panel: Initialize stores a completion callback and counts the given seconds down on
 * screen, then calls the callback and returns the panel to the pool. If ScoringSystem raises
 * RTM_stopWaitingForP2 first, the countdown stops and the panel closes without calling the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
public class UIWaitForP2FinishRTM : MonoBehaviour
{
    public Text TimerText;
    
    private Action callback;

    void OnEnable()
    {
        ScoringSystem.RTM_stopWaitingForP2 += ScoringSystem_stopWaitingForP2RTM;
    }


    void OnDisable()
    {
        ScoringSystem.RTM_stopWaitingForP2 -= ScoringSystem_stopWaitingForP2RTM;
    }

    void ScoringSystem_stopWaitingForP2RTM()
    {
        StopAllCoroutines();
        CloseMenu();
    }

    public void Initialize(float timetowait,Action onComplete)
    {
        callback = onComplete;
        StartCoroutine(AutoCompleteOn(timetowait));
    }

    private IEnumerator AutoCompleteOn(float time)
    {
        float t = time;
        while (t > 0)
        {
            yield return null;
            t -= Time.deltaTime;

            // Clamped so the last frame shows 0.0 rather than a negative time.
            if (t < 0)
                t = 0;

            TimerText.text = string.Format("{0:F1}", t);
        }
        if (callback != null)
            callback();
        CloseMenu();
    }
    void CloseMenu()
    {
        callback = null;
        ObjectPool.Instance.ReturnItemToPool(gameObject, null);
    }
}
