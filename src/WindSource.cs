/*
 * A wind zone that, on each enable, tints its arrow renderers and sets up its particle effect
 * according to the wind strength. It reports the player entering and leaving through static events
 * that carry the zone's speed and direction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WindSource : MonoBehaviour {

    public enum WindSpeed{ 
        Low = (int)(80 * 0.3125f), //25
        Medium = (int)(80 * 0.625f), //50
        High = (int)(80 * 1f) //80
    };
    public enum WindDirection {Left, Right, Up, Down};

    public WindSpeed windSpeed;
    public WindDirection windDir;
    public ParticleSystem windPS;

    public static event Action<WindSpeed, WindDirection> windZoneEntered;
    public static event Action windZoneExited;

    bool isPlayerEntered;

    List<MeshRenderer> arrows = new List<MeshRenderer>();

    Color32 lowColor = new Color32(0, 255, 0, 170);
    Color32 medColor = new Color32(255, 255, 0, 170);
    Color32 highColor = new Color32(255, 0, 0, 170);
    
    void Awake(){
        // Fills the list with every MeshRenderer on this object and its children, and all of them
        // are treated as arrows.
        GetComponentsInChildren<MeshRenderer>(arrows);
    }

    void OnEnable(){
		Initialize();
    }

    /// <summary>
    /// Without this exit event, listeners would still see the player inside a zone that has been
    /// switched off.
    /// </summary>
    void OnDisable(){
        if(isPlayerEntered && windZoneExited != null){
            windZoneExited();
        }
        isPlayerEntered = false;
    }

    void Initialize(){
		// dir is fixed at 1, so the start speeds stay positive.
		int dir = 1;
		windPS.startSize = 7f;
		ParticleSystemRenderer psrend = windPS.GetComponent<ParticleSystemRenderer>();
		psrend.lengthScale = 2;
		psrend.velocityScale = -2;
		windPS.startLifetime = 9f;
		
		ParticleSystem.ColorOverLifetimeModule colMod = windPS.colorOverLifetime;
		colMod.enabled = false;
		ParticleSystem.SizeOverLifetimeModule sizeMod = windPS.sizeOverLifetime;
		sizeMod.enabled = false;
		
        // Each case tints the arrows, replaces windSpeed with a raw number outside the named
        // members (18, 35 or 60), and sets a particle speed of 75, 110 or 150 with an emission
        // rate of 10, 20 or 30. The replaced value is what windZoneEntered later passes to
        // listeners.
        switch (windSpeed){
            case WindSpeed.Low:
                ChangeArrowsColorTo(lowColor);

                windSpeed = (WindSpeed)18;

				windPS.startSpeed = 75 * dir;
				var emission = windPS.emission;
				var rate = emission.rate;
				rate.constantMin = 10;
				rate.constantMax = 10;
				emission.rate = rate;
                break;
            case WindSpeed.Medium:
                ChangeArrowsColorTo(medColor);

				windSpeed = (WindSpeed)35;
				windPS.startSpeed = 110 * dir;
				var emission2 = windPS.emission;
				var rate2 = emission2.rate;
				rate2.constantMin = 20;
				rate2.constantMax = 20;
				emission2.rate = rate2;
                break;
            case WindSpeed.High:
                ChangeArrowsColorTo(highColor);

                windSpeed = (WindSpeed)60;
				windPS.startSpeed = 150 * dir;
				var emission3 = windPS.emission;
				var rate3 = emission3.rate;
				rate3.constantMin = 30;
				rate3.constantMax = 30;
				emission3.rate = rate3;
                break;
        }
    }
    void ChangeArrowsColorTo(Color c){
        for(int i = 0; i < arrows.Count; i++){
            // Accessing material gives each renderer its own material copy, so only this zone's
            // arrows change color.
            arrows[i].material.color = c;
        }
    }
    void OnTriggerEnter(Collider col){
		// Entry and exit are paired by isPlayerEntered, so each entry raises at most one exit;
		// OnDisable raises it too when the player is still inside.
		if(col.CompareTag(Tags.TagValues[0])){//player
			if(!isPlayerEntered){
				isPlayerEntered = true;
				if(windZoneEntered != null){
					windZoneEntered(windSpeed, windDir);
				}
			}
		}
    }
	void OnTriggerExit(Collider col){
		if(col.CompareTag(Tags.TagValues[0])){//player
			if(isPlayerEntered){
				isPlayerEntered = false;
				if(windZoneExited != null){
					windZoneExited();
				}
			}
		}
    }
}
