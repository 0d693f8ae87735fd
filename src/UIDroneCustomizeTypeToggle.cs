/*
 * Links one toggle to one customize type. OnToggle reports only when the toggle turns on. When the
 * menu raises selectActiveCustomizeType, the matching toggle turns on, tells its group and
 * re-raises droneCustomizeTypeSelected for the menu; every other toggle turns off.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class UIDroneCustomizeTypeToggle : MonoBehaviour
{
    public Toggle tg;
    public UIDroneCustomizeMenu.CustomizeType type;
    public static event Action<UIDroneCustomizeMenu.CustomizeType> droneCustomizeTypeSelected;

    public void OnToggle(bool value)
    {
        if (value)
        {
            if (droneCustomizeTypeSelected != null)
            {
                droneCustomizeTypeSelected(type);
            }
        }
    }

    void OnEnable()
    {
        UIDroneCustomizeMenu.selectActiveCustomizeType += UIDroneCustomizeMenu_selectActiveCustomizeType;
    }

    void OnDisable()
    {
        UIDroneCustomizeMenu.selectActiveCustomizeType -= UIDroneCustomizeMenu_selectActiveCustomizeType;
    }

    void UIDroneCustomizeMenu_selectActiveCustomizeType(UIDroneCustomizeMenu.CustomizeType ctype)
    {
        if (type == ctype)
        {
            tg.isOn = true;
            // Notifying the group turns off the group's other toggles, so the selected tab shows
            // as the only active one.
            tg.group.NotifyToggleOn(tg);
            if (droneCustomizeTypeSelected != null)
            {
                droneCustomizeTypeSelected(type);
            }
        }
        else
        {
            tg.isOn = false;
        }
    }
}
