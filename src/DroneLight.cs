/*
 * Drives one light particle effect on one drone through static Drone events that fire for every
 * drone. Each handler first compares the event's drone with assDroneScript, so only the owning
 * drone's light reacts. Handlers are added in OnEnable and removed in OnDisable.
 */
using System;
using UnityEngine;

public class DroneLight : MonoBehaviour {

	public ParticleSystem ps;
	public DroneLightsData.LightType lightType;

	public Drone assDroneScript; 

	void OnEnable()
	{
		Drone.droneLightChangeColor += Drone_droneLightChangeColor;
		Drone.droneSwitchOnLightType += Drone_droneSwitchOnLightType;
		Drone.droneRespawnStart += Drone_droneRespawnStart;
		Drone.droneRespawnComplete += Drone_droneRespawnComplete;
	}

	void OnDisable()
	{
		Drone.droneLightChangeColor -= Drone_droneLightChangeColor;
		Drone.droneSwitchOnLightType -= Drone_droneSwitchOnLightType;
		Drone.droneRespawnStart -= Drone_droneRespawnStart;
		Drone.droneRespawnComplete -= Drone_droneRespawnComplete;
	}


	private void Drone_droneRespawnComplete(Drone drscript)
	{
		if (drscript.Equals(assDroneScript))
		{
			// After a respawn, reloads the saved customization by the drone's object name. Only
			// the light whose type matches the active type restarts, and only the Normal color
			// type is recolored; Preconfigured lights keep the particle's own color.
			DroneCustomizationData dcd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(assDroneScript.gameObject.name);
			// Check if the lights currently should be shown
			if(dcd.activeLightType == lightType)
			{
				// Set col and play
				if (dcd.lightsData[lightType]._lightColType == DroneLightsData.LightColorType.Normal)
					ChangeLightColor(VELTEREL_Utilities.hexToColor(dcd.lightsData[dcd.activeLightType]._lightColorHex));

				ps.Play();
			}
		}
	}

	private void Drone_droneRespawnStart(Drone drscript)
	{
		if (drscript.Equals(assDroneScript))
		{
			SwitchOffLights();
		}
	}

	// Only current active light should play
	private void Drone_droneSwitchOnLightType(Drone dronescript, DroneLightsData.LightType type)
	{
		if (assDroneScript.Equals(dronescript))
		{
			if (type == lightType)
				ps.Play();
			else
				SwitchOffLights();
		}
	}

	private void Drone_droneLightChangeColor(Drone dronescript, Color col)
	{
		// Change color only if already playing
		if(assDroneScript.Equals(dronescript) && ps.isPlaying)
		{
			// Stops and clears first so particles already emitted in the old color disappear
			// before the new color is used.
			SwitchOffLights();
			ChangeLightColor(col);
			ps.Play();
		}
	}

	void ChangeLightColor(Color col)
	{
		// Keeps the particle's existing alpha so only the hue changes.
		col.a = ps.startColor.a;
		ps.startColor = col;
	}

	void SwitchOffLights()
	{
		ps.Stop();
		// Clear removes particles that are still alive, so the light vanishes at once rather than
		// fading out.
		ps.Clear();
	}
}
