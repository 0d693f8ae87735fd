/*
 * Spins the rotor about its local Z axis by rpm degrees every 0.05 seconds, where rpm is
 * RotationFactor / 10. The acceleration event tweens RotationFactor toward 1810 over 3 seconds,
 * and the stop event tweens it toward 800 over 1 second. Each event cancels the running tween
 * first so that two tweens never compete. For example, at 800 each step turns 80 degrees.
 */
using System.Collections;
using UnityEngine;

public class DroneRotor : MonoBehaviour {

	private float RotationFactor = 5;	// this is finally controlling the rpm
	public float rpm;

	private float minRot = 800;
	private float maxRot = 1810;

	void OnEnable()
	{
		DroneController.droneAccelerating += DroneController_droneAccelerating;
		DroneController.droneStopping += DroneController_droneStopping;

		StartCoroutine(RotateFan());

	}

	void OnDisable()
	{
		DroneController.droneAccelerating -= DroneController_droneAccelerating;
		DroneController.droneStopping -= DroneController_droneStopping;
	}

	private void DroneController_droneStopping()
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, (float val) =>
		{
			RotationFactor = val;
		}, RotationFactor, minRot, 1);
	}

	private void DroneController_droneAccelerating()
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, (float val)=> 
		{
			RotationFactor = val;
		},RotationFactor, maxRot, 3);
	}

	IEnumerator RotateFan()
	{
		// Starts at idle speed each time the object is enabled.
		RotationFactor = minRot;
		while (true)
		{
			rpm = RotationFactor / 10;
			transform.Rotate(0, 0, rpm);
			yield return new WaitForSeconds(0.05f);
		}
	}
}
