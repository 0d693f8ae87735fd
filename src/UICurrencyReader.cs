using System;
using UnityEngine;
using UnityEngine.UI;
using RalraTo;

/// <summary>
/// Shows one currency balance and counts up or down to new values.
/// </summary>
public class UICurrencyReader : MonoBehaviour
{
	/// <summary>
	/// The amount.
	/// </summary>
	public Text Amount;

	/// <summary>
	/// The currency I.
	/// </summary>
	public string CurrencyID;

	/// <summary>
	/// The current amount.
	/// </summary>
	private int currAmount;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		VirtualItem.onItemBalanceUpdated += HandleonVirtualItemBalanceUpdated;
		VirtualStorage.onVirtualStorageInit += HandleonVirtualStorageInit;
		// Reads on enable as well as Start because the panel may be shown again after balances
		// changed while hidden.
		ReadCurrency();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		VirtualItem.onItemBalanceUpdated -= HandleonVirtualItemBalanceUpdated;
		VirtualStorage.onVirtualStorageInit -= HandleonVirtualStorageInit;
	}

	/// <summary>
	/// Handles the onv virtual storage init.
	/// </summary>
	void HandleonVirtualStorageInit()
	{
		currAmount = RalraTo.VirtualStorage.GetItemBalance(CurrencyID);
		this.SetAmount(currAmount);
	}

	/// <summary>
	/// Handles the onv virtual item balance updated.
	/// </summary>
	/// <param name="vi">Vi.</param>
	/// <param name="balance">Balance.</param>
	/// <param name="amountAdded">Amount added.</param>
	void HandleonVirtualItemBalanceUpdated(VirtualItem vi, int balance, int amountAdded)
	{
		if(vi.ItemID.Equals(CurrencyID))
		{
			currAmount = balance;
			// Counts from the old balance: a balance of 150 after adding 50 counts from 100 to 150
			// over 0.7 s.
			int prevAmount = currAmount - amountAdded;
			LeanTween.value(this.gameObject, this.SetAmount, prevAmount, balance, 0.7f).setEase(LeanTweenType.easeOutSine).setIgnoreTimeScale(true);
		}
		else
		{
			// An update for another item still triggers a fresh read of this currency.
			ReadCurrency();
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		ReadCurrency();
	}

	/// <summary>
	/// Reads the currency.
	/// </summary>
	private void ReadCurrency()
	{
		currAmount = RalraTo.VirtualStorage.GetItemBalance(CurrencyID);
		this.SetAmount(currAmount);
	}

	/// <summary>
	/// Sets the amount.
	/// </summary>
	/// <param name="value">Amount.</param>
	private void SetAmount(float value)
	{
		// Tween values are fractional, so the shown figure is rounded down to a whole number.
		Amount.text = Mathf.FloorToInt(value).ToString();
	}
}
