/*
 * Flashes an Image twice and then hands its object back to the pool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIBlinker : MonoBehaviour {
    private Image img;

    public void Awake () {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// Uses the Image cached in Awake. Each blink waits 0.1 s, then hides the image for 0.1 s, so
    /// the run lasts about 0.4 s before the object goes back to the pool.
    /// </summary>
    public void Inititalize () {
        StartCoroutine(BlinkAndReturn());
    }

    IEnumerator BlinkAndReturn () {
        for (int i = 0; i < 2; i++) {
            yield return new WaitForSeconds(.1f);
            img.enabled = false;
            yield return new WaitForSeconds(.1f);
            img.enabled = true;
        }

        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }
}
