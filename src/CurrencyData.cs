/*
 * Serializable record pairing a virtual currency ID with its balance; the parameterless
 * constructor starts with an empty ID and a zero balance.
 */
using System;

[System.Serializable]
public class CurrencyData
{
    public string virtualCurrencyID;
    public int balance;

    public CurrencyData()
    {
        virtualCurrencyID = string.Empty;
        balance = 0;
    }

    public CurrencyData(string id, int balance)
    {
        virtualCurrencyID = id;
        this.balance = balance;
    }
}
