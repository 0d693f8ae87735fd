/*
 * Shows the selected drone at DroneDisplayTransform and keeps the main camera orbiting
 * CamOrbitPviot from an endless coroutine started in Start. In auto mode the camera turns at a
 * fixed 5 degrees per second. In manual mode it uses manualRotateAngle, which swipes set and the
 * end of a swipe eases back to zero. Menu open and close events switch between the two modes. The
 * customize-type toggle moves the camera onto the drone's nameplate and back, and loadDrone events
 * swap the displayed drone through the object pool.
 */
using System;
using System.Collections;
using UnityEngine;

/*
	This component has the singular responsibility of rotating the drone in 3rd person showcase view
	These are rotated upon user inputs
*/
public class DroneStageRoom : MonoBehaviour {

	public Transform DroneDisplayTransform;
	public Transform CamOrbitPviot;	// camera orbits around this pivot

	/// <summary>
	/// Scales a horizontal swipe delta into orbit degrees per second; for example, a delta of 4
	/// gives 20.
	/// </summary>
	private float manualRotMult = 5f;
	private float manualRotateAngle;
	private float autoMoveRotateAngle = 5f;

	private GameObject currDisplayingDrone;
	private string currentDisplayingDroneID;

	/// <summary>
	/// World position saved before the camera is parented to the drone; ResetCameraPos tweens the
	/// camera back to it.
	/// </summary>
	private Vector3 positionBeforeFocus;

	private bool autoMove = true;
	/// <summary>
	/// Set when the focus tween starts and cleared only when the reset tween completes. While it is
	/// set, orbiting and swipe easing are suspended.
	/// </summary>
	private bool isFocusedOnNameplate;

	void OnEnable()
	{
		UITouchControl.uiSwipe += UITouchControl_uiSwipe;
		UITouchControl.swipeStart += UITouchControl_swipeStart;
		UITouchControl.swipeEnd += UITouchControl_swipeEnd;

		UIDroneCustomizeMenu.menuOpened += DisableAutoMoveUponManualOverridenMenuOpen;
		UIDroneCustomizeMenu.menuClosed += EnableAutoMoveUponManualOverridenMenuClose;

		UIDroneSelectMenu.menuOpened += DisableAutoMoveUponManualOverridenMenuOpen;
		UIDroneSelectMenu.menuClosed += EnableAutoMoveUponManualOverridenMenuClose;

		DronesDataManager.loadDrone += DronesDataManager_loadDrone;

		UIDroneCustomizeTypeToggle.droneCustomizeTypeSelected += UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected;
	}

	void OnDisable()
	{
		UITouchControl.uiSwipe -= UITouchControl_uiSwipe;
		UITouchControl.swipeStart -= UITouchControl_swipeStart;
		UITouchControl.swipeEnd -= UITouchControl_swipeEnd;

		UIDroneCustomizeMenu.menuOpened -= DisableAutoMoveUponManualOverridenMenuOpen;
		UIDroneCustomizeMenu.menuClosed -= EnableAutoMoveUponManualOverridenMenuClose;

		UIDroneSelectMenu.menuOpened -= DisableAutoMoveUponManualOverridenMenuOpen;
		UIDroneSelectMenu.menuClosed -= EnableAutoMoveUponManualOverridenMenuClose;

		DronesDataManager.loadDrone -= DronesDataManager_loadDrone;

		UIDroneCustomizeTypeToggle.droneCustomizeTypeSelected -= UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected;
	}


	// switches MAIN CAM posiiton. first person, third person
	// ONLY IS USED IN THIRD PERSON VIEW
	private void UIDroneCustomizeTypeToggle_droneCustomizeTypeSelected(UIDroneCustomizeMenu.CustomizeType type)
	{
		if(type == UIDroneCustomizeMenu.CustomizeType.Nameplate)
		{
			if(!isFocusedOnNameplate)
			{				
				FocusCameraOnNamePlate();				
			}

		}
		else
		{
			if (isFocusedOnNameplate)
			{
				ResetCameraPos();
			}
		}
	}

	private void DronesDataManager_loadDrone(string droneid)
	{
		// Skips the reload when the requested drone is already shown. Otherwise the old drone goes
		// back to the pool before the new one is created.
		if(!currentDisplayingDroneID.Equals(droneid))
		{
			if (currDisplayingDrone != null)
			{
				VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(currDisplayingDrone);
			}

			LoadDrone(droneid);
		}
	}

	// Tweens main camera to the original position
	private void ResetCameraPos()
	{
		// Unparents first so the tween moves the camera in world space back to the saved position.
		Camera.main.transform.SetParent(null);
		LeanTween.cancel(Camera.main.gameObject);
		LeanTween.move(Camera.main.gameObject, positionBeforeFocus, 0.75f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => 
		{
			// The flag clears only when the tween finishes, so until then the orbit loop only
			// re-aims the camera at the pivot.
			isFocusedOnNameplate = false;
		});
	}

	// Tweens main camera to have set the drone nameplate at the center of the camera
	private void FocusCameraOnNamePlate()
	{		
		positionBeforeFocus = Camera.main.transform.position;
		isFocusedOnNameplate = true;

		// Parenting makes the tween target a local position relative to the drone; that position
		// comes from the local player's drone script.
		Camera.main.transform.SetParent(currDisplayingDrone.transform);
		LeanTween.moveLocal(Camera.main.gameObject, VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript.GetNameplateCameraPos(), 0.75f).setEase(LeanTweenType.easeOutCubic);
	}

	private void EnableAutoMoveUponManualOverridenMenuClose()
	{
		autoMove = true;

		if (!isFocusedOnNameplate)
		{
			// Cancels any manualRotateAngle easing still running on this object.
			LeanTween.cancel(gameObject);
		}
		else
		{
			ResetCameraPos();
		}
	}

	private void DisableAutoMoveUponManualOverridenMenuOpen()
	{
		autoMove = false;
		manualRotateAngle = 0;	// reset it after opening menu to avoid rotating again
	}


	private void UITouchControl_swipeStart()
	{
		if( !isFocusedOnNameplate)
		{
			// If the camera is tweening to some other position, then cancel it and manually rotate
			LeanTween.cancel(gameObject);
		}

	}

	private void UITouchControl_swipeEnd()
	{
		if (!isFocusedOnNameplate)
		{
			// Eases manualRotateAngle to zero over two seconds, so the manual orbit coasts to a
			// stop.
			LeanTween.cancel(gameObject);
			LeanTween.value(gameObject, (float val) =>
			{
				manualRotateAngle = val;
			}, manualRotateAngle, 0, 2f).setEase(LeanTweenType.easeOutCubic);
		}
	}

	private void UITouchControl_uiSwipe(Vector2 swipeValue, Vector2 startPos, Vector2 delta)
	{
		manualRotateAngle = delta.x * manualRotMult;
	}


	void Start () {
		LoadDrone(CurrentGame.currSelectedDrone);
		StartCoroutine(AutoMoveCamAroundCenter());
	}

	void LoadDrone(string droneID)
	{
		// For an unknown ID, shows the default drone and stores it as the current selection.
		// currentDisplayingDroneID still records the ID that was requested.
		if (VELTEREL_DR_Singleton<DronesDataManager>.Instance.DoesDroneExist(droneID))
		{
			currDisplayingDrone = VELTEREL_DR_Singleton<GameManager>.Instance.InitDroneInShowcaseMode(droneID, DroneDisplayTransform.position);
		}
		else
		{
			currDisplayingDrone = VELTEREL_DR_Singleton<GameManager>.Instance.InitDroneInShowcaseMode(VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID(), DroneDisplayTransform.position);
			CurrentGame.currSelectedDrone = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDefaultDroneID();
		}
		
		if (currDisplayingDrone != null)
		{
			// Places the returned drone at the display point; this step is skipped when creation
			// returned null.
			currDisplayingDrone.transform.position = DroneDisplayTransform.position;
		}

		currentDisplayingDroneID = droneID;
	}

	IEnumerator AutoMoveCamAroundCenter()
	{

		// Yields once per frame. Multiplying by Time.deltaTime makes the orbit angles degrees per
		// second, independent of frame rate.
		while (true)
		{			
			if(!isFocusedOnNameplate)
			{
				if (autoMove)
				{					
					Camera.main.transform.RotateAround(CamOrbitPviot.position, Vector3.up, autoMoveRotateAngle * Time.deltaTime);					
					Camera.main.transform.LookAt(CamOrbitPviot);
					yield return null;
				}
				else
				{
					Camera.main.transform.RotateAround(CamOrbitPviot.position, Vector3.up, manualRotateAngle * Time.deltaTime);					
					Camera.main.transform.LookAt(CamOrbitPviot);
					yield return null;
				}
			}
			else
			{				
				// While focused, the camera stays parented to the drone and is only re-aimed at
				// the pivot.
				Camera.main.transform.LookAt(CamOrbitPviot);
				yield return null;
			}
			
		}
		
	}
}
