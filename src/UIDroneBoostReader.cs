using UnityEngine;
using UnityEngine.UI;
using RalraTo;

/// <summary>
/// Shows the current drone's cash or XP boost, limited by ShowBoostFor, or the N/A text when the
/// drone has none.
/// </summary>
public class UIDroneBoostReader : MonoBehaviour
{
    /// <summary>
    /// The boost object.
    /// </summary>
    public GameObject BoostObj;

    /// <summary>
    /// The boost icon.
    /// </summary>
    public Image BoostIcon;

    /// <summary>
    /// The boost text.
    /// </summary>
    public Text BoostText;

    /// <summary>
    /// The drone bonus NA text.
    /// </summary>
    public Text DroneBonusNAText;

	public ShowBoostForType ShowBoostFor;

	public enum ShowBoostForType
	{
		All,
		Cash,
		XP
	}

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // Refreshed on every drone load so the panel follows the drone being viewed.
        DronesDataManager.loadDrone += DronesDataManager_loadDrone;
        RefreshDetails();
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        DronesDataManager.loadDrone -= DronesDataManager_loadDrone;
    }

    /// <summary>
    /// Drones the data manager_load drone.
    /// </summary>
    /// <param name="droneID">Drone I.</param>
    void DronesDataManager_loadDrone (string droneID)
    {
        RefreshDetails();
    }

    /// <summary>
    /// Refreshes the details.
    /// </summary>
    private void RefreshDetails()
    {
        // Hidden first; a boost whose type is filtered out by ShowBoostFor stays hidden.
        BoostObj.SetActive(false);
        DroneData dd = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetCurrentViewingDroneData();
        if(dd._boostData._boostType != DroneBoostType.None)
        {
            if(dd._boostData._boostType == DroneBoostType.Cash)
            {
				if(ShowBoostFor == ShowBoostForType.All || ShowBoostFor == ShowBoostForType.Cash)
				{
					this.BoostIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("DollarCoin");
	                BoostObj.SetActive(true);
	                this.BoostText.text = "+" + dd._boostData._boostPercentage + "%";
				}
            }
            else if(dd._boostData._boostType == DroneBoostType.XP)
            {
				if(ShowBoostFor == ShowBoostForType.All || ShowBoostFor == ShowBoostForType.XP)
				{
					this.BoostIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("XPStarWithText");
		            BoostObj.SetActive(true);
		            this.BoostText.text = "+" + dd._boostData._boostPercentage + "%";
				}
            }

            // The N/A text is hidden whenever the drone has any boost, even one this reader
            // filters out, which can leave the area empty.
            if(DroneBonusNAText != null){ this.DroneBonusNAText.enabled = false; }
        }
        else
        {
            BoostObj.SetActive(false);
            if(DroneBonusNAText != null){ this.DroneBonusNAText.enabled = true; }
        }
    }

}
