/*
 * Serializable record pairing a virtual item ID with its count; the parameterless constructor
 * starts with an empty ID and a zero balance.
 */
using System;

[System.Serializable]
public class VirtualItemsData
{
    public string virtualItemID;
    public int balance;

    public VirtualItemsData()
    {
        virtualItemID = string.Empty;
        balance = 0;
    }

    public VirtualItemsData(string itemID, int balance)
    {
        virtualItemID = itemID;
        this.balance = balance;
    }
}
