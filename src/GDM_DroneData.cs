/*
 * Serializable drone record with purchase and level-requirement flags; its paint colour is parsed
 * from the hex string in its customization data.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GDM_DroneData
{
    public string droneID;
    public string droneName;
    public bool isBought;
    public bool isFreeFromLevelReq;

    public DroneCustomizationData customizationData;

    public Color GetDronePaintColor()
    {
        return VELTEREL_Utilities.hexToColor(customizationData.paintData._paintColorHex);
    }
}
