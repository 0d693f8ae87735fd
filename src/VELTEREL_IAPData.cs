/*
 * Describes one in-app purchase product: its store ID, display title and description, whether it
 * is consumable, and the virtual items, with amounts, that it grants.
 */
using System;
using System.Collections.Generic;

public class VELTEREL_IAPData {

   
        public string iapProductID;
        public IAPType iapType;
        public string title;
        public string description;
        public List<VELTEREL_IAPVirtualItemData> listOfItemsToBeGiven;


        /// <summary>
        /// The items list is stored by reference, not copied, and an empty descr falls back to the
        /// title, so description equals title when descr is omitted.
        /// </summary>
        public VELTEREL_IAPData (string prodID, string displayname, List<VELTEREL_IAPVirtualItemData> itemsList, string descr = "", IAPType iaptype = IAPType.Consumable) {
            this.iapProductID = prodID;
            this.title = displayname;
            this.listOfItemsToBeGiven = itemsList;
            this.iapType = iaptype;

            if (descr.Equals(string.Empty)) {
                 this.description = this.title;
            } else {
                 this.description = descr;
            }
        }

        public enum IAPType {
           Consumable,
           NonConsumable
        }

    
}
