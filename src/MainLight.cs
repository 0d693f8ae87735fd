/*
 * Hands this object's Light to EnvironmentGenerator as its day light or its night light, chosen by
 * the inspector type, when the object awakes.
 */
using UnityEngine;

public class MainLight : MonoBehaviour {

    public enum LightType { Day, Night};
    public LightType type;

    void Awake () {
        if(type == LightType.Day){
            VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.DayTimeLight = GetComponent<Light>();
        }

        if(type == LightType.Night){
            VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.NightTimeLight = GetComponent<Light>();
        }
    }
}
