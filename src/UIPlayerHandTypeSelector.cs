using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// One toggle per hand type. A static event keeps all toggles in step when one is chosen.
/// </summary>
public class UIPlayerHandTypeSelector : MonoBehaviour
{
    
    public static event Action<PlayerHandType> onHandTypeSelected;

    public PlayerHandType type;
    public Toggle tg;

    #region Implemented Methods

    /// <summary>
    /// Both subscribing and reading the current value happen on enable, because choices made while
    /// this was hidden were not heard.
    /// </summary>
    void OnEnable()
    {
        onHandTypeSelected += UIPlayerHandTypeSelector_onHandTypeSelected;
        CheckCurrSelected();
    }

    void OnDisable()
    {
        onHandTypeSelected -= UIPlayerHandTypeSelector_onHandTypeSelected;
    }

    void UIPlayerHandTypeSelector_onHandTypeSelected(PlayerHandType htype)
    {
        Process(htype);
    }

    #endregion

    #region User Methods

    /// <summary>
    /// Only the matching toggle is turned on; its group turns the others off. Turning one off here,
    /// before the matching one is enabled, would leave the group with none on, so it would force
    /// that one back on and save its hand type.
    /// </summary>
    void Process(PlayerHandType htype)
    {
        if (htype == type)
        {
            tg.isOn = true;
        }
    }

    void CheckCurrSelected()
    {
        Process(VELTEREL_DR_Singleton<GameManager>.Instance.HandType);
    }
    
    /// <summary>
    /// Ignores the off event that a Toggle sends when it is cleared, so only the toggle being
    /// turned on saves the choice.
    /// </summary>
    public void SelectHandType(bool val)
    {
        if (val)
        {
            VELTEREL_DR_Singleton<GameManager>.Instance.HandType = type;
            // Saved as 1 for RightHanded and -1 for any other hand type.
            PlayerPrefs.SetInt("HandType", type == PlayerHandType.RightHanded ? 1 : -1);
            PlayerPrefs.Save();

            if (onHandTypeSelected != null)
            {
                onHandTypeSelected(type);
            }
        }
    }

    #endregion

}
