/*
 * Asks the player to spend one key item to unlock something and reports the outcome through a
 * callback. The button's text and click action are rebuilt from the current key balance on
 * Initialize and on each balance update while enabled. With no keys the button opens the store;
 * otherwise it takes one key, plays a sound, reports true and closes the menu. Cancel reports
 * false.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIKeyRequiredMenu : MonoBehaviour
{
	public Text BuyUnlockButtonText;
	public Button BuyUnlockButton;

	private Action<bool> confirmCallback;

	void OnEnable()
	{
		// Cleared on each enable so a pooled menu does not keep a previous caller's callback.
		confirmCallback = null;
		RalraTo.VirtualItem.onItemBalanceUpdated += VirtualItem_onItemBalanceUpdated;
	}

	void OnDisable()
	{
		RalraTo.VirtualItem.onItemBalanceUpdated -= VirtualItem_onItemBalanceUpdated;
	}

	private void VirtualItem_onItemBalanceUpdated(RalraTo.VirtualItem item, int balance, int amtAdded)
	{
		CheckKeyCountAndInit();
	}

	public void Initialize(Action<bool> isSuccessCallback)
	{
		confirmCallback = isSuccessCallback;
		CheckKeyCountAndInit();
	}

	private void CheckKeyCountAndInit()
	{
		int keycount = VELTEREL_DR_Singleton<ResourceManager>.Instance.GetVirtualItemBalance("velterel_dr_key");
		// A balance of zero or below switches the button to buying.
		if (keycount <= 0)
		{
			BuyUnlockButtonText.text = VELTEREL_DR_Strings.BUY;
			// Listeners are removed before adding so repeated refreshes do not stack actions on
			// one click.
			BuyUnlockButton.onClick.RemoveAllListeners();
			BuyUnlockButton.onClick.AddListener(() =>
			{
				VELTEREL_DR_Singleton<GameManager>.Instance.OpenStore();
			});
		}
		else
		{
			BuyUnlockButtonText.text = VELTEREL_DR_Strings.UNLOCK;
			BuyUnlockButton.onClick.RemoveAllListeners();
			BuyUnlockButton.onClick.AddListener(() =>
			{
				RalraTo.VirtualStorage.TakeItem("velterel_dr_key", 1);
				VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip("ChaChing", 1f, false, false, LeanTweenType.linear);
				confirmCallback(true);
				CloseMenu();
			});
		}
	}

	public void CancelButtonPressed()
	{
		// Reports false but leaves closing the menu to the caller.
		confirmCallback (false);
	}

	public void CloseMenu()
	{
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, null);
	}
}
