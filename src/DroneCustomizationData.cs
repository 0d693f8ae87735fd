using System.Collections.Generic;

/*
	Every drone customization and all related drone parameters will be controlled through this class	
	Unity friendly
*/
public class DroneCustomizationData
{
	public string droneID;
	
	// for paining the drone
	public DronePaintData paintData;

	// Contains data of all 3 types of lights
	// WILL have a max of 3 elements for using lights
	public DroneLightsData.LightType activeLightType;
	public Dictionary<DroneLightsData.LightType, DroneLightsData> lightsData;

	// Should have the curr nameplate text only
	public DroneNamePlateData namePlateData;

	/// <summary>
	/// Empty constructor kept so serializers can create the object before filling its fields.
	/// </summary>
	public DroneCustomizationData() { }

	// This should not be used for now
	public DroneCustomizationData(DroneCustomizationData dcd)
	{
		droneID = dcd.droneID;
		paintData = new DronePaintData(dcd.paintData);
		activeLightType = dcd.activeLightType;
		CopyLightsData(dcd.lightsData);
		namePlateData = new DroneNamePlateData(dcd.namePlateData);
	}

	// should only copy the currently present lights count
	private void CopyLightsData(Dictionary<DroneLightsData.LightType, DroneLightsData> lightsdata)
	{
		// Each entry is copied anew, so later edits to the copy's light settings leave the source
		// untouched.
		lightsData = new Dictionary<DroneLightsData.LightType, DroneLightsData>();
		foreach (KeyValuePair<DroneLightsData.LightType, DroneLightsData> light in lightsdata)
			lightsData.Add(light.Key, new DroneLightsData(light.Value));
	}
}
