/*
 * Keeps a fixed catalogue in which each store product id maps to the virtual items one purchase
 * gives, and connects that catalogue to Unity IAP as the store listener. InitializePurchasing
 * registers every catalogue product. The store answers through OnInitialized, which stores the
 * controller that BuyProductID and GetProductMetadata need; until then those two report no
 * product. Each completed or restored purchase arrives in ProcessPurchase, which gives the
 * matching entry's items through VirtualStorage. A purchase that cannot start, or that the store
 * rejects, ends in OnPurchaseFailed, which logs and opens the purchase-failed info pop-up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using RalraTo;

/// <summary>
/// Unity IAP wrapper: the product catalogue, each product with the virtual items a purchase gives,
/// and the store listener that grants them.
/// </summary>
public class UnityIAPManager : VELTEREL_DR_Singleton<UnityIAPManager>, IStoreListener
{
    /// <summary>
    /// The starter pack lists itself plus 10000 Cash and 10 Gold, so one purchase gives all three.
    /// Entries built without a type take the three-argument constructor's type, and
    /// InitializePurchasing registers any type but NonConsumable as Consumable.
    /// </summary>
    List<VELTEREL_IAPData> iapDataList = new List<VELTEREL_IAPData>()
    {
        new VELTEREL_IAPData("velterel_dr_starter_pack", "Starter Pack", new List<VELTEREL_IAPVirtualItemData>() {
            new VELTEREL_IAPVirtualItemData("velterel_dr_starter_pack", 1), new VELTEREL_IAPVirtualItemData("Cash", 10000), new VELTEREL_IAPVirtualItemData("Gold", 10) },
            "", VELTEREL_IAPData.IAPType.NonConsumable),
        new VELTEREL_IAPData("velterel_dr_falconx", "FalconX", Items("velterel_dr_falconx", 1), "", VELTEREL_IAPData.IAPType.NonConsumable),
        new VELTEREL_IAPData("velterel_dr_remove_ads", "Remove Ads", Items("velterel_dr_remove_ads", 1), "", VELTEREL_IAPData.IAPType.NonConsumable),
        new VELTEREL_IAPData("velterel_dr_infinite_battery", "Infinite Battery", Items("velterel_dr_infinite_battery", 1), "", VELTEREL_IAPData.IAPType.NonConsumable),
        new VELTEREL_IAPData("velterel_dr_double_cash", "Double Cash", Items("velterel_dr_double_cash", 1), "", VELTEREL_IAPData.IAPType.NonConsumable),
        new VELTEREL_IAPData("velterel_dr_key", "Key", Items("velterel_dr_key", 1)),
        new VELTEREL_IAPData("velterel_dr_cash_pack", "25000 Cash", Items("Cash", 25000)),
        new VELTEREL_IAPData("velterel_dr_gold_pack", "50 Gold", Items("Gold", 50)),
    };

    /// <summary>
    /// Null until OnInitialized runs.
    /// </summary>
    IStoreController storeController;

    static List<VELTEREL_IAPVirtualItemData> Items(string itemID, int amount)
    {
        return new List<VELTEREL_IAPVirtualItemData>() { new VELTEREL_IAPVirtualItemData(itemID, amount) };
    }

    void Start()
    {
        UISplashScreen.UnRegisterSingleton(gameObject);
    }

    public void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (VELTEREL_IAPData data in iapDataList)
        {
            builder.AddProduct(data.iapProductID, data.iapType == VELTEREL_IAPData.IAPType.NonConsumable ? ProductType.NonConsumable : ProductType.Consumable);
        }
        // Initialization is asynchronous: the store replies later through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public VELTEREL_IAPData GetIAPDataFor(string productId)
    {
        // Gives the first entry with that id, or null for an id not in the catalogue.
        return iapDataList.Find(p => p.iapProductID == productId);
    }

    /// <summary>
    /// Null until the billing service reports the product.
    /// </summary>
    public ProductMetadata GetProductMetadata(string productId)
    {
        Product product = storeController == null ? null : storeController.products.WithID(productId);
        return product == null ? null : product.metadata;
    }

    public void BuyProductID(string productId)
    {
        Product product = storeController == null ? null : storeController.products.WithID(productId);
        if (product != null && product.availableToPurchase)
        {
            storeController.InitiatePurchase(product);
        }
        else
        {
            // OnPurchaseFailed never reads its product, so the null product of an uninitialized
            // store or an unknown id still just logs and shows the pop-up.
            OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
        }
    }

    /// <summary>
    /// Asks the store again for what this player owns: initializing hands the products bought earlier back through
    /// ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (storeController == null)
        {
            Debug.Log("Restore failed: the store is not initialized.");
            return;
        }
        InitializePurchasing();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // A product id missing from the catalogue gives null here, so nothing is granted, yet the
        // purchase is still completed below.
        VELTEREL_IAPData data = GetIAPDataFor(e.purchasedProduct.definition.id);
        if (data != null)
        {
            foreach (VELTEREL_IAPVirtualItemData item in data.listOfItemsToBeGiven)
            {
                VirtualStorage.GiveItem(item.itemID, item.amountToBeGiven);
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
        VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.PURCHASE_FAILED, string.Empty);
    }
}
