/*
 * Raises onWeatherChangeTrigger once, with the data passed to Initialize, the first time the local
 * player enters; Initialize or ResetToDefaults re-arms it. Entries by colliders without a
 * rigidbody are ignored.
 */
using UnityEngine;

using System;

public class WeatherChangeTrigger : MonoBehaviour, IResetToDefaults {

	public static event Action<WeatherChangeTriggerData> onWeatherChangeTrigger;
	
	bool isTriggered;
	WeatherChangeTriggerData _wcdata;
	public void Initialize(WeatherChangeTriggerData data){
		_wcdata = data;
		isTriggered = false;
	}
	void OnTriggerEnter(Collider col){
		if(!isTriggered && col.attachedRigidbody != null){
			if(col.attachedRigidbody.gameObject.Equals(VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayer)){
				isTriggered = true;
				if(onWeatherChangeTrigger != null){
					onWeatherChangeTrigger(_wcdata);
				}
			}
		}
	}

	public void ResetToDefaults ()
	{
		isTriggered = false;
	}
}
