/*
 * Returns a pooled notification to the pool 4 seconds after it is enabled.
 * CloseNotificationAfterSeconds replaces that pending timer with its own delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class UINotification  : MonoBehaviour {

    float defLifeTime = 4;

    void OnEnable()
    {
        StartCoroutine(AutoCloseNotification(defLifeTime));
    }

    void OnDisable()
    {
        // Stops a pending return so that the old timer cannot send back a pooled instance that has
        // been reused.
        StopAllCoroutines();
    }

    IEnumerator AutoCloseNotification(float sec)
    {
        yield return new WaitForSeconds(sec);
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }

    public void CloseNotificationAfterSeconds(float seconds)
    {
        StopAllCoroutines();
        StartCoroutine(AutoCloseNotification(seconds));
    }

}
