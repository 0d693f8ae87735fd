/*
 * Runs the drone customization screen, which has paint, lights and nameplate tabs. Initialize
 * stores the drone and raises selectActiveCustomizeType(Paint). The type toggles answer with
 * droneCustomizeTypeSelected, which comes back here into CustomizeTypeSelected. Each edit (a
 * color, a light type or nameplate text) is written into the drone's session customization data.
 * ProcessBuyButtonLogic then compares that data with the stored data from GameDataManager and sets
 * up the one shared buy button as a fit, buy, recolor or unlock button. Only a button press saves
 * the session data; switching tabs or closing pushes the stored data back onto the drone.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using Crosstales.BWF;
using Crosstales.BWF.Data;
using Crosstales.BWF.Filter;
using Crosstales.BWF.GUI;
using Crosstales.BWF.Manager;
using Crosstales.BWF.Provider;

public class UIDroneCustomizeMenu : MonoBehaviour,IResetToDefaults
{
    public GameObject BuyButtonObj;

    public Text BuyButtonText;
    public Button BuyButton;

    public Text LevelReqText;
    public GameObject LevelReqObj;
    public Text BuyCostText;
    public Image BuyCostTypeIcon;

    public GameObject DroneLightsMenu;
    public GameObject DroneNameplateMenu;


    public GameObject ColorPicker;
    public GameObject ColorPickerForLight;
    /// <summary>
    /// selectActiveLightType is raised with the stored active light type when the Lights tab opens.
    /// selectActiveCustomizeType is raised by Initialize to open the Paint tab. menuOpened and
    /// menuClosed are raised by Initialize and ResetToDefaults.
    /// </summary>
    public static event Action<DroneLightsData.LightType> selectActiveLightType;
    public static event Action<CustomizeType> selectActiveCustomizeType;
    public static event Action menuOpened;
    public static event Action menuClosed;

    public InputField NamePlateIF;

    /// <summary>
    /// Set by Initialize. Every event handler below logs and returns while this is null, so events
    /// that arrive before Initialize are ignored.
    /// </summary>
    private Drone currDroneScript;
    /// <summary>
    /// Decides how ColorPicked applies a color and which pricing path ProcessBuyButtonLogic takes.
    /// </summary>
    private CustomizeType currActiveCustomizeType;

    private DroneLightsData currActiveLightType;

    public enum CustomizeType
    {
        Paint,
        Lights,
        Nameplate
    }

    enum ColorPickerType
    {
        Paint,
        Light
    }

    /// <summary>
    /// Subscriptions to the static events are paired with the removals in OnDisable, so an inactive
    /// menu does not react to toggles, pickers or room events.
    /// </summary>
    void OnEnable()
    {
        UILightTypeToggle.lightTypeSelected += UILightTypeToggle_lightTypeSelected;
        UIDroneCustomizeTypeToggle.droneCustomizeTypeSelected += UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected;
        UIColorPicker.colorPicked += UIColorPicker_colorPicked;
        UINameplateEnterMenu.textEntered += UINameplateEnterMenu_textEntered;
        UIMPRoom.rtmRoomOpened += UIMPRoom_rtmRoomOpened;
    }

    void OnDisable()
    {
        UILightTypeToggle.lightTypeSelected -= UILightTypeToggle_lightTypeSelected;
        UIDroneCustomizeTypeToggle.droneCustomizeTypeSelected -= UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected;
        UIColorPicker.colorPicked -= UIColorPicker_colorPicked;
        UINameplateEnterMenu.textEntered -= UINameplateEnterMenu_textEntered;
        UIMPRoom.rtmRoomOpened -= UIMPRoom_rtmRoomOpened;
    }

    /// <summary>
    /// When UIMPRoom raises rtmRoomOpened, the menu closes the same way as the close path does, and
    /// unbought edits are dropped.
    /// </summary>
    void UIMPRoom_rtmRoomOpened()
    {
        CloseAndReturnToDroneSelectMenu();
    }

    void UINameplateEnterMenu_textEntered(string text)
    {

        if (currDroneScript == null)
        {
            Debug.Log("currdrone script null");
            return;
        }

        // The text passes through the Crosstales bad-word filter's ReplaceAll, so the filtered
        // text is what gets previewed on the drone and priced.
        text = Crosstales.BWF.BWFManager.ReplaceAll(text);
        NameplateTextChanged(text);
    }

    void UIColorPicker_colorPicked(Color col)
    {
        if (currDroneScript == null)
        {
            Debug.Log("currdrone script null");
            return;
        }

        ColorPicked(col);

    }

    void UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected(CustomizeType custtype)
    {
        if (currDroneScript == null)
        {
            Debug.Log("currdrone script null");
            return;
        }

        CustomizeTypeSelected(custtype);
    }

    void UILightTypeToggle_lightTypeSelected(DroneLightsData.LightType type)
    {
        if (currDroneScript == null)
        {
            Debug.Log("currdrone script null");
            return;
        }

        LightTypeSelected(type);

    }

    #region customize type selection

    /// <summary>
    /// ResetUI hides every sub-panel first. The stored data is then pushed back onto the drone, so
    /// an unbought edit in one tab, such as a new paint color, is dropped when another tab opens.
    /// </summary>
    void CustomizeTypeSelected(CustomizeType custtype)
    {
        ResetUI();
        ResetDroneCustomizeDataToLatestAvailable();
        
        currActiveCustomizeType = custtype;
        switch (custtype)
        {
            case CustomizeType.Paint:
                SetColorPicker(ColorPickerType.Paint, true);
                break;
            case CustomizeType.Lights:
                DroneLightsMenu.SetActive(true);
                // The Lights tab reads the stored data, not the session data, so the light toggles
                // start from the light type the player last saved.
                DroneCustomizationData dcdlights = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(CurrentGame.currViewingDrone);
                if(selectActiveLightType!=null)
                    selectActiveLightType(dcdlights.activeLightType);
                break;
            case CustomizeType.Nameplate:
                DroneNameplateMenu.SetActive(true);
                break;
            default:
                break;
        }
    }


	#endregion

	#region Light Selection

	/// <summary>
	/// Reads the stored customization data, sets its active light type, and applies it to the drone
	/// as the session data. The buy button is then re-evaluated against the stored data. None hides
	/// the light color picker; Normal and Strobes show it.
	/// </summary>
	void LightTypeSelected(DroneLightsData.LightType type)
    {
        DroneCustomizationData sdcd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(CurrentGame.currViewingDrone);
        switch (type)
        {
            case DroneLightsData.LightType.None:
                SetColorPicker(ColorPickerType.Light, false);
                sdcd.activeLightType = DroneLightsData.LightType.None;
                break;
            case DroneLightsData.LightType.Normal:
                sdcd.activeLightType = DroneLightsData.LightType.Normal;
                SetColorPicker(ColorPickerType.Light, true);
                break;
            case DroneLightsData.LightType.Strobes:
                sdcd.activeLightType = DroneLightsData.LightType.Strobes;
                SetColorPicker(ColorPickerType.Light, true);
                break;
        }

        // ProcessBuyButtonLogic needs the session data already on the drone, because it reads
        // CurrSessionDCD to compare.
        currDroneScript.SetDroneCustomizationData(sdcd);
        ProcessBuyButtonLogic();
    }

    #endregion

    #region color picking

    /// <summary>
    /// Converts the color to a hex string and writes it into the session data for the open tab. In
    /// the Paint tab it becomes the paint color. In the Lights tab it becomes the color of
    /// whichever light type is currently active. In the Nameplate tab the color is ignored, but the
    /// buy button is still refreshed.
    /// </summary>
    void ColorPicked(Color col)
    {
        switch (currActiveCustomizeType)
        {
            case CustomizeType.Paint:
                DroneCustomizationData sdcd_paint = currDroneScript.CurrSessionDCD;
                sdcd_paint.paintData._paintColorHex = VELTEREL_Utilities.colorToHex(col);
                currDroneScript.SetDroneCustomizationData(sdcd_paint);           
                break;
            case CustomizeType.Lights:
                DroneCustomizationData sdcd_lights = currDroneScript.CurrSessionDCD;
                sdcd_lights.lightsData[sdcd_lights.activeLightType]._lightColorHex = VELTEREL_Utilities.colorToHex(col);
                currDroneScript.SetDroneCustomizationData(sdcd_lights);
                break;
            default:
                break;
        }

        ProcessBuyButtonLogic();
    }

    #endregion
    #region color picker enable

    /// <summary>
    /// Both pickers are hidden first, so at most one is ever active. Passing val as false leaves
    /// both hidden.
    /// </summary>
    void SetColorPicker(ColorPickerType pickerType, bool val)
    {
        ColorPicker.SetActive(false);
        ColorPickerForLight.SetActive(false);

        if (pickerType == ColorPickerType.Light)
        {
            ColorPickerForLight.SetActive(val);
        }

        if (pickerType == ColorPickerType.Paint)
        {
            ColorPicker.SetActive(val);
        }
    }

    #endregion

    #region nameplate logic

    /// <summary>
    /// The filtered text is previewed on the drone through the session data before the buy button
    /// is priced.
    /// </summary>
    void NameplateTextChanged(string text)
    {
        DroneCustomizationData sdcd_nameplate = currDroneScript.CurrSessionDCD;
        sdcd_nameplate.namePlateData._nameText = text;
        currDroneScript.SetDroneCustomizationData(sdcd_nameplate);
        ProcessBuyButtonLogic();
    }
    #endregion

    #region buying logic
    /// <summary>
    /// The buy button and level requirement start hidden, so a branch that finds nothing to buy
    /// leaves them hidden. dcd is the stored data and sdcd is the drone's session data; every
    /// pricing method decides by comparing the two.
    /// </summary>
    void ProcessBuyButtonLogic()
    {
        BuyButtonObj.SetActive(false);
        LevelReqObj.SetActive(false);

        DroneCustomizationData dcd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(CurrentGame.currViewingDrone);
        DroneCustomizationData sdcd = currDroneScript.CurrSessionDCD;
        switch (currActiveCustomizeType)
        {
            case CustomizeType.Paint://after color change
                ProcessPaintBuyButtonLogic(dcd, sdcd);               
                break;
            case CustomizeType.Lights:
                ProcessLightsBuyButtonLogic(dcd, sdcd);
               
                break;
            case CustomizeType.Nameplate://after nameplate text change
                ProcessNameplateBuyButtonLogic(dcd, sdcd);
                break;
        }
    }

    /// <summary>
    /// Shows a button only when the session nameplate text differs from the stored text. If the
    /// stored data already marks the nameplate as free from its level requirement, the button is a
    /// plain buy at _namePlateCost. Otherwise, below _namePlateLevelReq it becomes an unlock
    /// button; at or above that level it is a plain buy, and the free flag is not set.
    /// </summary>
    void ProcessNameplateBuyButtonLogic(DroneCustomizationData dcd, DroneCustomizationData sdcd)
    {
        DroneCommonData dcomd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneCommonDataForDrone(CurrentGame.currViewingDrone);
        if (!sdcd.namePlateData._nameText.Equals(dcd.namePlateData._nameText))
        {
            BuyButtonObj.SetActive(true);
            if (dcd.namePlateData.isFreeFromLevelReq)
            {//nameplate already free from level requirement
                AddBuyButtonListenerForAmt(dcomd._namePlateCost, sdcd, VELTEREL_DR_Strings.BUY);
            }
            else
            {//nameplate may be locked by level so process it
                if (VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel < dcomd._namePlateLevelReq)
                {
                    LevelReqObj.SetActive(true);
                    LevelReqText.text = dcomd._namePlateLevelReq.ToString();
                    BuyButtonText.text = VELTEREL_DR_Strings.UNLOCK;
                    BuyCostText.text = dcomd._namePlateCost.ToString();
                    // Clearing the listeners keeps one click handler on the shared button; without
                    // this, handlers wired for an earlier edit would run too.
                    BuyButton.onClick.RemoveAllListeners();
                    BuyButton.onClick.AddListener(() => {
                        // Pressing unlock opens the pooled UI_KeyRequiredMenu. Nothing is charged
                        // or saved unless its callback reports success.
                        GameObject krm = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_KeyRequiredMenu");
                        krm.GetComponent<UIKeyRequiredMenu>().Initialize((isSuccess) => {
                            if (isSuccess)
                            {
                                // The free flag is set on both the session and the stored data, so
                                // whichever is saved next carries it. The stored data is saved at
                                // once, and the button is then rewired as a normal buy.
                                sdcd.namePlateData.isFreeFromLevelReq = true;
                                dcd.namePlateData.isFreeFromLevelReq = true;
                                VELTEREL_DR_Singleton<GameDataManager>.Instance.SetDroneCustomizationData(CurrentGame.currViewingDrone, dcd);
                                LevelReqObj.SetActive(false);
                                AddBuyButtonListenerForAmt(dcomd._namePlateCost, sdcd, VELTEREL_DR_Strings.BUY);
                            }
                        });
                    });
                }
                else
                {
                    AddBuyButtonListenerForAmt(dcomd._namePlateCost, sdcd, VELTEREL_DR_Strings.BUY);
                }
            }
        }
    }
	/// <summary>
	/// Paint has no level requirement: any change of the hex color from the stored one offers a buy
	/// at _paintCost.
	/// </summary>
	void ProcessPaintBuyButtonLogic(DroneCustomizationData dcd, DroneCustomizationData sdcd)
    {
        if (!sdcd.paintData._paintColorHex.Equals(dcd.paintData._paintColorHex))
        {
            BuyButtonObj.SetActive(true);
            BuyButtonText.text = VELTEREL_DR_Strings.BUY;
            DroneCommonData dcomd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneCommonDataForDrone(CurrentGame.currViewingDrone);
            BuyCostText.text = dcomd._paintCost.ToString();
            AddBuyButtonListenerForAmt(dcomd._paintCost, sdcd, VELTEREL_DR_Strings.BUY);
        }
    }

    /// <summary>
    /// Prices a lights edit in two branches. If the active light type differs from the stored one
    /// and that type is not yet bought, None fits for free, while Normal and Strobes cost full
    /// price and are level-gated like the nameplate. If that type is already bought, an unchanged
    /// color fits for free and a changed color is a half-price recolor. If the type is unchanged,
    /// an unchanged color hides the button and a changed color is a half-price recolor.
    /// </summary>
    void ProcessLightsBuyButtonLogic(DroneCustomizationData dcd, DroneCustomizationData sdcd)
    {
        // The button is shown and cleared up front. Every branch below rewrites its text and
        // handler, and a few hide it again.
        BuyButtonObj.SetActive(true);
        BuyButton.onClick.RemoveAllListeners();
        DroneCommonData dcomd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneCommonDataForDrone(CurrentGame.currViewingDrone);
        DroneLightsData.LightType currSelectedLightType = sdcd.activeLightType;
        //if selected active type is different from prev active light

        if (sdcd.activeLightType != dcd.activeLightType)
        {
            // Ownership is read from the stored data for the newly selected type, so a type bought
            // in an earlier visit is not charged again.
            bool isAlreadyBought = dcd.lightsData[currSelectedLightType]._isBought;
            if (!isAlreadyBought)//not already bought so
            {
                switch (sdcd.activeLightType)
                {
                    case DroneLightsData.LightType.None:
                        AddBuyButtonAsFitItWithZeroCost(sdcd);
                        break;
                    case DroneLightsData.LightType.Normal:
                        if (dcd.lightsData[currSelectedLightType]._isFreeFromLevelReq)
                        {//free normal light added
                            AddBuyButtonListenerForAmt(dcomd._normalLightCost, sdcd, VELTEREL_DR_Strings.BUY);
                        }
                        else
                        {//locked normal light so process it
                            if (VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel < dcomd._normalLightLevelReq)
                            {
                                LevelReqObj.SetActive(true);
                                LevelReqText.text = dcomd._normalLightLevelReq.ToString();
                                BuyButtonText.text = VELTEREL_DR_Strings.UNLOCK;
                                BuyCostText.text = dcomd._normalLightCost.ToString();
                                BuyButton.onClick.RemoveAllListeners();
                                BuyButton.onClick.AddListener(() => {
                                    GameObject krm = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_KeyRequiredMenu");
                                    krm.GetComponent<UIKeyRequiredMenu>().Initialize((isSuccess) => {
                                        if (isSuccess)
                                        {
                                            // The unlock success path matches the nameplate one,
                                            // but it flags only the selected light type's entry.
                                            sdcd.lightsData[currSelectedLightType]._isFreeFromLevelReq = true;
                                            dcd.lightsData[currSelectedLightType]._isFreeFromLevelReq = true;
                                            VELTEREL_DR_Singleton<GameDataManager>.Instance.SetDroneCustomizationData(CurrentGame.currViewingDrone, dcd);
                                            LevelReqObj.SetActive(false);
                                            AddBuyButtonListenerForAmt(dcomd._normalLightCost, sdcd, VELTEREL_DR_Strings.BUY);
                                        }
                                    });
                                });
                            }
                            else
                            {
                                AddBuyButtonListenerForAmt(dcomd._normalLightCost, sdcd, VELTEREL_DR_Strings.BUY);
                            }
                        }

                        break;
                    case DroneLightsData.LightType.Strobes:
                        if (dcd.lightsData[currSelectedLightType]._isFreeFromLevelReq)
                        {//free strobes added
                            AddBuyButtonListenerForAmt(dcomd._strobesCost, sdcd, VELTEREL_DR_Strings.BUY);
                        }
                        else
                        {//locked strobes so process it
                            if (VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel < dcomd._strobesLevelReq)
                            {
                                LevelReqObj.SetActive(true);
                                LevelReqText.text = dcomd._strobesLevelReq.ToString();
                                BuyButtonText.text = VELTEREL_DR_Strings.UNLOCK;
                                BuyCostText.text = dcomd._strobesCost.ToString();
                                BuyButton.onClick.RemoveAllListeners();
                                BuyButton.onClick.AddListener(() => {
                                    GameObject krm = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_KeyRequiredMenu");
                                    krm.GetComponent<UIKeyRequiredMenu>().Initialize((isSuccess) => {
                                        if (isSuccess)
                                        {
                                            sdcd.lightsData[currSelectedLightType]._isFreeFromLevelReq = true;
                                            dcd.lightsData[currSelectedLightType]._isFreeFromLevelReq = true;
                                            VELTEREL_DR_Singleton<GameDataManager>.Instance.SetDroneCustomizationData(CurrentGame.currViewingDrone, dcd);
                                            LevelReqObj.SetActive(false);
                                            AddBuyButtonListenerForAmt(dcomd._strobesCost, sdcd, VELTEREL_DR_Strings.BUY);
                                        }
                                    });
                                });
                            }
                            else
                            {
                                AddBuyButtonListenerForAmt(dcomd._strobesCost, sdcd, VELTEREL_DR_Strings.BUY);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {//already bought so change buy button text as fit
                switch (sdcd.activeLightType)
                {
                    case DroneLightsData.LightType.None:
                        AddBuyButtonAsFitItWithZeroCost(sdcd);
                        break;
                    case DroneLightsData.LightType.Normal:
                        if (sdcd.lightsData[currSelectedLightType]._lightColorHex.Equals(dcd.lightsData[currSelectedLightType]._lightColorHex))
                        {
                            AddBuyButtonAsFitItWithZeroCost(sdcd);
                        }
                        else
                        {
                            // The recolor price is cut off by the int cast. For example, a cost of
                            // 301 gives 150.5, shown and charged as 150.
                            AddBuyButtonListenerForAmt((int)(dcomd._normalLightCost * 0.5f), sdcd, VELTEREL_DR_Strings.RECOLOR);
                        }
                        break;
                    case DroneLightsData.LightType.Strobes:
                        if (sdcd.lightsData[currSelectedLightType]._lightColorHex.Equals(dcd.lightsData[currSelectedLightType]._lightColorHex))
                        {
                            AddBuyButtonAsFitItWithZeroCost(sdcd);
                        }
                        else
                        {
                            AddBuyButtonListenerForAmt((int)(dcomd._strobesCost * 0.5f), sdcd, VELTEREL_DR_Strings.RECOLOR);
                        }
                        break;
                    default:
                        break;
                }
            }

        }
        else
        {
            //selectedlighttype==prevActiveLightType
            switch (sdcd.activeLightType)
            {
                case DroneLightsData.LightType.None:
                    AddBuyButtonAsFitItWithZeroCost(sdcd);
                    // Nothing differs from the stored data here, so the fit handler is wired but
                    // the button is hidden again.
                    BuyButtonObj.SetActive(false);
                    break;
                case DroneLightsData.LightType.Normal:
                    if (sdcd.lightsData[currSelectedLightType]._lightColorHex.Equals(dcd.lightsData[currSelectedLightType]._lightColorHex))
                    {
                        AddBuyButtonAsFitItWithZeroCost(sdcd);
                        BuyButtonObj.SetActive(false);
                    }
                    else
                    {
                        AddBuyButtonListenerForAmt((int)(dcomd._normalLightCost * 0.5f), sdcd, VELTEREL_DR_Strings.RECOLOR);
                    }

                    break;
                case DroneLightsData.LightType.Strobes:
                    if (sdcd.lightsData[currSelectedLightType]._lightColorHex.Equals(dcd.lightsData[currSelectedLightType]._lightColorHex))
                    {
                        AddBuyButtonAsFitItWithZeroCost(sdcd);
                        BuyButtonObj.SetActive(false);
                    }
                    else
                    {
                        AddBuyButtonListenerForAmt((int)(dcomd._strobesCost * 0.5f), sdcd, VELTEREL_DR_Strings.RECOLOR);
                    }
                    break;
                default:
                    break;
            }
        }
        
    }

    /// <summary>
    /// A zero-cost fit shows FIT and 0. Pressing it saves the session data as the stored data with
    /// no cash check and hides the button.
    /// </summary>
    void AddBuyButtonAsFitItWithZeroCost(DroneCustomizationData sdcd)
    {
        BuyButtonObj.SetActive(true);
        LevelReqObj.SetActive(false);
        BuyButtonText.text = VELTEREL_DR_Strings.FIT;
        BuyCostText.text = "0";
        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(() => {
            VELTEREL_DR_Singleton<GameDataManager>.Instance.SetDroneCustomizationData(CurrentGame.currViewingDrone, sdcd);
            BuyButtonObj.SetActive(false);
        });
    }

    /// <summary>
    /// Cash is checked when the button is pressed, not when the handler is wired. For example, a
    /// cost of 500 with 499 cash only shows the insufficient-cash popup and saves nothing. With
    /// enough cash, the cost is taken first, then the session data is saved and the button is
    /// hidden.
    /// </summary>
    void AddBuyButtonListenerForAmt(int cashCost, DroneCustomizationData sdcd, string buybuttontext)
    {
        BuyButtonObj.SetActive(true);
        LevelReqObj.SetActive(false);
        BuyCostText.text = cashCost.ToString();
        BuyButtonText.text = buybuttontext;
        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(() => {
            if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash >= cashCost)
            {//enough money so deduct cash and save
                VELTEREL_DR_Singleton<ResourceManager>.Instance.TakeCash(cashCost);
                VELTEREL_DR_Singleton<GameDataManager>.Instance.SetDroneCustomizationData(CurrentGame.currViewingDrone, sdcd);
                BuyButtonObj.SetActive(false);
            }
            else
            {//not enough cash so popup not enough cash and appropriate action
                VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientCash(cashCost);
            }

        });
    }
    #endregion
    #region init and close
    /// <summary>
    /// Hides every sub-panel, both pickers, the buy button and the level requirement. It does not
    /// touch the drone's data.
    /// </summary>
    void ResetUI()
    {
        DroneLightsMenu.SetActive(false);
        DroneNameplateMenu.SetActive(false);
        ColorPicker.SetActive(false);
        ColorPickerForLight.SetActive(false);
        BuyButtonObj.SetActive(false);
        LevelReqObj.SetActive(false);
    }

    /// <summary>
    /// Re-applies the stored customization to the drone, which drops any session edit that has not
    /// been bought.
    /// </summary>
    void ResetDroneCustomizeDataToLatestAvailable()
    {
        DroneCustomizationData dcd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(CurrentGame.currViewingDrone);
        currDroneScript.SetDroneCustomizationData(dcd);
    }

    /// <summary>
    /// The drone must be stored before selectActiveCustomizeType is raised. That event comes back
    /// through the toggles into CustomizeTypeSelected, which uses currDroneScript.
    /// </summary>
    public void Initialize(Drone currdrone)
    {
        currDroneScript = currdrone;
        ResetUI();
        if (menuOpened != null)
            menuOpened();
        if (selectActiveCustomizeType != null)
            selectActiveCustomizeType(CustomizeType.Paint);
    }

    /// <summary>
    /// Reverts the drone to its stored data and returns this menu to the pool. The pool callback
    /// then fetches and initializes the drone select menu.
    /// </summary>
    public void CloseAndReturnToDroneSelectMenu()
    {
        ResetDroneCustomizeDataToLatestAvailable();//reset drone customizeation data to latest selcted drone data
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject, ()=> {
            GameObject dsm = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_DroneSelectMenu");
            dsm.GetComponent<UIDroneSelectMenu>().Initialize();
        });
    }

    #endregion

    /// <summary>
    /// Removes every space from the nameplate field; for example, "Sky Hawk" becomes "SkyHawk".
    /// </summary>
    public void OnTextChange(string text)
    {
        NamePlateIF.text = text.Replace(" ", string.Empty);
    }

    /// <summary>
    /// Hides the UI and raises menuClosed. It does not revert the drone;
    /// CloseAndReturnToDroneSelectMenu does that.
    /// </summary>
    public void ResetToDefaults()
    {
        ResetUI();
        if (menuClosed != null)
            menuClosed();
    }
}
