/*
 * Intro camera for RTMRaceToFinish games. In Start it schedules the background colour to be set by
 * weather after one second, removes any SwiftShadows camera events component, and then either
 * raises the camera depth to 1 and fires the cinematic animation trigger, or deactivates itself
 * for other game types. EndOfCinematicAnimation raises cinematicAnimationEnd, restores the depth
 * captured in Awake and deactivates the object.
 */
using UnityEngine;
using System;

public class VELTEREL_DR_CinematicCamera : MonoBehaviour {
    public Camera cam;
    public Animator anim;
    private float defDepth;
    public static event Action cinematicAnimationEnd;

    void Awake()
    {
        defDepth = cam.depth;
    }

	// Use this for initialization
	void Start () {
        SetCamColorBasedOnWeather();
	    var swiftShadowsEvents = GetComponent<LostPolygon.SwiftShadows.ShadowsCameraEvents>() ;
        if (swiftShadowsEvents != null)
        {
            Destroy(swiftShadowsEvents);
        }
        if (CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish)
        {
            cam.depth = 1;
            anim.SetTrigger("CinematicTrigger");
        } 
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void SetCamColorBasedOnWeather()
    {
        // The 0-to-1 value tween over one second serves only as a delay; the colour is set in its
        // completion callback, and any weather type other than Sun, Night or Fog leaves the colour
        // unchanged.
        LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() =>
        {
            switch (VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance._currentWeatherType)
            {
                case WeatherType.Sun:
                    cam.backgroundColor = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.camColDayTime;
                    break;
                case WeatherType.Night:
                    cam.backgroundColor = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.camColNightTime;
                    break;
                case WeatherType.Fog:
                    cam.backgroundColor = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.camColFogTime;
                    break;
            }
        });

    }

    void ResetCam()
    {
        cam.depth = defDepth;
    }

    public void EndOfCinematicAnimation()
    {
        // Listeners are notified before the depth is restored and the object is deactivated.
        if(cinematicAnimationEnd != null)
        {
            cinematicAnimationEnd();
        }
        Debug.Log("Cinematic End!");
        ResetCam();
        gameObject.SetActive(false);
    }
}
