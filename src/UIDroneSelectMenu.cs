using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drone browse and buy screen. The viewed drone (currViewingDrone) can differ from the selected
/// drone (currSelectedDrone). Only a bought drone becomes selected.
/// </summary>
public class UIDroneSelectMenu : MonoBehaviour, IResetToDefaults {

	private enum PriceType {
		Cash,
		Gold,
		DirectPurchase
	}

	/// <summary>
	/// The handler responsible for managing the drone power parameter.
	/// </summary>
	public UISliderParamReferenceAdjuster PowerSliderAdjuster;

	/// <summary>
	/// The handler responsible for managing the drone handling parameter.
	/// </summary>
	public UISliderParamReferenceAdjuster HandlingSliderAdjuster;

	/// <summary>
	/// The handler responsible for managing the drone aero parameter.
	/// </summary>
	public UISliderParamReferenceAdjuster AeroSliderAdjuster;

	/// <summary>
	/// The drone class image related to this drone.
	/// </summary>
	public Image DroneClassImage;

	/// <summary>
	/// The customize button object, this will only be enabled if the current player has bought this drone and is allowed to be customized.
	/// </summary>
	public GameObject CustomizeButtonObj;

	/// <summary>
	/// The buy button object, will only be enabled if the current drone has not been bought.
	/// </summary>
	public GameObject BuyButtonObj;

	/// <summary>
	/// The buy button.
	/// </summary>
	public Button BuyButton;

	/// <summary>
	/// The price text.
	/// </summary>
	public Text PriceText;

	/// <summary>
	/// The price type icon.
	/// </summary>
	public Image PriceTypeIcon;

	/// <summary>
	/// The lock object, will only be active if the current drone is locked.
	/// </summary>
	public GameObject LockObj;

	/// <summary>
	/// The store buy helper script.
	/// </summary>
	public VELTEREL.Store.StoreBuyHelper SBHScript;

	/// <summary>
	/// The done button of the screen.
	/// </summary>
	public Button DoneButton;
	/// <summary>
	/// The done button image.
	/// </summary>
	public Image DoneButtonImg;

	public Text LevelReqText;

	public GameObject LevelReqObj;

	public Text BuyButtonText;

	/// <summary>
	/// List of all drone id's wrt srno.
	/// </summary>
	List<string> dronesList;

	/// <summary>
	/// Index of the viewed drone in dronesList. It is -1 if the ID is not in the list, and then
	/// Next opens index 0 and Prev does nothing.
	/// </summary>
	int currIndex;

	int currDronePrice;
	/// <summary>
	/// Remembered so the buy button delegate charges the price that was last displayed.
	/// </summary>
	PriceType currDronePriceType;

	public static event Action menuOpened;
	public static event Action menuClosed;

	void OnEnable () {
		DronesDataManager.loadDrone += DronesDataManager_loadDrone;
	}

	void OnDisable () {
		DronesDataManager.loadDrone -= DronesDataManager_loadDrone;
	}

	/// <summary>
	/// A load of the already viewed drone only refreshes the buttons. Any other drone goes through
	/// the full load, which also moves currIndex.
	/// </summary>
	void DronesDataManager_loadDrone (string droneid) {

		if (CurrentGame.currViewingDrone.Equals (droneid)) {
			CheckForDroneOwnership (droneid);
		} else {
			LoadDroneData (droneid);
		}
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public void Initialize () {

		this.dronesList =  VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetAllDroneIDS ();

		LoadLastSelectedDrone ();

		if (menuOpened != null) {
			menuOpened ();
		}

		CheckForTutorialHint ();
	}

	void CheckForTutorialHint () {
		// The key is set to 1 before the hint is shown, so the hint appears only on the first
		// opening.
		if (PlayerPrefs.GetInt ("TutorialCustomizeDrone", 0) == 0) {
			PlayerPrefs.SetInt ("TutorialCustomizeDrone", 1);
			VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_TutorialCustomizeDrone");
		}
	}

	/// <summary>
	/// Loads the last selected drone the user had chosen.
	/// </summary>
	void LoadLastSelectedDrone () {
		string prevDroneID = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetCurrentSelectedDroneID ();
		LoadDroneData (prevDroneID);
	}

	void LoadDroneData (string droneID) {

		// Unknown or stale saved IDs fall back to the default drone, so the rest of this method
		// always has valid data.
		if (!VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist (droneID)) {
			droneID = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID ();
		}

		// Must be set before LoadDrone. That call raises loadDrone, and the handler above compares
		// against currViewingDrone; without this order it would recurse into LoadDroneData.
		CurrentGame.currViewingDrone = droneID;
		VELTEREL_DR_Singleton<DronesDataManager>.Instance.LoadDrone (droneID);

		CheckForDroneOwnership (droneID);		//this will update the buttons

		UpdateSliderParams ();

		DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(droneID);

		this.DroneClassImage.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (
			VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass (dd._class));

		currIndex = dronesList.IndexOf (droneID);
	}

	/// <summary>
	/// Loads the drone data from index based on the dronesList.
	/// </summary>
	/// <param name="index">given index.</param>
	void LoadDroneData (int index) {

		// Out-of-range indices are ignored, so Next and Prev stop at the ends of the list instead
		// of wrapping.
		if (index >= 0 && index < dronesList.Count)
			LoadDroneData (dronesList[index]);
	}

	/// <summary>
	/// Loads the next drone.
	/// </summary>
	public void LoadNextDrone () {
		LoadDroneData (currIndex + 1);
	}

	/// <summary>
	/// Loads the previous drone.
	/// </summary>
	public void LoadPrevDrone () {
		LoadDroneData (currIndex - 1);
	}

	void UpdateSliderParams () {
		// The sliders compare the selected drone with the viewed drone. After buying or selecting,
		// both are the same drone, so the sliders show no difference.
		DroneData prevDD = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(CurrentGame.currSelectedDrone);
		DroneData currDD = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(CurrentGame.currViewingDrone);

		int prevDronePower = prevDD._power;
		int prevDroneHandling = prevDD._handling;
		int prevDroneAero = prevDD._aerodynamics;

		PowerSliderAdjuster.SetNewValue(prevDronePower, currDD._power);
		HandlingSliderAdjuster.SetNewValue(prevDroneHandling, currDD._handling);
		AeroSliderAdjuster.SetNewValue(prevDroneAero, currDD._aerodynamics);
	}

	/// <summary>
	/// Checks for drone ownership, if the drone has been bought the appropriate buttons are activated. If not bought other buttons are activated.]
	/// Will set the correct pricing.
	/// </summary>
	/// <param name="droneID">Drone I.</param>
	void CheckForDroneOwnership (string droneID) {
		GDM_DroneData gdm_dd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneDataFor(droneID);
		DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(droneID);

		// Reset first because the previous drone may have enabled the store helper or shown the
		// level requirement.
		SBHScript.enabled = false;
		LevelReqObj.SetActive (false);

		// A drone without game-save data leaves the buttons and lock exactly as they were.
		if (gdm_dd != null) {
			if (gdm_dd.isBought) {
				if (dd._isNotCustomizable) {
					CustomizeButtonObj.SetActive (false);
				} else {
					CustomizeButtonObj.SetActive (true);
				}
				BuyButtonObj.SetActive (false);
				DisableLock ();

				SetCurrentSelectedDrone (droneID);
			} else {

				// The level requirement is shown only if it was not already waived with a key and
				// the player's level is below it.
				if (!VELTEREL_DR_Singleton<GameDataManager>.Instance.GetFreeFromLevelReq(dd._id)) {
					if (VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel < dd._levelReq) {
						LevelReqText.text = dd._levelReq.ToString ();
						LevelReqObj.SetActive (true);
					}
				}

				CustomizeButtonObj.SetActive (false);
				BuyButtonObj.SetActive (true);
				EnableLock ();

				ProcessPriceAndBuyButtonLogic (dd);
			}
		}
	}

	void ProcessPriceAndBuyButtonLogic (DroneData dd) {
		// Price precedence is cash first, then gold, then in-app purchase. A drone with both a
		// cash price and a gold price is sold only for cash.
		if (dd._priceInCash > 0) {
			PriceTypeIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("DollarCoin");
			PriceText.text = dd._priceInCash.ToString ();

			currDronePrice = dd._priceInCash;
			currDronePriceType = PriceType.Cash;

			CheckAndSetBuyButton (dd);
		} else if (dd._priceInGold > 0) {
			PriceTypeIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("GoldCoin");
			PriceText.text = dd._priceInGold.ToString ();

			currDronePrice = dd._priceInGold;
			currDronePriceType = PriceType.Gold;

			CheckAndSetBuyButton (dd);
		} else {
			SBHScript.prod_id = dd._directPurchaseProductID;

			// if the drone was paid for between the time the storeBuyHelper intialized and this screen intialized, then this drone is not yet unlocked in game data manager.
			// this if-else will handle this specific situation. No need to check for player iap anymore.
			if (RalraTo.VirtualStorage.GetItemBalance(SBHScript.prod_id) > 0) {
				UnlockDrone (dd._id);
			} else {
				PriceTypeIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("UIEmpty");
				PriceText.text = SBHScript.GetPrice (SBHScript.prod_id);
				currDronePriceType = PriceType.DirectPurchase;

				CheckAndSetBuyButton (dd);
			}
		}
	}

	void CheckAndSetBuyButton (DroneData dd) {
		// Listeners are cleared because the same button is reused for every drone viewed.
		this.BuyButton.onClick.RemoveAllListeners ();
		if (VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel < dd._levelReq) {
			if (!VELTEREL_DR_Singleton<GameDataManager>.Instance.GetFreeFromLevelReq(dd._id)) {
				this.BuyButtonText.text = VELTEREL_DR_Strings.UNLOCK;
				this.BuyButton.onClick.AddListener (delegate {
					GameObject keyMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_KeyRequiredMenu");
					// A successful key use waives the level requirement permanently. The button
					// then switches from Unlock to Buy in place, without reloading the drone.
					keyMenu.GetComponent<UIKeyRequiredMenu> ().Initialize (delegate(bool isSuccess) {
						if (isSuccess) {
							VELTEREL_DR_Singleton<GameDataManager>.Instance.SetFreeFromLevelReq(dd._id);
							this.LevelReqObj.SetActive (false);
							AddAppropriateBuyButtonListener (dd);
						}
					});
				});
			} else {
				AddAppropriateBuyButtonListener (dd);
			}
		} else {
			AddAppropriateBuyButtonListener (dd);
		}
	}

	void AddAppropriateBuyButtonListener (DroneData dd) {
		this.BuyButtonText.text = VELTEREL_DR_Strings.BUY;
		// Cleared again so the Unlock listener added above does not remain alongside the Buy
		// listener.
		this.BuyButton.onClick.RemoveAllListeners ();
		if (currDronePriceType == PriceType.DirectPurchase) {
			this.BuyButton.onClick.AddListener (delegate {
				SBHScript.BuyMarketItem ();
			});
			// The store helper is enabled only for in-app purchase drones. CheckForDroneOwnership
			// disables it again on every drone change.
			SBHScript.enabled = true;
		} else {
			this.BuyButton.onClick.AddListener (delegate {
				BuyDrone (dd._id);
			});
		}
	}

	/// <summary>
	/// Disables the done button and locks the drone.
	/// </summary>
	void EnableLock () {
		this.LockObj.SetActive (true);
		DoneButton.interactable = false;
		this.DoneButtonImg.color = Color.gray;
	}

	/// <summary>
	/// Disables the lock and activates the done button.
	/// </summary>
	void DisableLock () {
		this.LockObj.SetActive (false);
		DoneButton.interactable = true;
		this.DoneButtonImg.color = Color.white;
	}

	/// <summary>
	/// Unlocks the drone.
	/// </summary>
	/// <param name="droneID">Drone I.</param>
	void UnlockDrone (string droneID) {
		VELTEREL_DR_Singleton<DronesDataManager>.Instance.UnlockDrone (droneID);
		// Buying also selects the drone, so leaving the screen keeps it selected.
		SetCurrentSelectedDrone (droneID);
		this.BuyButtonObj.SetActive (false);
		if (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(droneID)._isNotCustomizable) {
			CustomizeButtonObj.SetActive (false);
		} else {
			CustomizeButtonObj.SetActive (true);
		}

		DisableLock ();
	}

	void BuyDrone (string droneID) {
		// DirectPurchase has no case here, because in-app purchases go through SBHScript instead.
		switch (currDronePriceType) {
		case PriceType.Cash:
			// Affordability is checked before deducting. With 500 cash and a price of 800, nothing
			// is taken and the shortage prompt is shown.
			if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash >= currDronePrice) {
				VELTEREL_DR_Singleton<ResourceManager>.Instance.TakeCash (currDronePrice);
				UnlockDrone (droneID);
			} else {
				VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientCash (currDronePrice);
			}
			break;
		case PriceType.Gold:
			if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold >= currDronePrice) {
				VELTEREL_DR_Singleton<ResourceManager>.Instance.TakeGold (currDronePrice);
				UnlockDrone (droneID);
			} else {
				VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientGold (currDronePrice);
			}
			break;
		}
	}


	/// <summary>
	/// Sets the drone specified droneID as the current selected drone.
	/// </summary>
	/// <param name="droneid">Droneid.</param>
	void SetCurrentSelectedDrone (string droneid) {
		VELTEREL_DR_Singleton<DronesDataManager>.Instance.SetCurrentSelectedDrone (droneid);
		UpdateSliderParams ();
	}

	/// <summary>
	/// All done, returns to main menu.
	/// </summary>
	public void SelectAndReturnToMainMenu () {
		// Saves right after queuing the pool return, so the selection made here is persisted.
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (this.gameObject, delegate {
			VELTEREL_DR_Singleton<GameManager>.Instance.ShowMainMenu ();
		});
		VELTEREL_DR_Singleton<GameDataManager>.Instance.Save ();
	}

	/// <summary>
	/// Handles the event when customize button is called, pops the drone customize menu.
	/// </summary>
	public void OpenCustomizeMenu () {
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (this.gameObject, delegate {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_DroneCustomizeMenu").GetComponent<UIDroneCustomizeMenu> ().Initialize (VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript);
		});
	}

	/// <summary>
	/// Goes back with prev selected drone.
	/// </summary>
	public void GoBackWithPrevSelected () {
		// Reloading the last saved drone discards any unbought drone that was only being viewed
		// before returning.
		LoadLastSelectedDrone ();
		SelectAndReturnToMainMenu ();
	}

	public void ResetToDefaults () {
		if (menuClosed != null) {
			menuClosed ();
		}
	}
}
