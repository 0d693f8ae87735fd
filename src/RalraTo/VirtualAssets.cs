/*
 * Static catalog of store items. It holds the consumable currencies Cash, Gold and XP, plus
 * non-consumable purchases: ad removal, a key, a drone, a starter pack, double cash and infinite
 * battery. Each is a VirtualItem built from its id constant, and every item passes 0 and an empty
 * string as its last two arguments. GetVirtualItems returns all nine in a fresh array on each
 * call.
 */
using System;


namespace RalraTo
{

    public class VirtualAssets : IVirtualAssets
    {
        /// <summary>
        /// The three consumable ids are passed as both the first and second constructor argument of
        /// their items below.
        /// </summary>
        public const string CASH_ITEM_ID = "Cash";
        public const string GOLD_ITEM_ID = "Gold";
        public const string XP_ID = "XP";
        public const string REMOVE_ADS_PRODUCT_ID = "velterel_dr_remove_ads";
        public const string KEY_PRODUCT_ID = "velterel_dr_key";
        public const string FALCONX_ID = "velterel_dr_falconx";
        public const string STARTER_PACK_ID = "velterel_dr_starter_pack";
        public const string DOUBLE_CASH_ID = "velterel_dr_double_cash";
        public const string INFINITE_BATTERY_ID = "velterel_dr_infinite_battery";


        public static VirtualItem CASH = new VirtualItem(CASH_ITEM_ID, CASH_ITEM_ID, "Cash", VirtualItem.VirtualItemType.Consumable, 0, string.Empty);
        public static VirtualItem GOLD = new VirtualItem(GOLD_ITEM_ID, GOLD_ITEM_ID, "Gold", VirtualItem.VirtualItemType.Consumable, 0, string.Empty);
        public static VirtualItem XP = new VirtualItem(XP_ID, XP_ID, "Experience Points", VirtualItem.VirtualItemType.Consumable, 0, string.Empty);
        /// <summary>
        /// The non-consumable items take their product id constant as the first argument and a
        /// readable name as the second.
        /// </summary>
        public static VirtualItem KEY = new VirtualItem(KEY_PRODUCT_ID, "Key","Unlock features using a key", VirtualItem.VirtualItemType.NonConsumable, 0, string.Empty);
        public static VirtualItem DOUBLE_CASH = new VirtualItem(DOUBLE_CASH_ID, "Double Cash", "2x cash on all rewards!", VirtualItem.VirtualItemType.NonConsumable, 0, string.Empty);
        public static VirtualItem REMOVE_ADS = new VirtualItem(REMOVE_ADS_PRODUCT_ID, "Remove Ads","Remove Ads", VirtualItem.VirtualItemType.NonConsumable, 0, string.Empty);
        public static VirtualItem FALCONX = new VirtualItem(FALCONX_ID, "FalconX", "Falcon X Drone", VirtualItem.VirtualItemType.NonConsumable, 0, string.Empty);
        public static VirtualItem STARTER_PACK = new VirtualItem(STARTER_PACK_ID, "Starter Pack", "Starter Pack", VirtualItem.VirtualItemType.NonConsumable, 0, string.Empty);
        public static VirtualItem INFINITE_BATTERY = new VirtualItem(INFINITE_BATTERY_ID, "Infinite Battery", "Infinite Battery", VirtualItem.VirtualItemType.NonConsumable, 0, string.Empty);

        /// <summary>
        /// An item declared above is handed out only if it is also listed in this array; the array
        /// order is the order callers receive.
        /// </summary>
        public VirtualItem[] GetVirtualItems()
        {
            return new VirtualItem[] { CASH, GOLD,XP,KEY, DOUBLE_CASH, REMOVE_ADS, FALCONX,STARTER_PACK,INFINITE_BATTERY};
        }
    }
}
