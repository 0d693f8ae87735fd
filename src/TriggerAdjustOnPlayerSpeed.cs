/*
 * Every 0.25 seconds while enabled, sets this sphere trigger's radius from the local player's
 * speed: 7 below speed 250, and otherwise interpolated between 7 at 250 and 8.5 at 400.
 */
using UnityEngine;
using System.Collections;

public class TriggerAdjustOnPlayerSpeed : MonoBehaviour {

	SphereCollider sc;
	const float minRadius = 7;
	const float maxRadius = 8.5f;

	void Awake(){
		sc = GetComponent<SphereCollider>();
	}
	
	void OnEnable(){
		StartCoroutine(CheckForPlayerSpeedAndAdjust());
	}

	IEnumerator CheckForPlayerSpeedAndAdjust(){
		while(true){
			float pspeed = VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript.GetSpeed();
			if(pspeed < 250){
				sc.radius = minRadius;
			}else{
				float rad = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(pspeed, 250, minRadius, 400, maxRadius);
				sc.radius = rad;
			}
			yield return new WaitForSeconds(0.25f);
		}
	}
}
