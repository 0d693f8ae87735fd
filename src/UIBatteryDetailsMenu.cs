/*
 * Backs the battery details panel: it shows the cost and ad-reward labels, offers a gold full
 * charge and a rewarded ad, and shows LowBatteryText only when GameManager reports zero charges.
 * Both purchase paths first ask BatteryManager how many charges are missing and show a "full"
 * pop-up when none are. The ad path is split: WatchAdToAddCharge only starts the video, and the
 * charges are granted later by the rewardedVideoCompleted handler, which listens only while the
 * panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using static Tags;

public class UIBatteryDetailsMenu : MonoBehaviour {
    public Text FullChargeGoldAmtText;
    public Text BatteryChargesForRewardedVideoText;
    public Text LowBatteryText;

    void OnEnable () {
        GameManager.giveBatteryCharges += GameManager_giveBatteryCharges;
        GameManager.consumeBatteryCharges += GameManager_consumeBatteryCharges;

        VELTEREL_AdManager.rewardedVideoCompleted += VELTEREL_AdManager_rewardedVideoCompleted;
        VELTEREL_AdManager.rewardedVideoDismissed += VELTEREL_AdManager_rewardedVideoDismissed;
        VELTEREL_AdManager.rewardedVideoNotFound += VELTEREL_AdManager_rewardedVideoNotFound;

        CheckForLowBattery();
    }

    void OnDisable () {
        GameManager.giveBatteryCharges -= GameManager_giveBatteryCharges;
        GameManager.consumeBatteryCharges -= GameManager_consumeBatteryCharges;

        VELTEREL_AdManager.rewardedVideoCompleted -= VELTEREL_AdManager_rewardedVideoCompleted;
        VELTEREL_AdManager.rewardedVideoDismissed -= VELTEREL_AdManager_rewardedVideoDismissed;
        VELTEREL_AdManager.rewardedVideoNotFound -= VELTEREL_AdManager_rewardedVideoNotFound;
    }

    /// <summary>
    /// A missing ad only informs the player; no charges are given.
    /// </summary>
    void VELTEREL_AdManager_rewardedVideoNotFound () {
        VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.ADS_NOT_FOUND, string.Empty);
    }

    /// <summary>
    /// A dismissed video grants nothing and shows nothing.
    /// </summary>
    void VELTEREL_AdManager_rewardedVideoDismissed () {
    }

    /// <summary>
    /// The only place in this panel where ad charges are granted.
    /// </summary>
    void VELTEREL_AdManager_rewardedVideoCompleted () {
        VELTEREL_DR_Singleton<GameManager>.Instance.GiveBatteryCharges(BatteryManager.batteryChargesForRewardedVideoAd);
    }

    /// <summary>
    /// Both charge events just refresh the label; the amount is not used.
    /// </summary>
    void GameManager_consumeBatteryCharges (int obj) {
        CheckForLowBattery();
    }

    void GameManager_giveBatteryCharges (int obj) {
        CheckForLowBattery();
    }

    /// <summary>
    /// The ad label reads the same constant as the ad reward. The gold label must be kept in step
    /// with the 5 gold cost that FullChargeBattery checks and takes.
    /// </summary>
    void Start () {
        FullChargeGoldAmtText.text = BatteryManager.goldRequiredForFullCharge.ToString();
        BatteryChargesForRewardedVideoText.text = "+" + BatteryManager.batteryChargesForRewardedVideoAd.ToString();

        CheckForLowBattery();
    }

    /// <summary>
    /// The threshold here is zero, unlike the bar's icon, which turns red at two or fewer.
    /// </summary>
    void CheckForLowBattery () {
        if (VELTEREL_DR_Singleton<GameManager>.Instance.GetCurrentBatteryCount() <= 0) {
            LowBatteryText.enabled = true;
        } else {
            LowBatteryText.enabled = false;
        }
    }

    /// <summary>
    /// Missing charges are checked before the confirm pop-up opens. Gold and the current count are
    /// checked again inside the callback, when the player answers.
    /// </summary>
    public void FullChargeBattery () {
        int remainingBatteryCount = VELTEREL_DR_Singleton<BatteryManager>.Instance.GetTotalChargesToBeFilled();

        if (remainingBatteryCount > 0) {
            VELTEREL_DR_Singleton<UISystem>.Instance.OpenConfirmPopUp(VELTEREL_DR_Strings.ARE_YOU_SURE, VELTEREL_DR_Strings.CONFIRM, (bool val) => {
                    if (val) {
                        // Gold is read when the player confirms, not when the button was pressed.
                        if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold >= 5) {
                            // At a count of 10 the purchase is dropped silently, before analytics
                            // and before any gold is taken.
                            if (VELTEREL_DR_Singleton<GameManager>.Instance.GetCurrentBatteryCount() == 10) {
                                // cant full charge due to max charge
                                return;
                            }

                            // analytics -- battery full charged with gold
                            string eventName = "Full Charge Battery Gold";
                            // Logged before the charge and the payment, so the reported gold is
                            // the amount held before paying.
                            var eventParamsDict = new Dictionary<string, object>() {
                                {"Player Level", VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel},
                                {"Player Current Cash", VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash},
                                {"Player Current Gold", VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold}
                            };

                            Analytics.CustomEvent(eventName, eventParamsDict);

                            // The bar ignores any give once every pip is full, so charges beyond
                            // the empty pips have no visible effect on it.
                            VELTEREL_DR_Singleton<GameManager>.Instance.GiveBatteryCharges(20);
                            VELTEREL_DR_Singleton<ResourceManager>.Instance.TakeGold(5);
                        } else {
                            VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientGold(5);
                        }
                    }
                });
        } else {
            VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.FULL, "BatteryIcon");
        }
    }

    public void WatchAdToAddCharge () {
        int remainingBatteryCount = VELTEREL_DR_Singleton<BatteryManager>.Instance.GetTotalChargesToBeFilled();

        if (remainingBatteryCount > 0) {
            // Only starts the video; whether charges follow depends on the ad events handled
            // above.
            VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.ShowRewardedVideo();
        } else {
            VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.FULL, "BatteryIcon");
            return;
        }

        // analytics -- ad watched for battery
        string eventName = "Watch Ad for Battery";
        // Logged as soon as the video is requested, whether it is later completed, dismissed or
        // not found.
        var eventParamsDict = new Dictionary<string, object>() {
            {"Player Level", VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel},
            {"Player Current Cash", VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash},
            {"Player Current Gold", VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold}
        };

        Analytics.CustomEvent(eventName, eventParamsDict);
    }
}
