/*
 * Shows the stored balance of one virtual item in a Text, plays the "increase" animator trigger
 * when the balance rises, and republishes the balance through the static vgBalanceUpdated event.
 * It refreshes on enable, on start, on any item's balance change and on its own StoreBuyHelper's
 * init. The item id comes from that helper when one is present, otherwise from the serialized id
 * field.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using RalraTo;
using UnityEngine.UI;
using VELTEREL.Store;

public class StoreVirtualGood : MonoBehaviour {

    public delegate void StoreVirtualGoodEvent(string itemID, int itemCount);
    public static event StoreVirtualGoodEvent vgBalanceUpdated;

    public GameObject ItemCount;
    public Animator anim;
    public string id;

    private Text itemCountText;
    private int balance;
    private StoreBuyHelper sbh;


    void OnEnable()
    {
        VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
        StoreBuyHelper.sbhInit += HandlesbhInit;
        UpdateBalance();
    }

    void OnDisable()
    {
        VirtualItem.onItemBalanceUpdated -= VirtualItem_onItemBalanceUpdated;
        StoreBuyHelper.sbhInit -= HandlesbhInit;
    }

    private void VirtualItem_onItemBalanceUpdated(VirtualItem item, int balance, int amtAdded)
    {
        UpdateBalance();
    }

    /// <summary>
    /// sbhInit is static and reaches every listener, so only this object's own helper triggers a
    /// refresh.
    /// </summary>
    void HandlesbhInit(GameObject obj)
    {
        if (obj == this.gameObject)
            UpdateBalance();
    }

    
    // Use this for initialization
    void Awake()
    {
        sbh = GetComponent<StoreBuyHelper>();
        if (ItemCount != null)
        {
            itemCountText = ItemCount.GetComponent<Text>();
        }
    }

    void Start () {
        UpdateBalance();
	}

    void UpdateBalance()
    {
        // Nothing happens until the Store reports it is initialized; later events catch up.
        if (VELTEREL_DR_Singleton<Store>.Instance.storeInitialized)
        {
            if(sbh!=null)
            id = sbh.prod_id;
            if (!id.Equals(string.Empty))
            {
                int storedBalance = VirtualStorage.GetItemBalance(id);
                if (itemCountText != null)
                {
                    itemCountText.text = storedBalance.ToString();
                }
                // balance starts at 0, so the first positive read also animates, for example going
                // from 0 to 5.
                if (storedBalance > balance && anim != null)
                {
                    anim.SetTrigger("increase");
                }
                balance = storedBalance;
                if (vgBalanceUpdated != null)
                {
                    vgBalanceUpdated(id, balance);
                }
            }
        }
    }

}
