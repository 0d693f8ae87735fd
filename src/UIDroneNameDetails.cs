/*
 * Shows the current viewing drone's class icon and name. It refreshes on enable and on every
 * loadDrone event; the event's drone id is ignored and the current viewing drone is read again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIDroneNameDetails : MonoBehaviour
{
    public Image DroneClassImage;
    public Text DroneNameText;

    void OnEnable()
    {
        DronesDataManager.loadDrone += DronesDataManager_loadDrone;
        RefreshDroneDetails();
    }

    void OnDisable()
    {
        DronesDataManager.loadDrone -= DronesDataManager_loadDrone;
    }

    void DronesDataManager_loadDrone(string droneID)
    {
        RefreshDroneDetails();
    }

    void RefreshDroneDetails()
    {
        DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetCurrentViewingDroneData();
        DroneClassImage.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass(dd._class));
        DroneNameText.text = dd._name;
    }
}
