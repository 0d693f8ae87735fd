/*
 * Keeps the balances of the virtual items from a VirtualAssets source in a static dictionary keyed
 * by item ID, and persists them as BSON to a file under Application.persistentDataPath. Initialize
 * must run first: it rebuilds the dictionary, copies balances from any saved file onto matching
 * IDs, writes the file, raises onVirtualStorageInit and then subscribes to the item balance event
 * so each later change rewrites the whole file. The lookup and update methods do nothing, or
 * return 0 or Consumable, for IDs not in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;

namespace RalraTo {
 public class VirtualStorage  {
        private const string SaveFileName = "/VSData.DRS";

        /// <summary>
        /// Holds the same VirtualItem objects that VirtualAssets returned, so a balance change made
        /// through either one is the same change.
        /// </summary>
        private static Dictionary<string, VirtualItem> virtualItemsDict = new Dictionary<string, VirtualItem>();

        public static event Action onVirtualStorageInit;

        public static void Initialize (VirtualAssets va) {

            VirtualItem[] vItems = va.GetVirtualItems();
            virtualItemsDict.Clear();

            for (int i = 0; i < vItems.Length; i++) {
                // Dictionary.Add throws on a repeated ItemID, so item IDs must be unique.
                virtualItemsDict.Add(vItems[i].ItemID, vItems[i]);
            }

            if (File.Exists(Application.persistentDataPath + SaveFileName)) {
				LoadData();
			}
			
			// Runs even after a load, so a file deleted by a failed load is recreated at once with
			// the current balances.
			SaveData();
            
			if(onVirtualStorageInit != null)
				onVirtualStorageInit();

			// Removed first, so a re-initialized storage still saves once per change.
			VirtualItem.onItemBalanceUpdated -= VirtualItem_onItemBalanceUpdated;
			VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
        }

		/// <summary>
		/// Saves on every update from any VirtualItem instance, even one not held in the
		/// dictionary; the arguments are unused.
		/// </summary>
		private static void VirtualItem_onItemBalanceUpdated(VirtualItem item, int balance, int amtAdded)
		{
			SaveData();
		}

        /// <summary>
		/// Saves virtual data to file
		/// </summary>
		private static void SaveData () {
			
			VirtualStorageData vsg = new VirtualStorageData();
			vsg.items = virtualItemsDict;

			// File.Create overwrites any previous save; CloseOutput false leaves closing the
			// stream to the outer using.
			using (StreamWriter file = new StreamWriter(File.Create(Application.persistentDataPath + SaveFileName))) {
				using (BsonWriter writer = new BsonWriter(file.BaseStream) { CloseOutput = false }) {
					JsonSerializer serializer = new JsonSerializer();
					serializer.Serialize(writer, vsg);
				}
			}
		}


        /// <summary>
        /// Loads virtual data from file
        /// </summary>
        private static void LoadData () {
			using (StreamWriter file = new StreamWriter(File.Open(Application.persistentDataPath + SaveFileName, FileMode.Open)))
			{
				try
				{
					using (BsonReader reader = new BsonReader(file.BaseStream) { CloseInput = false })
					{
						JsonSerializer serializer = new JsonSerializer();
						VirtualStorageData vsg = serializer.Deserialize<VirtualStorageData>(reader);
						Dictionary<string, VirtualItem> savedItems = vsg.items;
						// Only IDs known now are restored: saved entries for removed items are
						// ignored, and new items keep their initial balance. Balances are set
						// without notifying, so loading does not trigger saves.
						List<string> keys = new List<string>(virtualItemsDict.Keys);
						for (int i = 0; i < keys.Count; i++)
						{							
							if (savedItems.ContainsKey(keys[i])) {
								virtualItemsDict[keys[i]].SetBalance(savedItems[keys[i]].Balance, false);
							}
						} 
					}
				}
				catch (Exception e)
				{
					// Any read or format error, including a save whose items are null, discards
					// the file; the SaveData call in Initialize then writes a fresh one.
					Debug.Log("VIRTUAL STORAGE :: Error loading Saved Data file! Overwriting new one..." + e.Message);
					file.Close ();
					File.Delete(Application.persistentDataPath + SaveFileName);
				}
			}
		}

		/// <summary>
		/// Returns 0 for an unknown ID, the same as an item with no balance.
		/// </summary>
		public static int GetItemBalance(string itemID) {
			if (virtualItemsDict.ContainsKey(itemID)) {
				return virtualItemsDict[itemID].Balance;
			}
			return 0;
		}

		public static void SetItemBalance(string itemID, int amt, bool notify = true) {
			if (virtualItemsDict.ContainsKey(itemID)) {
				virtualItemsDict[itemID].SetBalance(amt, notify);
			}
		}

		public static void GiveItem (string itemID, int amt) {
					if (virtualItemsDict.ContainsKey(itemID)) {
						virtualItemsDict[itemID].Give(amt);
					}
		}

		public static void TakeItem (string itemID, int amt) {
					if (virtualItemsDict.ContainsKey(itemID)) {
						virtualItemsDict[itemID].Take(amt);
					}
		}



		public static VirtualItem.VirtualItemType GetVirtualItemType(string virtualItemID)
		{
			if (virtualItemsDict.ContainsKey(virtualItemID))
				return virtualItemsDict[virtualItemID].ItemType;
			// Unknown IDs fall back to Consumable.
			return VirtualItem.VirtualItemType.Consumable;
		}
		
		/// <summary>
		/// Gets the a list of all virtual items
		/// </summary>
		public static List<VirtualItem> GetAllVirtualItems ()
		{
			// The list is new, but it holds the stored items themselves, so calling Give or Take
			// on them also triggers a save.
			return new List<VirtualItem>(virtualItemsDict.Values);
	    }

    }

	[Serializable]
	public class VirtualStorageData {
		/// <summary>
		/// Json.NET writes this as an object keyed by item ID, with each item's text fields as well
		/// as its balance.
		/// </summary>
		public Dictionary<string, VirtualItem> items;
	}
}
