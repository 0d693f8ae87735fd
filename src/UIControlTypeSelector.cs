using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One toggle per control type: the group mirrors the saved choice, and user toggles save a new one
/// and tell the others.
/// </summary>
public class UIControlTypeSelector : MonoBehaviour
{
    public GameControlType controlType;
    public Toggle tg;

    private bool isFirstLoad = true;

    public static event Action<GameControlType> controlTypeChanged;

    /// <summary>
    /// Event handler for the 'OnToggle' event. Toggle in the UIS will be assigned this script
    /// </summary>
    /// <param name="val">If set to <c>true</c> value.</param>
    public void OnToggle(bool val)
    {
        // Changes during the first load are not saved, nor are toggles switching off; only the one
        // that turns on saves.
        if(!isFirstLoad && val)
        {
            VELTEREL_DR_Singleton<GameDataManager>.Instance.SetUserSelectedControlType(this.controlType);

            if(controlTypeChanged != null)
            {
                controlTypeChanged(controlType);
            }
        }
    }

    void Start()
    {
        isFirstLoad = false;
    }

    void OnEnable()
    {
        // Subscribing before reading the current type makes the toggle set its own state from that
        // read.
        controlTypeChanged += UIControlTypeSelector_controlTypeChanged;
        ReadCurrentControlType();
    }

    void OnDisable()
    {
        controlTypeChanged -= UIControlTypeSelector_controlTypeChanged;
    }

    /// <summary>
    /// Only the matching toggle is turned on; its group turns the others off, as for the hand type.
    /// </summary>
    void UIControlTypeSelector_controlTypeChanged(GameControlType type)
    {
        if(type == controlType) { tg.isOn = true; }
    }

    private void ReadCurrentControlType()
    {
        GameControlType selectedType = VELTEREL_DR_Singleton<GameManager>.Instance.ControlType;
        // Raises the shared event, so every enabled selector updates, not just this one; a toggle
        // changed here reaches OnToggle and may save the same value again.
        controlTypeChanged(selectedType);
    }
}
