/*
 * Shows EnableObject and hides DisableObject while the stored balance of productID is above zero,
 * and does the reverse otherwise. It checks on enable and again after any item's balance update.
 */
using UnityEngine;
using RalraTo;

public class UINonConsumableChecker : MonoBehaviour {

    public string productID;
    public GameObject DisableObject;
    public GameObject EnableObject;

    private void OnEnable()
    {
        CheckStatus();

        // Every item's balance update triggers a recheck, not only updates for productID.
        VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
    }

    private void OnDisable()
    {
        VirtualItem.onItemBalanceUpdated -= VirtualItem_onItemBalanceUpdated;
    }

    void VirtualItem_onItemBalanceUpdated(VirtualItem item, int balance, int amtAdded)
    {
        CheckStatus();
    }

    void CheckStatus()
    {
        if (VirtualStorage.GetItemBalance(productID) > 0)
        {
            DisableObject.SetActive(false);
            EnableObject.SetActive(true);
        }
        else
        {
            DisableObject.SetActive(true);
            EnableObject.SetActive(false);
        }
    }
}
