/*
 * Keeps a cached Cash and Gold balance mirrored from VirtualStorage and turns balance-change
 * events into game statistics and saved item details. When storage initialises, both balances are
 * read and the manager unregisters itself from the splash screen. After that, each balance-updated
 * event refreshes the cache, adds positive amounts to running totals, logs earned or spent stats
 * and forwards the item to GameDataManager by item type. The Give and Take methods only call
 * VirtualStorage. The cached values change only through the event handlers or the UpdateGold and
 * UpdateCash setters.
 */
using UnityEngine;
using System;
using DG.Tweening;
using RalraTo;

public class ResourceManager: VELTEREL_DR_Singleton<ResourceManager> {
		
	public enum ResourceType {Cash,Gold,VirtualGood};


	int cash;
	int gold;
	/// <summary>
	/// Running sum of positive gold amounts received by this instance; spending never lowers it.
	/// </summary>
	int totalGold;
	int totalCash;

	GameObject coinsUI;
	System.Action genericAction;

	public int Cash { 
		get { 
			return cash;
		}
	}
	public int Gold { 
		get { 
			return gold;
		}
	}

	public void UpdateGold(int amt)
	{
		gold = amt;
	}
	public void UpdateCash(int amt)
	{
		cash = amt;
	}

	public int TotalGoldCollected
	{
		get
		{
			return totalGold;
		}
	}
		
	void OnLevelWasLoaded(int level) {

	}

	/// <summary>
	/// The subscriptions here must stay paired with the removals in OnDisable so a disabled manager
	/// receives no events.
	/// </summary>
	void OnEnable()
	{
		VirtualItem.onItemBalanceUpdated += onVirtualItemBalanceUpdated;
		VirtualStorage.onVirtualStorageInit += HandleonVirtualStorageInit;
		GameDataManager.gameSaveUpdated += HandlegameSaveUpdated;
	}

	void OnDisable()
	{
		VirtualItem.onItemBalanceUpdated -= onVirtualItemBalanceUpdated;
		VirtualStorage.onVirtualStorageInit -= HandleonVirtualStorageInit;
		GameDataManager.gameSaveUpdated -= HandlegameSaveUpdated;
	}

	void HandlegameSaveUpdated ()
	{
		
	}

	void HandleonVirtualStorageInit ()
	{
		cash = VirtualStorage.GetItemBalance("Cash");
		gold = VirtualStorage.GetItemBalance("Gold");
		// Called only after both balances are cached, so the splash screen is not released before
		// Cash and Gold hold real values.
		InitComplete();
	}

	void InitComplete()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}
	#region VirtualItem Updated
	void onVirtualItemBalanceUpdated(VirtualItem virtualItem,int balance,int amountAdded)
	{
		// A zero change is ignored completely, including the GameDataManager forwarding below.
		if(amountAdded != 0)
		{
			if(virtualItem.ItemID ==  "Gold")
			{
				UpdateGold(balance);
				if(amountAdded > 0)
				{
					totalGold+= amountAdded;
					LogGameStat ("STAT_GOLD_EARNED",amountAdded);
				}

				else
				{
					// Spending arrives as a negative amount, so an amountAdded of -50 logs 50 gold
					// spent.
					LogGameStat ("STAT_GOLD_SPENT",Mathf.Abs(amountAdded));
				}
			}
			else if(virtualItem.ItemID == "Cash")
			{
				UpdateCash(balance);
				if(amountAdded > 0)
				{
					totalCash+= amountAdded;
					LogGameStat ("STAT_CASH_EARNED",amountAdded);
				}
				else
				{
					LogGameStat ("STAT_CASH_SPENT",Mathf.Abs(amountAdded));
				}
			}

			else if(virtualItem.ItemID == "XP")
			{
				// XP uses the new balance as a max stat rather than the delta.
				GameStatistics.Instance.LogMaxStat("STAT_TOTAL_XP",balance);
			}

			// This forwarding runs for every item ID with a non-zero change, not only Gold, Cash
			// and XP.
			if(virtualItem.ItemType ==  VirtualItem.VirtualItemType.Currency)
			{
				
				GameDataManager.Instance.UpdateCurrencyDetails(virtualItem, balance);
			}
			else if(virtualItem.ItemType == VirtualItem.VirtualItemType.NonConsumable)
			{
				GameDataManager.Instance.UpdateVirtualItemDetails(virtualItem, balance);
			}
		}
	}
	#endregion
	#region Virtual Item controller

	/// <summary>
	/// Only Cash and Gold are routed; VirtualGood matches no case and does nothing.
	/// </summary>
	public  void AddResource(ResourceType rtype, int amount)
	{
		switch(rtype)
		{
		case ResourceType.Cash: GiveCash(amount); break;
		case ResourceType.Gold: GiveGold(amount); break;
		}
	}

	public void  GiveCash(int value)
	{
		VirtualStorage.GiveItem ("Cash", value);
	}

	/// <summary>
	/// The sound plays after TakeItem returns, whatever that call did with the balance.
	/// </summary>
	public void TakeCash(int value)
	{
		VirtualStorage.TakeItem ("Cash", value);
		AudioManager.Instance.PlayAudioClip("ChaChing");
	}
	public void GiveGold(int value)
	{
		VirtualStorage.GiveItem ("Gold", value);
	}

	public void TakeGold(int value)
	{
		VirtualStorage.TakeItem ("Gold", value);
		AudioManager.Instance.PlayAudioClip("ChaChing");
	}

	public int GetVirtualItemBalance(string itemid)
	{
		return VirtualStorage.GetItemBalance (itemid);
	}

	public void GiveVirtualItem(string itemid,int amt)
	{
		VirtualStorage.GiveItem(itemid,amt);
	}

	void LogGameStat(string ID,int amount){
		GameStatistics.Instance.LogIncreasingStat(ID,amount);
	}

	#endregion
	#region  Common Notification Screens
	public void ShowInsufficientCash(int requiredCash)
	{
		// The shortfall uses the cached Cash: a required 500 with Cash 320 shows 180. The popup
		// callback ignores its bool and opens the store.
		UISystem.Instance.OpenInfoPopUp(string.Format(VELTEREL_DR_Strings.CASH_REQUIRED, requiredCash - Cash),"DollarStack",(bool val) => { 
			GameManager.Instance.OpenStore();
		});
	}

	public void ShowInsufficientGold(int requiredGold)
	{
		UISystem.Instance.OpenInfoPopUp(string.Format(VELTEREL_DR_Strings.GOLD_REQUIRED,requiredGold - Gold),"GoldBarStack",(bool val) =>{ 
			GameManager.Instance.OpenStore();
		});
	}
	#endregion



}
