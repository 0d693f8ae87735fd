/*
 * A button hook that forwards a restore-purchases request to the IAP manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIRestorePurchases : MonoBehaviour {

    public void RestorePurchases()
    {
        VELTEREL_DR_Singleton<UnityIAPManager>.Instance.RestorePurchases();
    }
}
