using UnityEngine;

public class CameraFollow : MonoBehaviour {

	//distance from target
	private float distance = 35.0f; // 35 in LOOK BACK, 50 in BIRD EYE

	//min height above ground
	private float defHeight = 15f; // 15 in LOOK BACK, 25 in BIRD EYE

	// the value would control how the rotation of the cam would be dampned
	private float rotationDamping = 3.0f;

	// higher and lower bounds of height. Measured from ground
	private const float ylimitHigh = 250f;
	private const float ylimitLow = 15f;

	// Fov of the camera increases wrt to the speed
	private float camFOVConstant = 25;
	private float camFOVMin = 55;

	private float minSpeedVal = 50;
	private float maxSpeedVal = 400;
	private float maxMultVal = 1f;

	// target to follow
	public static Transform target;
		
	private float wantedRotationAngle;
	private float currentRotationAngle;
	private Quaternion currentRotation;
	private Vector3 targetPos;
	private float currHeight;
	/// <summary>
	/// Never assigned, so it stays 0 and the FOV multiplier runs linearly from 0 at speed 50 up to
	/// 1 at speed 400.
	/// </summary>
	private float minMultVal;


	void OnEnable()
	{
		Drone.droneDeath += Drone_droneDeath;
	}

	void OnDisable()
	{
		Drone.droneDeath -= Drone_droneDeath;
	}

	private void Drone_droneDeath()
	{
		StopAllCoroutines();
		// A null target makes LateUpdate return at once.
		target = null;	// So that while loading scene, camera stops tracking Drone
	}

	void LateUpdate ()
	{
		if (target == null)
			return;

		// Calculate the current rotation angle
		wantedRotationAngle = target.eulerAngles.y;
		currentRotationAngle = transform.eulerAngles.y;


		// Only the yaw is smoothed; pitch and roll of the target are ignored so the camera stays
		// level.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);


		currentRotation = Quaternion.Euler(0, currentRotationAngle, 0); // Quaternion for world axis rotation. This results in hollow effect in heights ( No hollow in axis rotation) 


		// Calculate the new height and then apply the range
		CalcAndRestrictHeight();

		// The height follows the target's local y rather than its world y, plus the fixed offset.
		targetPos = new Vector3(target.transform.position.x, currHeight, target.transform.position.z);

		transform.position = targetPos;

		transform.position -= currentRotation * Vector3.forward * distance;



		AdjustFOVBasedOnSpeed();
		transform.LookAt (target);		
		// Clamping runs after LookAt, so when a clamp applies the camera faces slightly off the
		// target for that frame.
		LimitCamMoveWithinBounds ();
	}

	private void AdjustFOVBasedOnSpeed()
	{
		float currspeed = VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript.GetSpeed();

		float multVal = GetFOVMultiplier(currspeed);

		float finalFov = multVal * camFOVConstant;

		

		Camera.main.fieldOfView = camFOVMin + finalFov;
	}

	// Limits the height of the cam
	private void LimitCamMoveWithinBounds()
	{
		if (transform.position.y < ylimitLow)
		{
			transform.position = new Vector3(transform.position.x, ylimitLow, transform.position.z);
		}

		if (transform.position.y > ylimitHigh)
		{
			transform.position = new Vector3(transform.position.x, ylimitHigh, transform.position.z);
		}
	}

	private void CalcAndRestrictHeight()
	{
		currHeight = target.transform.localPosition.y + defHeight;
	}

	float GetFOVMultiplier(float currSpeed)
	{
		// Example: speed 225 gives (225-50)/350 = 0.5, so FOV = 55 + 0.5*25 = 67.5. Speeds above
		// 400 go past 1 with no upper limit.
		float ret = minMultVal + (currSpeed - minSpeedVal) * ((maxMultVal - minMultVal) / (maxSpeedVal - minSpeedVal));
		// Speeds below 50 would give a negative value, which is set to 0 so the FOV never drops
		// below camFOVMin.
		if (ret < 0)
			ret = 0f;
		return ret;
	}
}
