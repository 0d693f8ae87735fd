/*
 * Plain data holders: DroneData is one drone's stats, prices, class and default look,
 * DroneCommonData holds customization costs and level requirements shared by a class, and
 * DroneBoostData is a single boost.
 */
using UnityEngine;

public class DroneData {


	public enum DroneClass
	{
		C,
		B,
		A,
		S
	}

	public string _id;
	public string _name;
	
	public DroneClass _class;
	
	public int _power;
	public int _handling;
	public int _aerodynamics;
	
	
	public int _priceInCash;
	public int _priceInGold;
	public string _directPurchaseProductID;
	
	public string _defaultPaintColor;

	public bool _isDefDrone;
	
	public int _levelReq;
	
	/// <summary>
	/// Created for each drone so the parser can set boost fields directly; if the drone has no
	/// boost element, the fields stay at their defaults.
	/// </summary>
	public DroneBoostData _boostData = new DroneBoostData();

	public bool _isNotCustomizable;
	public DroneLightsData.LightType _defLightType;
	public DroneLightsData.LightColorType _defLightColorType;
	/// <summary>
	/// These defaults stay in place when the drone's XML omits DefLightColor or DefNamePlateText.
	/// </summary>
	public string _defLightColor="#FF0000";
	public string _defNamePlateText = "Racer";

	public Color GetPaintColor()
	{
		return VELTEREL_Utilities.hexToColor(_defaultPaintColor);
	}
		
}


public class DroneCommonData
{
	public DroneData.DroneClass _class;
	
	public int _paintCost;
	
	public int _namePlateCost;
	public int _namePlateLevelReq;
	
	public int _normalLightCost;
	public int _normalLightLevelReq;
	
	public int _strobesCost;
	public int _strobesLevelReq;
}



public class DroneBoostData
{
	public DroneBoostType _boostType;
	public int _boostPercentage;
}
