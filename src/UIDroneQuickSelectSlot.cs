using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// One slot in the drone quick-select list. Slots coordinate through the static droneSlotSelected
/// event, so at most one slot is highlighted at a time.
/// </summary>
public class UIDroneQuickSelectSlot : MonoBehaviour {

	// this is the drone id of the drone represented by this UI Element.
	public string DroneID;

	/// <summary>
	/// The lock object that indicates if this drone is locked or not. If locked, clicking the slot will open the key required menu
	/// </summary>
	public GameObject LockObject;

	/// <summary>
	/// The drone name text.
	/// </summary>
	public Text DroneNameText;

	/// <summary>
	/// The drone icon.
	/// </summary>
	public Image DroneIcon;

	/// <summary>
	/// The highlighter, highlights the slot if this slot has been selected.
	/// </summary>
	public Image Highlighter;

	/// <summary>
	/// The slot divider.
	/// </summary>
	public Image Divider;

	/// <summary>
	/// The drone class img.
	/// </summary>
	public Image DroneClassImg;

	/// <summary>
	/// The cg.
	/// </summary>
	public CanvasGroup cg;

	/// <summary>
	/// gameobject active if this drone has been bought.
	/// </summary>
	public GameObject BoughtIndicator;

	/// <summary>
	/// Event called when a drone slot was selected.
	/// </summary>
	public static event Action<GameObject> droneSlotSelected;

	Vector2 pos;
	float dist;
	float alphaDelta;
	float tempDist;

	Button button;

	/// <summary>
	/// This drone has been locked and cannot be selected. Will open key required menu when pressed.
	/// </summary>
	public bool isLocked;

	/// <summary>
	/// is this slot selected?
	/// </summary>
	bool isSelected;

	/// <summary>
	/// Position of this slot in the list. Index 0 is the first slot and gets no divider.
	/// </summary>
	int indexInQuickSelectList;
	/// <summary>
	/// Initialized.
	/// </summary>
	bool isInitialized;

	void Awake () {
		this.button = this.gameObject.GetComponent<Button> ();
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable, so a pooled or hidden slot stops reacting to drone
	/// loads and saves.
	/// </summary>
	void OnEnable() {
		DronesDataManager.loadDrone += DronesDataManager_loadDrone;
		droneSlotSelected += UIDroneQuickSelectSlot_droneSlotSelected;
		UIDroneQuickSelectScroller.slotsLoadComplete += UIDroneQuickSelectScroller_slotsLoadComplete;
		GameDataManager.gameSaved += GameDataManager_gameSaved;
		// This does nothing until Initialize has run, because the guard in ProcessDroneBought
		// checks isInitialized.
		ProcessDroneBought ();
	}

	void OnDisable() {
		DronesDataManager.loadDrone -= DronesDataManager_loadDrone;
		droneSlotSelected -= UIDroneQuickSelectSlot_droneSlotSelected;
		UIDroneQuickSelectScroller.slotsLoadComplete -= UIDroneQuickSelectScroller_slotsLoadComplete;
		GameDataManager.gameSaved -= GameDataManager_gameSaved;
	}

	/// <summary>
	/// Bought state can change on any save, so the indicator is refreshed each time.
	/// </summary>
	void GameDataManager_gameSaved () {
		ProcessDroneBought ();
	}

	/// <summary>
	/// Once every slot exists, the slot for the drone being viewed selects itself, so the highlight
	/// matches the menu.
	/// </summary>
	void UIDroneQuickSelectScroller_slotsLoadComplete () {
		if (CurrentGame.currViewingDrone.Equals (this.DroneID)) {
			SelectDroneSlot ();
		}
	}

	/// <summary>
	/// Every slot receives every selection. The sender highlights itself and all other slots clear,
	/// which keeps exactly one highlight.
	/// </summary>
	void UIDroneQuickSelectSlot_droneSlotSelected (GameObject obj) {
		if (obj == this.gameObject) {
			SelectAndHighlightSlot ();
		} else {
			DeselectAndUnHighlightSlot ();
		}
	}

	void DronesDataManager_loadDrone (string droneID) {
		if (this.DroneID.Equals (droneID)) {
			SelectDroneSlot ();
		}
	}

	void HandleslotLockedTo (GameObject slot) {
		if (slot == gameObject) {
			button.interactable = true;
		}
	}

	void HandleslotsDragStarted () {
		button.interactable = false;
	}

	/// <summary>
	/// Initialize the specified droneid and index.
	/// </summary>
	/// <param name="droneid">Droneid.</param>
	/// <param name="index">Index.</param>
	public void Initialize (string droneid, int index) {
		this.DroneID = droneid;
		DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneDataFor(this.DroneID);
		this.DroneNameText.text = dd._name;
		this.DroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (droneid);
		this.DroneClassImg.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass (dd._class));
		this.indexInQuickSelectList = index;
		this.isInitialized = true;
		// Starts unhighlighted. SelectDroneSlot skips raising the event while isSelected is true,
		// so isSelected must begin false for a later selection to fire.
		DeselectAndUnHighlightSlot ();
		ProcessDivider ();
		ProcessDroneBought ();
	}

	/// <summary>
	/// isInitialized must be set before this runs, because DroneID is empty until Initialize
	/// assigns it.
	/// </summary>
	void ProcessDroneBought () {
		if (!isInitialized) {
			return;
		}
		bool isBought = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneDataFor(this.DroneID).isBought;
		if (isBought) {
			this.BoughtIndicator.SetActive (true);
		} else {
			this.BoughtIndicator.SetActive (false);
		}
	}

	void ProcessDivider () {
		this.Divider.enabled = true;
		if (this.indexInQuickSelectList == 0) {
			this.Divider.enabled = false;
		}
	}

	void SelectAndHighlightSlot () {
		this.isSelected = true;
		this.Highlighter.enabled = true;
	}

	void DeselectAndUnHighlightSlot () {
		this.isSelected = false;
		this.Highlighter.enabled = false;
	}

	/// <summary>
	/// Raises the event only when not already selected, so a repeated loadDrone for the same drone
	/// does not fire it again.
	/// </summary>
	public void SelectDroneSlot () {
		if (!isSelected) {
			if (droneSlotSelected != null) {
				droneSlotSelected (this.gameObject);
			}
		}
	}

	public void LoadDrone () {
		VELTEREL_DR_Singleton<DronesDataManager>.Instance.LoadDrone (this.DroneID);
	}
}
