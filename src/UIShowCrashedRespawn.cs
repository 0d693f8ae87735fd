/*
 * Each time it is enabled, the object waits one second, then returns itself to the ObjectPool.
 */
using UnityEngine;
using System.Collections;
public class UIShowCrashedRespawn : MonoBehaviour {

    void OnEnable()
    {
        StartCoroutine(AutoHide());
    }

    IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(1);
        ObjectPool.Instance.ReturnItemToPool(gameObject, null);
    }
}
