/*
 * Fills a side-by-side drone comparison panel with each drone's name, its icon looked up by drone
 * id, and three stat bars per side. Initialize must run with both drones before the panel shows
 * real values.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIDroneCompare: MonoBehaviour
{
    public Text CurrentDroneName;
    public Text OtherDroneName;
    public Image CurrentDroneIcon;
    public Image OtherDroneIcon;

    public UISliderParamReferenceAdjuster currDronePower;
    public UISliderParamReferenceAdjuster currDroneHandling;
    public UISliderParamReferenceAdjuster currDroneAero;

    public UISliderParamReferenceAdjuster otherDronePower;
    public UISliderParamReferenceAdjuster otherDroneHandling;
    public UISliderParamReferenceAdjuster otherDroneAero;

    public void Initialize(DroneData currDrone, DroneData otherDrone)
    {
        CurrentDroneName.text = currDrone._name;
        OtherDroneName.text = otherDrone._name;

        CurrentDroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(currDrone._id);
        OtherDroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(otherDrone._id);

        //current drone stats bar setup
        currDronePower.SetNewValue(currDrone._power,currDrone._power);
        currDroneHandling.SetNewValue(currDrone._handling, currDrone._handling);
        currDroneAero.SetNewValue(currDrone._aerodynamics, currDrone._aerodynamics);

        //other drone stats bar setup
        otherDronePower.SetNewValue(currDrone._power,otherDrone._power);
        otherDroneHandling.SetNewValue(currDrone._handling,otherDrone._handling);
        otherDroneAero.SetNewValue(currDrone._aerodynamics,otherDrone._aerodynamics);
    }
}
