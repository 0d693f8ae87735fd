using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP wrapper: the product catalogue and the purchase calls. No billing service is
/// connected yet, so no product has metadata and nothing can be bought or restored.
/// </summary>
public class UnityIAPManager : VELTEREL_DR_Singleton<UnityIAPManager>
{
    List<VELTEREL_IAPData> iapDataList = new List<VELTEREL_IAPData>();

    void Start()
    {
        UISplashScreen.UnRegisterSingleton(gameObject);
    }

    public VELTEREL_IAPData GetIAPDataFor(string productId)
    {
        return iapDataList.Find(p => p.iapProductID == productId);
    }

    /// <summary>
    /// Null until a billing service reports the product.
    /// </summary>
    public ProductMetadata GetProductMetadata(string productId)
    {
        return null;
    }

    public void BuyProductID(string productId)
    {
        Debug.Log("BuyProductID FAIL. Not initialized: " + productId);
    }

    public void RestorePurchases()
    {
        Debug.Log("RestorePurchases FAIL. Not initialized.");
    }
}
