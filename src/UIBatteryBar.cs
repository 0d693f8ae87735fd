/*
 * Shows the battery as a row of pooled pip objects and keeps it in step with GameManager's charge
 * events and with the balance of one virtual item. ReloadBatteryBar rebuilds the row from saved
 * BatteryData. While that item's balance is above zero, it shows InfiniteIcon and builds no pips.
 * After a reload, give and consume events move single pips between the filledPips and unfilledPips
 * lists. Each move raises lowBatteryIndication or normalBatteryIndication to every listening pip,
 * while BatteryIcon is tinted from GameManager's own count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static Tags;

public class UIBatteryBar : MonoBehaviour {
    /// <summary>
    /// Raised after every single pip move, not only when the level crosses the threshold;
    /// UIBatteryPip listens to both events.
    /// </summary>
    public static event System.Action lowBatteryIndication;
    public static event System.Action normalBatteryIndication;

    public GameObject PipContainer;
    public int pipCount;
    public Image BatteryIcon;
    public Image InfiniteIcon;

    private List<UIBatteryPip> batteryPipsList = new List<UIBatteryPip>();

    private List<UIBatteryPip> filledPips = new List<UIBatteryPip>();
    private List<UIBatteryPip> unfilledPips = new List<UIBatteryPip>();

    /// <summary>
    /// Threshold for both the pip events, which count filled pips, and the icon tint, which uses
    /// GameManager's count: 2 or fewer counts as low.
    /// </summary>
    private int lowBatteryCount = 2;

    /// <summary>
    /// Start does the first reload. OnEnable reloads only on later enables, since Unity calls
    /// OnEnable before Start and the first reload would otherwise run twice.
    /// </summary>
    private bool isFirstTime = true;

    void OnEnable() {
        GameManager.giveBatteryCharges += GameManager_giveBatteryCharges;
        GameManager.consumeBatteryCharges += GameManager_consumeBatteryCharges;

        RalraTo.VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;

        // check if this is in sync every time
        if (!isFirstTime) {
            ReloadBatteryBar();
        }

        CheckForLowBattery();
    }

    void OnDisable() {
        GameManager.giveBatteryCharges -= GameManager_giveBatteryCharges;
        GameManager.consumeBatteryCharges -= GameManager_consumeBatteryCharges;

        RalraTo.VirtualItem.onItemBalanceUpdated -= VirtualItem_onItemBalanceUpdated;
    }

    void VirtualItem_onItemBalanceUpdated (RalraTo.VirtualItem item, int balance, int amtAdded) {
        if (item.ItemID.Equals("velterel_dr_infinite_battery")) {
            ReloadBatteryBar();
        }
    }

    /// <summary>
    /// Charges are applied one pip at a time, so once the source list is empty the rest of a large
    /// count has no effect.
    /// </summary>
    void GameManager_consumeBatteryCharges (int c) {
        for (int i = 0; i < c; i++) {
            ConsumeCharge();    
        }
    }

    void GameManager_giveBatteryCharges (int c) {
        for (int i = 0; i < c; i++) {
            GiveCharge();    
        }   
    }

    void Start() {
        ReloadBatteryBar();

        isFirstTime = false;
    }

    void LoadPips() {
        batteryPipsList.Clear();
        filledPips.Clear();
        unfilledPips.Clear();

        for (int i = 0; i < pipCount; i++) {
            AddNewPip();
        }
    }

    void AddNewPip () {
        GameObject newPip = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(GameTags.UI, "UI_BatteryPip");

        UIBatteryPip comp = newPip.GetComponent<UIBatteryPip>();
        comp.Initialize();

        newPip.transform.SetParent(PipContainer.transform);
        newPip.transform.localScale = Vector3.one;

        batteryPipsList.Add(comp);

        filledPips.Add(comp);
    }

    /// <summary>
    /// Takes the last unfilled pip, which is the most recently emptied one, and appends it to
    /// filledPips. Filled pips therefore stay in the order they were added, and the row refills in
    /// that order. Does nothing when every pip is full.
    /// </summary>
    void GiveCharge() {
        if (unfilledPips.Count > 0) {
            unfilledPips[unfilledPips.Count-1].GiveCharge();

            filledPips.Add(unfilledPips[unfilledPips.Count-1]);

            unfilledPips.RemoveAt(unfilledPips.Count-1);

            CheckBatteryLevel();
        }
    }

    /// <summary>
    /// Empties the newest filled pip and pushes it onto unfilledPips; with no filled pips the call
    /// is ignored.
    /// </summary>
    void ConsumeCharge() {
        if (filledPips.Count > 0) {
            filledPips[filledPips.Count-1].ConsumeCharge();

            unfilledPips.Add(filledPips[filledPips.Count-1]);

            filledPips.RemoveAt(filledPips.Count-1);

            CheckBatteryLevel();
        }
    }

    /// <summary>
    /// Uses the pip count, so with no pips, as in infinite mode, it is never reached. Example: with
    /// 3 filled pips, one consume leaves 2, which raises lowBatteryIndication and gives the pips
    /// their low-battery colours.
    /// </summary>
    void CheckBatteryLevel () {
        if (filledPips.Count <= lowBatteryCount) {
            // trigger low battery indication
            if (lowBatteryIndication != null) {
                lowBatteryIndication();
            }

            CheckForLowBattery();
        } else {
            // if there were a previous low battery indication
            // trigger this
            if (normalBatteryIndication != null) {
                normalBatteryIndication();
            }

            CheckForLowBattery();
        }
    }

    void CheckForLowBattery () {
        if (VELTEREL_DR_Singleton<GameManager>.Instance.GetCurrentBatteryCount() <= lowBatteryCount) {
            if (BatteryIcon != null) {
                BatteryIcon.color = Color.red;
            }
        } else {
            if (BatteryIcon != null) {
                BatteryIcon.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Returns every pip to the pool first, so repeated reloads don't stack pips. LoadPips builds
    /// all pips filled, then diff charges are consumed from the end. With maxBatteryCount 5 and a
    /// saved count of 3, diff is 2 and the last two pips go empty; a saved count at or above the
    /// maximum consumes nothing.
    /// </summary>
    void ReloadBatteryBar () {
        ResetBar();

        if (RalraTo.VirtualStorage.GetItemBalance("velterel_dr_infinite_battery") > 0) {
            InfiniteIcon.enabled = true;
        } else {
            InfiniteIcon.enabled = false;
            
            BatteryData data = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetBatteryData();
            
            pipCount = GameManager.maxBatteryCount;
            LoadPips();
            
            int diff = pipCount - data.currBatteryCount;
            for (int i = 0; i < diff; i++) {
                ConsumeCharge();
            }   
        }

        CheckForLowBattery();
    }

    /// <summary>
    /// The filled and unfilled lists are cleared too, so no list keeps a pip returned to the pool.
    /// </summary>
    void ResetBar () {
        for (int i = 0; i < batteryPipsList.Count; i++) {
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(batteryPipsList[i].gameObject);
        }

        batteryPipsList.Clear();
        filledPips.Clear();
        unfilledPips.Clear();
    }
}
