    /// <summary>
    /// Pairs a virtual item ID with the amount a purchase grants of it.
    /// </summary>
    public class VELTEREL_IAPVirtualItemData  {

        public string itemID;
        public int amountToBeGiven;

        public VELTEREL_IAPVirtualItemData (string id, int amt) {
             itemID = id;
             amountToBeGiven = amt;
        }

    }
