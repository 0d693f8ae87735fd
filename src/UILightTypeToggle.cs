/*
 * One toggle per light type. It raises lightTypeSelected when the user turns it on or when the
 * customize menu selects its type. Its selectedIcon follows the saved activeLightType whenever
 * customization data is updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILightTypeToggle : MonoBehaviour
{

	public Toggle tg;
	public DroneLightsData.LightType lightType;
	public Image selectedIcon;


	public static event System.Action<DroneLightsData.LightType> lightTypeSelected;

	public void OnToggle (bool value)
	{
		// Only the on transition raises the event, so toggles switched off by the group stay
		// silent.
		if (value) {
			if (lightTypeSelected != null) {
				lightTypeSelected (lightType);
			}
		}

	}

	void OnEnable ()
	{
		UIDroneCustomizeMenu.selectActiveLightType += UIDroneCustomizeMenu_selectActiveLightType;
		GameDataManager.droneCustomizeDataUpdated += GameDataManager_droneCustomizeDataUpdated;
	}

	void OnDisable ()
	{
		UIDroneCustomizeMenu.selectActiveLightType -= UIDroneCustomizeMenu_selectActiveLightType;
		GameDataManager.droneCustomizeDataUpdated -= GameDataManager_droneCustomizeDataUpdated;
	}

	void GameDataManager_droneCustomizeDataUpdated (DroneCustomizationData dcd)
	{
		if (dcd.activeLightType == lightType) {
			selectedIcon.enabled = true;
		} else {
			selectedIcon.enabled = false;
		}
	}

	void UIDroneCustomizeMenu_selectActiveLightType (DroneLightsData.LightType lighttype)
	{
		if (lightType == lighttype) {
			tg.isOn = true;
			// The group is notified so the other toggles in it turn off.
			tg.group.NotifyToggleOn (tg);
			selectedIcon.enabled = true;
			if (lightTypeSelected != null) {
				lightTypeSelected (lightType);
			}
		} else {
			// Non-matching toggles are switched off without raising the event.
			selectedIcon.enabled = false;
			tg.isOn = false;
		}
	}
}
