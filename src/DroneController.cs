/*
 * Turns player input and game events into motion for one drone's Rigidbody. Update reads the
 * current control scheme (accelerometer, on-screen joystick or controller), smooths the input, and
 * turns it into a sideways and vertical move (hMove) and a roll angle. FixedUpdate then applies
 * the forward acceleration and hMove as forces, keeps a minimum forward speed and height limits,
 * and sets drag from speed. Accelerating, stopping, flipping and braking change shared flags and
 * LeanTween-driven factors, and a static brake charge drains and refills in coroutines. A spawn
 * event sets the mode before control is granted, either on respawn or through the UI's
 * give-control event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using InControl;

public class DroneController : MonoBehaviour, IResetToDefaults {

	public GameObject Drone_GO; 			// The actual drone object.
	bool isAccelerating;  					// Check if drone is accelerating forward or is currently stopping.
	bool isMovingRight;						// Check if drone is touching on the right side of the screen.
	bool isMovingLeft;						// Check if drone is touching on the left side of the screen.
	bool flipPressed;                       // Check if flip button is pressed.
    /// <summary>
    /// True from TriggerFlip until FlipComplete runs at the end of the 1 s roll; a stop requested
    /// in that window is deferred through flipCompleteAction.
    /// </summary>
    bool isFlipping;
    bool canFlip_A;							// Used for preventing spamming the flip button. If player starts accelerating and immediately triggers the flip, the drone with enter into undesired state, where
    bool canFlip_B;							// the drone is already flipping when player is done, forcing the player to release the flip button and then press agian. Variables is to cancel this state.
    bool isPaused;							// If game is paused or not.
    bool canControl;						// Check if the use has control for current game (rally or race)
    bool isDroneShowcaseMode;				// Check if drone is in showcase mode
    bool isInvertYJoystick;					// Check if joystick y-axis is inverted.
    /// <summary>
    /// Refreshed every Update; under the Controller scheme its DeviceClass picks between keyboard
    /// axes and the left stick.
    /// </summary>
    InputDevice activeInput;
	float minSpeedConst = 50f; 				// Minimum spped for the drone to have at all times.

	Vector3 InputVector; 					// No matter how the user gives input, this is the normalized vector utilized for drone movement.
	/// <summary>
	/// Tilt captured at calibration; only its z, clamped to [-0.75, 0.4], ends up in InputVector,
	/// while x and y are read raw.
	/// </summary>
	Vector3 calibratedAcceleration = Vector3.zero;
	Vector3 inputCalibrated = Vector3.zero;
	float accFactorMaxTime = 2f; 			// accelerationFactor is a factor which grows from 0 to 1 over some time, which determines the final velocity of the drone. This is the time to attain max speed. 
	float maxInputAxisVal = 0.25f;			// In input vector, what is the max value that each axis can reach. Rest of the movement comes from autopilot.
	/// <summary>
	/// Forward throttle in [0, 1]; the buttons set it to 1 or 0, and under the Controller scheme it
	/// holds the trigger or "Accelerate" axis reading.
	/// </summary>
	float accelerationInput = 0f;
	/// <summary>
	/// Last frame's throttle, compared with the new one to detect trigger presses and releases.
	/// </summary>
	float accelerationInputPrev = 0f;

	Rigidbody rb;
	Vector3 finalRBPos;
	Drone droneScript;
	/// <summary>
	/// Drag read from the Rigidbody in Awake, restored whenever braking is cancelled or the drone
	/// is reset.
	/// </summary>
	float defaultDrag;
	float forwardLeanAngleMax = 15;
	float rotateFactorMax = 50f;
	float absAccX;
	float handlingMoveFactor = 24;
	float maxUpDownFactor = 1.5f;
	float maxDrag = 22;						// Drag when player stops accelerating and drone eventually comes to a hold.
	float autoBrakeDuration = 3f;			// Autobrake after accelerating duration.
	float minAmtForFlip = 0.15f; 			// When flip is triggered, this is the minimum input needed to start the flip.
	float inputLerpFactor = 5f;

	/// <summary>
	/// LeanTween ids kept so a running tween can be cancelled before a replacement starts, which
	/// stops two tweens writing the same value.
	/// </summary>
	int forwardBackwardLeanTweenID;
	int accelerationFactorTweenID;
	int accelerationMultTweenID;
	int leftRightLeanTweenID;
	int autoDefVelocityTweenID;

	/// <summary>
	/// Forward-speed floor for this session: 0 in RTMRaceToFinish levels, otherwise minSpeedConst.
	/// </summary>
	float minSpeedSession;
	float curSpeed;
	/// <summary>
	/// Divisor on vertical movement, set to 1.25 each frame, so vertical input moves the drone at
	/// 80% of its computed rate.
	/// </summary>
	float upDownFactor;
	bool isInsideWindZone;
	float windZoneSpeed;
	WindSource.WindDirection windZoneDir;
	float windMoveX;
	float windMoveY;

	/// <summary>
	/// Static, so every instance and any UI reading it share one brake charge from 0 to
	/// maxBrakeChargeVal.
	/// </summary>
	public static float currBrakeChargeVal = DroneController.maxBrakeChargeVal;
	public const float maxBrakeChargeVal = 100f; 	// Charge for the brake button.
	const float brakeDrainFactor = 20f;				// Brake charge drain rate.
	const float brakeFillFactor = 2.5f;				// Brake charge fill rate.
	const float brakeChargeCoolDownTime = 0.5f;		// Brake charge coolown duration.
	/// <summary>
	/// Set for 0.5 s after the charge empties; while set, StopAccelerate does nothing, so braking
	/// cannot start again at once.
	/// </summary>
	public static bool isBrakeChargeCoolDown;
	Coroutine brakeDrainCR;
	Coroutine brakeFillCR;

	/// <summary>
	/// Per-frame sideways (x) and vertical (y) move computed in Update and applied in FixedUpdate
	/// as a force scaled by MovementForceFactor.
	/// </summary>
	Vector3 hMove;
	/// <summary>
	/// Extra sideways push during a flip, tweened out to GetFlipMoveFactor and back to 0.
	/// </summary>
	float flipMove;
	const float MovementForceFactor = 500f;			// The horizontal forces applied on the drone will be multiplied by this to get the final movement.
	float flipFactor;								// FlipFactor is a factor with which the drone moving in X-axis is scaled. DUring flip this is reduce by 1x or 1.5x Varies from 0 to 1.
	int flipFactorTweenID;
	Drone.DroneMode droneMode;
    float minDrag = 6;								// MInimum drag when drone is accelerating and reaching max speed.

	Vector3 prevInpVect;
    Vector3 currInpVect;
	/// <summary>
	/// Raised when acceleration starts, when it stops (including on reset), and at the end of every
	/// flip.
	/// </summary>
	public static event Action droneAccelerating;
	public static event Action droneStopping;
	public static event Action flipComplete;
	float rotateFactor;
	/// <summary>
	/// Ramps from 0 to 1 over accFactorMaxTime when accelerating and back to 0 over half that time
	/// when stopping, scaling the forward force.
	/// </summary>
	float accelerationFactor;
	/// <summary>
	/// Trails the Rigidbody position at 30 × fixed step per physics step; its height gap to the
	/// real position shows whether the drone is climbing.
	/// </summary>
	Vector3 lerpedPositionVector;
	Vector3 velBeforePause;
	Vector3 angVelBeforePause;
	Vector3 eulersBeforePause;
	/// <summary>
	/// Stop work queued while a flip is running; FlipComplete runs it, and a new StartAccelerate
	/// during the flip clears it.
	/// </summary>
	Action flipCompleteAction;

    /// <summary>
    /// Handlers are added here and removed in OnDisable with the same set, so static events keep no
    /// reference to a disabled controller.
    /// </summary>
    private void OnEnable()
    {
        UIMainGame.buttonDown += UIMainGame_buttonDown;
        UIMainGame.buttonUp += UIMainGame_buttonUp;
        UIMainGame.giveControlToUser += GiveControlToUserAtStart;
        GameManager.pauseGame += GameManager_pauseGame;
        GameManager.resumeGame += GameManager_resumeGame;
        Drone.droneSpawned += Drone_droneSpawned;
        Drone.droneSpawnMultiplayerPeer += Drone_droneSpawnMultiplayerPeer;
        ScoringSystem.RTM_GameEnded += ScoringSystem_RTM_GameEnded;
        UISettings.settingsChanged += UISettings_settingsChanged;
        WindSource.windZoneEntered += WindSource_windZoneEntered;
        WindSource.windZoneExited += WindSource_windZoneExited;
    }

    private void OnDisable()
    {
        UIMainGame.buttonDown -= UIMainGame_buttonDown;
        UIMainGame.buttonUp -= UIMainGame_buttonUp;
        UIMainGame.giveControlToUser -= GiveControlToUserAtStart;
        GameManager.pauseGame -= GameManager_pauseGame;
        GameManager.resumeGame -= GameManager_resumeGame;
        Drone.droneSpawned -= Drone_droneSpawned;
        Drone.droneSpawnMultiplayerPeer -= Drone_droneSpawnMultiplayerPeer;
        ScoringSystem.RTM_GameEnded -= ScoringSystem_RTM_GameEnded;
        UISettings.settingsChanged -= UISettings_settingsChanged;
        WindSource.windZoneEntered -= WindSource_windZoneEntered;
        WindSource.windZoneExited -= WindSource_windZoneExited;
    }

    void UISettings_settingsChanged()
    {
        GetSensitivityAndMap();
        GetInvertYSettings();
    }

    void ScoringSystem_RTM_GameEnded()
    {
        // Making the body kinematic freezes it in place once the game ends; canControl blocks
        // input handling.
        canControl = false;
        rb.isKinematic = true;
    }

    void Drone_droneSpawnMultiplayerPeer(Drone drscript)
    {
        // The events are static and fire for every drone, so only the one matching this
        // controller's Drone reacts.
        if (droneScript.Equals(drscript))
        {
            // Peers are driven from elsewhere, so physics and input are switched off and Update
            // and FixedUpdate skip this drone.
            isDroneShowcaseMode = true;
            rb.isKinematic = true;
            canControl = false;
            droneMode = Drone.DroneMode.MultiplayerPeer;
        }
    }

    void Drone_droneSpawned(Drone drscript, Drone.DroneMode mode, bool isRespawn)
    {
        if (droneScript.Equals(drscript))
        {
            droneMode = mode;
            if (mode == Drone.DroneMode.Showcase)
            {
                isDroneShowcaseMode = true;
                rb.isKinematic = true;

                if (mode == Drone.DroneMode.Showcase)
                    StartCoroutine(DroneShowcaseHover());
            }

            if (mode == Drone.DroneMode.LocalPlayer)
            {
                rb.isKinematic = false;
                isDroneShowcaseMode = false;
            }

            // A respawn gives control back at once; a first spawn waits for
            // GiveControlToUserAtStart.
            if (isRespawn)
            {
                canControl = true;
            }
            else
            {
                canControl = false;
            }

            flipFactor = 1f;

            rotateFactor = rotateFactorMax;

            // Race-to-finish levels let the drone slow to a stop (floor 0); every other mode keeps
            // a 50-unit forward floor.
            if (CurrentGame.currentLevelData != null && CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish)
            {
                minSpeedSession = 0f;
            }
            else
            {
                minSpeedSession = minSpeedConst;
            }


            // Power and control settings are read after each spawn, so the drone's stats and the
            // saved preferences apply from its first frame.
            SetAccelerationMaxTime();
            GetSensitivityAndMap();
            GetInvertYSettings();
        }
    }

    void GameManager_resumeGame()
    {
        // Pause and resume are skipped in RTMRaceToFinish and for non-local drones, so those
        // bodies keep their state.
        if (droneMode == Drone.DroneMode.LocalPlayer && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
        {
            isPaused = false;
            ResumeDrone();
        }

        // Recalibrates on every resume, so the tilt the player holds when play resumes becomes the
        // new neutral pitch.
        CalibrateAccelerometer();
    }

    void GameManager_pauseGame()
    {
        if (droneMode == Drone.DroneMode.LocalPlayer && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
        {
            isPaused = true;
            PauseDrone();
        }
    }

    void WindSource_windZoneExited()
    {
        if (droneMode == Drone.DroneMode.LocalPlayer)
        {
            // Wind fades out over 0.5 s; the zone flag clears only when the fade ends, so
            // InputMovement keeps applying the falling speed until then.
            LeanTween.value(gameObject, windZoneSpeed, 0f, 0.5f).setOnUpdate((val) =>
            {
                windZoneSpeed = val;
            }).setOnComplete(() =>
                {
                    isInsideWindZone = false;
                }).setEase(LeanTweenType.easeOutCubic);
        }
    }

    void WindSource_windZoneEntered(WindSource.WindSpeed speed, WindSource.WindDirection dir)
    {
        if (droneMode == Drone.DroneMode.LocalPlayer)
        {
            isInsideWindZone = true;
            windZoneDir = dir;
            // The enum value is cast to float and used as the wind strength, reached in 0.2 s.
            LeanTween.value(gameObject, 0f, (float)speed, 0.2f).setOnUpdate((val) =>
                {
                    windZoneSpeed = val;
                }).setEase(LeanTweenType.easeOutCubic);
        }
    }

    void UIMainGame_buttonUp(UIMainGame.ButtonType type)
    {
        if (droneMode == Drone.DroneMode.LocalPlayer)
        {
            switch (type)
            {
                case UIMainGame.ButtonType.Accelerate:
                    StopAccelerate();
                    break;
                case UIMainGame.ButtonType.Flip:
                    FlipReleased();
                    break;
                // Releasing brake resumes acceleration, the counterpart of buttonDown calling
                // StopAccelerate(true).
                case UIMainGame.ButtonType.Brake:
                    StartAccelerate();
                    break;
            }
        }
    }

    void UIMainGame_buttonDown(UIMainGame.ButtonType type)
    {
        if (droneMode == Drone.DroneMode.LocalPlayer)
        {
            switch (type)
            {
                case UIMainGame.ButtonType.Accelerate:
                    StartAccelerate();
                    break;
                case UIMainGame.ButtonType.Flip:
                    FlipPressed();
                    break;
                case UIMainGame.ButtonType.Brake:
                    StopAccelerate(true);
                    break;
            }
        }
    }

	void GiveControlToUserAtStart()
	{
        if (droneMode == Drone.DroneMode.LocalPlayer)
		{
			// The tilt held at the moment control is granted becomes neutral for the accelerometer
			// scheme.
			CalibrateAccelerometer();
			canControl = true;
		}
	}

	void Awake()
	{
		// Both components come from Drone_GO, which may be a different object from the one this
		// controller sits on.
		rb = Drone_GO.GetComponent<Rigidbody>();
		droneScript = Drone_GO.GetComponent<Drone>();
		defaultDrag = rb.drag;

		rotateFactor = rotateFactorMax;
		accelerationFactor = 0f;
	}

	void FixedUpdate()
	{
		if (!isDroneShowcaseMode)
		{
			// While accelerating, the force scales with the throttle; otherwise it scales only
			// with accelerationFactor, which is easing to 0, so the drone keeps some push while
			// slowing.
			if (isAccelerating)
				rb.AddForce(Vector3.forward * GetAcceleration() * accelerationFactor * accelerationInput, ForceMode.Acceleration);
			else
				rb.AddForce(Vector3.forward * GetAcceleration() * accelerationFactor, ForceMode.Acceleration);
			// hMove already includes a fixed-step factor from InputMovement; MovementForceFactor
			// turns it into a force.
			rb.AddForce(new Vector3(hMove.x * MovementForceFactor, hMove.y * MovementForceFactor, 0f));

            Vector3 localVelocity = transform.InverseTransformDirection(rb.velocity);

            // The floor is checked on local forward velocity but written to world z velocity; with
            // speed 30 and minSpeedSession 50, z velocity becomes 50.
            if (localVelocity.z < minSpeedSession)
			{
				Vector3 velo = rb.velocity;
				velo.z = minSpeedSession;
				rb.velocity = velo;
			}

			// Cap the max height.
			if (rb.position.y > 215f)
			{
				rb.position = new Vector3(rb.position.x, 215f, rb.position.z);
			}

			// While respawning, the drone is held at least 10 units up.
			if (VELTEREL_DR_Singleton<GameManager>.Instance.LocalPlayerDroneScript.isRespawning)
			{
				if (rb.position.y < 10f)
				{
					rb.position = new Vector3(rb.position.x, 10f, rb.position.z);
				}	
			}

			// Drag is recomputed every physics step, which replaces any drag set elsewhere between
			// steps.
			SetDragForCurrentSpeed();
		
			lerpedPositionVector = Vector3.Lerp(lerpedPositionVector, rb.position, 30 * Time.fixedDeltaTime);
		}
	}

	void Update()
	{
		if (!isDroneShowcaseMode)
		{
			activeInput = InputManager.ActiveDevice; 

			// If using accelerometer as control input.
			if (VELTEREL_DR_Singleton<GameManager>.Instance.ControlType == GameControlType.Accelerometer)
			{
				inputCalibrated = GetAccelerometer(Input.acceleration);
				InputVector = new Vector3(Input.acceleration.x, Input.acceleration.y, inputCalibrated.z);
				InputVector = GetNormalizedInputVectorForAccelerometer(InputVector);
			}
			else if (VELTEREL_DR_Singleton<GameManager>.Instance.ControlType == GameControlType.Joystick)
			{
				InputVector = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0, CrossPlatformInputManager.GetAxis("Vertical"));
				InputVector.z = isInvertYJoystick ? InputVector.z *-1f : InputVector.z * 1f;
				InputVector = GetNormalizedInputVector(InputVector);
			}
			else if (VELTEREL_DR_Singleton<GameManager>.Instance.ControlType == GameControlType.Controller)
			{
				if (activeInput.DeviceClass == InputDeviceClass.Keyboard)
				{
					InputVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
				}
				else
				{
					InputVector = new Vector3(activeInput.LeftStickX, 0, activeInput.LeftStickY);
				}				

				InputVector.z = isInvertYJoystick ? InputVector.z *-1f : InputVector.z * 1f;
				InputVector = GetNormalizedInputVector(InputVector);

				// Handle acceleration and brake in controller with trigger.
				accelerationInputPrev = accelerationInput;

				if (activeInput.DeviceClass == InputDeviceClass.Keyboard)
				{
					accelerationInput = Input.GetAxis("Accelerate");
				}
				else
				{
					accelerationInput = activeInput.Action1;
				}

				// StartAccelerate and StopAccelerate force the throttle to 1 or 0, so the raw
				// reading is saved and restored; a half-pulled trigger (0.5) starts acceleration
				// at half throttle.
				float triggerInput = accelerationInput;
				// If accelerationInput went up the trigger button was pressed.
				if (accelerationInputPrev < accelerationInput)
				{
					StartAccelerate();
				}
				// If it went down, the trigger button was released.
				else if (accelerationInputPrev > accelerationInput)
				{
					StopAccelerate();
				}
				// Start and stop set the input to 1 and 0 for the buttons; the trigger keeps its reading.
				accelerationInput = triggerInput;

				// Check for error values on axis input.
				if (accelerationInput < 0)
					accelerationInput = 0;
			}

			// Smoothing runs after every scheme, so each one gets the same response lag.
			InputVector = GetLerpedInputVector(InputVector);

			AdjustVerticalSensistivityFactor();

			// Input is still read and smoothed while paused or without control, so the smoothed
			// value stays current; only movement, roll and flips wait.
			if (!isPaused && canControl)
			{
				InputMovement();
				InputRotate();

				curSpeed = droneScript.GetSpeed();

				// A flip needs the button held, acceleration on, the lean tween (canFlip_A) and
				// the flipFactor fade (canFlip_B) both done, no flip running, and sideways input
				// beyond 0.15, whose sign picks the direction.
				if (flipPressed && isAccelerating && canFlip_A && canFlip_B && !isFlipping)
				{
					if (Mathf.Abs(InputVector.x) > minAmtForFlip)
					{
						TriggerFlip((int)Mathf.Sign(InputVector.x));
					}	
				}	
			}
		}
	}

	void AdjustVerticalSensistivityFactor()
	{
		upDownFactor = 1.25f;
	}

	void InputMovement()
	{
		windMoveX = 0f;
		windMoveY = 0f;
		if (isInsideWindZone)
		{
			switch(windZoneDir)
			{
			// With wind speed 10 and Aerodynamics 50, windMoveX = -10 × 7 × 0.75 = -52.5.
			case WindSource.WindDirection.Left:
				// Wind push is scaled down by aerodynamics: at Aerodynamics 100 the factor is 1 -
				// 100/100/2 = 0.5.
				windMoveX =  -windZoneSpeed * 7f * (1f - GetAerodynamics() / 100f / 2);
				break;
			case WindSource.WindDirection.Right:
				windMoveX =  windZoneSpeed * 7f * (1f - GetAerodynamics() / 100f / 2);
				break;
			case WindSource.WindDirection.Up:
				windMoveY =  windZoneSpeed * 3f * (1f - GetAerodynamics() / 100f / 2);
				break;
			case WindSource.WindDirection.Down:
				windMoveY =  -windZoneSpeed * 3f * (1f - GetAerodynamics() / 100f / 2);
				break;
			}	
		}
		// Steering x is scaled by flipFactor, so holding flip fades steering out; flipMove is
		// scaled by 100 × fixed step, so during a flip it adds a strong sideways push.
		hMove = new Vector3(GetMovementXbasedOnInput(InputVector) * Time.fixedDeltaTime * flipFactor + windMoveX * Time.fixedDeltaTime + flipMove * Time.fixedDeltaTime * 100f,
							GetMovementYBasedOnInput(InputVector) * Time.fixedDeltaTime / upDownFactor + windMoveY * Time.fixedDeltaTime, 0f);

		finalRBPos = rb.position + hMove;
		if (finalRBPos.y > 200)
		{
			finalRBPos.y = 200;
		}
	}

    Vector3 GetLerpedInputVector(Vector3 inpVec)
    {
        // The lerp parameter is fixedDeltaTime × 5 but the call comes from Update, so smoothing
        // runs per frame; with a 0.02 s fixed step each call moves 10% of the gap toward the new
        // input.
        currInpVect = Vector3.Lerp(prevInpVect, inpVec, Time.fixedDeltaTime * inputLerpFactor);
        prevInpVect = currInpVect;
        return currInpVect;
    }

	void InputRotate()
	{
		if (!flipPressed)
		{
			// Roll follows sideways input: x = 0.3 with rotateFactor 50 and flipFactor 1 gives
			// -15°; while flip is held the roll is left alone.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -InputVector.x * rotateFactor * flipFactor);	
		}
	}

	void StartAccelerate()
	{
		// During a flip this path only cancels a queued stop; after the flip, acceleration simply
		// continues.
		if (canControl && (!isAccelerating || isFlipping))
		{
			CancelAutoBrake();

			if (!isFlipping)
			{
				isAccelerating = true;
                accelerationInput = 1f;

				// canFlip_A stays false until the 0.5 s forward lean finishes, so a flip pressed
				// right after accelerating waits.
				canFlip_A = false;
				LeanTween.cancel(forwardBackwardLeanTweenID);
				forwardBackwardLeanTweenID = LeanTween.rotateX(gameObject, forwardLeanAngleMax, 0.5f).setOnComplete(() =>
					{
						canFlip_A = true;
					}).uniqueId;

				LeanTween.cancel(accelerationFactorTweenID);
                // Uses an ease curve picked by the selected drone's class from the GameManager
                // list, so drone classes build up speed differently.
                accelerationFactorTweenID = LeanTween.value(gameObject, accelerationFactor, 1f, accFactorMaxTime).setOnUpdate((val) =>
                {
                    accelerationFactor = val;
                }).setEase(VELTEREL_DR_Singleton<GameManager>.Instance.droneAccelerationCurves[VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneClassForDrone(CurrentGame.currSelectedDrone)]).uniqueId;

				StartBrakeFill();

                if (droneAccelerating != null)
                    droneAccelerating();
			}
			else
			{
				flipCompleteAction = null;
			}
		}
	}

	void StopAccelerate(bool isBrake = false)
	{
		if (canControl && isAccelerating && !isBrakeChargeCoolDown)
		{
			if (isFlipping)
			{
				// Mid-flip, the whole stop is queued for FlipComplete; this queued path drains the
				// brake charge for either button.
				flipCompleteAction = () =>
				{
					isAccelerating = false;
                    accelerationInput = 0f;

					canFlip_A = false;
					LeanTween.cancel(forwardBackwardLeanTweenID);
					forwardBackwardLeanTweenID = LeanTween.rotateX(gameObject, 0f, 0.3f).setOnComplete(() =>
						{
							canFlip_A = true;
						}).uniqueId;

					LeanTween.cancel(accelerationFactorTweenID);
					accelerationFactorTweenID = LeanTween.value(gameObject, accelerationFactor, 0f, accFactorMaxTime / 2).setOnUpdate((val) =>
                    {
                        accelerationFactor = val;
                    }).uniqueId;	

					StartBrakeDrain();

					if (droneStopping != null)
						droneStopping();
				};
			}
			else
			{
				isAccelerating = false;
                accelerationInput = 0f;

				// The nose returns to level in 0.3 s; flips stay blocked until then.
				canFlip_A = false;
				LeanTween.cancel(forwardBackwardLeanTweenID);
				forwardBackwardLeanTweenID = LeanTween.rotateX(gameObject, 0f, 0.3f).setOnComplete(() =>
					{
						canFlip_A = true;
					}).uniqueId;

				LeanTween.cancel(accelerationFactorTweenID);
				accelerationFactorTweenID = LeanTween.value(gameObject, accelerationFactor, 0f, accFactorMaxTime / 2).setOnUpdate((val) =>
                {
                    accelerationFactor = val;
                }).uniqueId;	

				// The brake button drains the charge; letting go of accelerate does not.
				if (isBrake)
					StartBrakeDrain();

				if (droneStopping != null)
					droneStopping();
			}	
		}
	}

	/// <summary>
	/// Skips tweens and events entirely, snapping the force factor and orientation to zero.
	/// </summary>
	void StopAccelerateImmediate()
	{
		isAccelerating = false;
		LeanTween.cancel(forwardBackwardLeanTweenID);
		accelerationFactor = 0f;
		transform.localEulerAngles = Vector3.zero;
	}

	void AutoBrake()
	{
		LeanTween.cancel(autoDefVelocityTweenID);
		// Raises drag from its current value to maxDrag over GetBrakeDuration, then puts back the
		// default drag.
		autoDefVelocityTweenID = LeanTween.value(gameObject, (val) =>
			{
				rb.drag = val;
			}, rb.drag, maxDrag, GetBrakeDuration()).setOnComplete(() =>
				{
					rb.drag = defaultDrag;
				}).uniqueId;
	}

	float GetBrakeDuration()
	{
		// The time it takes to go to a complete stop, is decided by Handling, which drains and fills in 1s at handiling value 100.
		return VELTEREL_Utilities.GetLinearlyInterpolatedYForX(GetHandling(), 20f, 2.5f, 100f, 1f);
	}

	void HaltDrone()
	{
		// Stops acceleration first, then removes the brake drag tween and all motion, so nothing
		// keeps moving the body afterwards.
		StopAccelerateImmediate();
		LeanTween.cancel(autoDefVelocityTweenID);
		rb.drag = defaultDrag;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
	}

	void CancelAutoBrake()
	{
		LeanTween.cancel(autoDefVelocityTweenID);
		rb.drag = defaultDrag;
	}

	void FlipPressed()
	{
		flipPressed = true;

		LeanTween.cancel(flipFactorTweenID);
		// canFlip_B becomes true only when flipFactor reaches 0 after 0.5 s, so a flip cannot
		// start while steering is still fading out.
		canFlip_B = false;
		flipFactorTweenID = LeanTween.value(gameObject, (val) =>
			{
				flipFactor = val;
			}, flipFactor, 0f, 0.5f).setOnComplete(() =>
				{
					canFlip_B = true;
				}).uniqueId;
	}

	void FlipReleased()
	{
		flipPressed = false;

		// If a flip is running, FlipComplete restores flipFactor instead, so the roll is not
		// disturbed mid-spin.
		if (!isFlipping)
		{
			LeanTween.cancel(flipFactorTweenID);
			flipFactorTweenID = LeanTween.value(gameObject, (val) =>
				{
					flipFactor = val;
				}, flipFactor, 1f, 0.5f).uniqueId;
		}

	}

	void TriggerFlip(int dir)
	{
		// Negative (left) input spins +360° about local forward and pushes left through a negative
		// flipMove; positive input mirrors both.
		if (dir < 0)
		{
			isFlipping = true;
			LeanTween.rotateAroundLocal(Drone_GO, Vector3.forward, 360f, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(FlipComplete);
			// The push rises over 0.5 s and falls back to 0 over the next 0.5 s, covering the 1 s
			// spin; Handling 60 gives a peak of 0.7.
			LeanTween.value(gameObject, (val) =>
				{
					flipMove = -val;
				}, flipMove, GetFlipMoveFactor(), 0.5f).setOnComplete(() =>
				{
					LeanTween.value(gameObject, (val) =>
						{
							flipMove = val;
						}, flipMove, 0f, 0.5f);
				});
		}
		else
		{
			isFlipping = true;
			LeanTween.rotateAroundLocal(Drone_GO, Vector3.forward, -360f, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(FlipComplete);
			LeanTween.value(gameObject, (val) =>
				{
					flipMove = val;
				}, flipMove, GetFlipMoveFactor(), 0.5f).setOnComplete(() =>
				{
					LeanTween.value(gameObject, (val) =>
						{
							flipMove = val;
						}, flipMove, 0f, 0.5f);
				});
		}
	}

	void FlipComplete()
	{		
		isFlipping = false;

		// If the button is still held, flipFactor stays at 0 so the next flip can start without
		// another fade.
		if (!flipPressed)
		{
			LeanTween.cancel(flipFactorTweenID);
			flipFactorTweenID = LeanTween.value(gameObject, (val) =>
				{
					flipFactor = val;
				}, flipFactor, 1f, 0.5f).uniqueId;
		}

        // Queued stop work runs before the flag is cleared and the event fires, so listeners see
        // the drone already stopping.
        if (flipCompleteAction != null)
            flipCompleteAction();

        flipCompleteAction = null;

        if (flipComplete != null)
            flipComplete();
	}

    void SetAccelerationMaxTime()
    {
        // Power maps linearly to the time to reach full speed: 25 gives 4 s and 100 gives 2.5 s.
        accFactorMaxTime = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(droneScript.Power, 25, 4, 100, 2.5f);
    }

    void GetInvertYSettings()
    {
        // Any saved value other than 1 means not inverted.
        if (PlayerPrefs.GetInt("InvertY", 0) == 1)
        {
            isInvertYJoystick = true;
        }
        else
        {
            isInvertYJoystick = false;
        }
    }

    void GetSensitivityAndMap()
    {
        // == Horizontal ========
        var currSensitivity = PlayerPrefs.GetFloat("ControlSensitivity", 1f);

        if (VELTEREL_DR_Singleton<GameManager>.Instance.ControlType == GameControlType.Accelerometer)
        {
            // The accelerometer gets a smaller axis limit (0.4 vs 0.5) and 1.25× sensitivity;
            // sensitivity 1 becomes 1.25, giving a move factor of 12.75 where other schemes get
            // 12.
            maxInputAxisVal = 0.4f;

            currSensitivity = currSensitivity * 1.25f;
        }
        else
        {
            maxInputAxisVal = 0.5f;
        }

        // Sensitivity 1 maps to 12 and 2 to 15.
        handlingMoveFactor = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(currSensitivity, 1, 12, 2, 15);
    }

    float GetAcceleration()
    {
        return droneScript.GetAcceleration();
    }

    float GetHandling()
    {
        return droneScript.Handling;
    }

    Vector3 GetNormalizedInputVectorForAccelerometer(Vector3 inpVec)
    {
        // Each tilt axis is scaled so maxInputAxisVal reads as 1, then the vector is scaled by (1
        // - maxInputAxisVal); with limit 0.4, a tilt of 0.2 gives 0.5 × 0.6 = 0.3.
        float xVal = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(inpVec.x, 0, 0, maxInputAxisVal, 1);
        float yVal = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(inpVec.y, 0, 0, maxInputAxisVal, 1);
        float zVal = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(inpVec.z, 0, 0, maxInputAxisVal, 1);

        Vector3 normVect = new Vector3(xVal, yVal, zVal);

        return normVect * (1 - maxInputAxisVal);
    }

    Vector3 GetNormalizedInputVector(Vector3 inpVec)
    {
        // Full stick (1) with limit 0.5 becomes 0.5, which the movement clamp then allows in full.
        return inpVec * (1 - maxInputAxisVal);
    }

    float GetMovementXbasedOnInput(Vector3 inpVec)
    {
        float xVal = inpVec.x;
        xVal = Mathf.Clamp(xVal, -maxInputAxisVal, maxInputAxisVal);


        // Sideways response falls with speed, from 1 at 250 to 0.6 at 500 (375 gives 0.8), and the
        // clamp keeps it within 0.6 to 1.
        float sidewaysDragFactor = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(droneScript.GetSpeed(), 250, 1, 500, 0.6f);
        // Speed is mapped from 40→0 to 300→1 before evaluating the handling curve; 170 gives 0.5.
        // The result is clamped to 0 to 1.
        float dragFactorMultiplyerOnHandlingscore = VELTEREL_DR_Singleton<GameManager>.Instance.droneHandlingCurve.Evaluate(VELTEREL_Utilities.GetLinearlyInterpolatedYForX(droneScript.GetSpeed(), 40, 0, 300, 1));

        sidewaysDragFactor = Mathf.Clamp(sidewaysDragFactor, 0.6f, 1f);
        dragFactorMultiplyerOnHandlingscore = Mathf.Clamp(dragFactorMultiplyerOnHandlingscore, 0f, 1f);

        sidewaysDragFactor = sidewaysDragFactor * GetHandling() * dragFactorMultiplyerOnHandlingscore;

        // With x = 0.5, side factor 0.8, Handling 50, curve value c and move factor 12, the result
        // is 0.5 × 0.8 × 50 × c × 12 = 240c.
        return xVal * sidewaysDragFactor * handlingMoveFactor;
    }

    float GetMovementYBasedOnInput(Vector3 inpVec)
    {
        // The input vector's z is the vertical axis; its speed mapping reaches 1 at 250, earlier
        // than the sideways 300.
        float yVal = inpVec.z;
        yVal = Mathf.Clamp(yVal, -maxInputAxisVal, maxInputAxisVal);

        float dragFactorMultiplyerOnHandlingscore = VELTEREL_DR_Singleton<GameManager>.Instance.droneHandlingCurve.Evaluate(VELTEREL_Utilities.GetLinearlyInterpolatedYForX(droneScript.GetSpeed(), 40, 0, 250, 1));
        dragFactorMultiplyerOnHandlingscore = Mathf.Clamp(dragFactorMultiplyerOnHandlingscore, 0f, 1f);

        yVal = yVal * GetHandling() * handlingMoveFactor * dragFactorMultiplyerOnHandlingscore;

        return yVal;
    }

    float GetAerodynamics()
    {
        return droneScript.Aerodynamics;
    }

    float GetFlipMoveFactor()
    {
        // Handling 100 gives no flip push and Handling 0 gives the largest, 1.75.
        return 1.75f * (1 - GetHandling() / 100f);
    }

	void PauseDrone()
	{
		velBeforePause = rb.velocity;
		angVelBeforePause = rb.angularVelocity;
		// Velocities are saved before going kinematic so ResumeDrone can restore the motion in
		// progress.
		rb.isKinematic = true;
	}

	void ResumeDrone()
	{
		rb.isKinematic = false;
		rb.velocity = velBeforePause;
		rb.angularVelocity = angVelBeforePause;
	}

    void StartBrakeDrain()
    {
        // Drain and fill each stop the other first, so only one coroutine changes the charge at a
        // time.
        if (brakeFillCR != null)
        {
            StopCoroutine(brakeFillCR);
            brakeFillCR = null;
        }

        brakeDrainCR = StartCoroutine(BrakeDrain());
    }

    void StartBrakeFill()
    {
        if (brakeDrainCR != null)
        {
            StopCoroutine(brakeDrainCR);
            brakeDrainCR = null;
        }

        brakeFillCR = StartCoroutine(BrakeFill());
    }

    IEnumerator BrakeDrain()
    {
        while (currBrakeChargeVal > 0f)
        {
            yield return null;

            // At 20 per second, a full charge of 100 lasts 5 s of braking.
            currBrakeChargeVal -= Time.deltaTime * brakeDrainFactor;
            currBrakeChargeVal = currBrakeChargeVal < 0f ? 0f : currBrakeChargeVal;
        }
        brakeDrainCR = null;

        // An empty charge forces a 0.5 s cooldown and restarts acceleration, ending the brake even
        // if the button is held.
        StartCoroutine(BrakeChargeCoolDown());
        StartAccelerate();
    }

    IEnumerator BrakeFill()
    {
        while (currBrakeChargeVal < maxBrakeChargeVal)
        {
            yield return null;

            // At 2.5 per second, refilling from empty takes 40 s; the value is capped at
            // maxBrakeChargeVal.
            currBrakeChargeVal += Time.deltaTime * brakeFillFactor;
            currBrakeChargeVal = currBrakeChargeVal > maxBrakeChargeVal ? maxBrakeChargeVal : currBrakeChargeVal;
        }
        brakeFillCR = null;
    }

    IEnumerator BrakeChargeCoolDown()
    {
        isBrakeChargeCoolDown = true;
        yield return new WaitForSeconds(brakeChargeCoolDownTime);
        isBrakeChargeCoolDown = false;
    }

    IEnumerator DroneShowcaseHover()
    {
        Vector3 startPos = transform.position;
        while (true)
        {
            // Bobs up and down by 1 unit around the start height with a period of about 6.28 s,
            // using real time so timeScale has no effect; it loops until the coroutine is stopped
            // or the object is disabled.
            Drone_GO.transform.position = new Vector3(transform.position.x, startPos.y + Mathf.Sin(Time.realtimeSinceStartup), transform.position.z);
            yield return null;
        }
    }

	void SetDragForCurrentSpeed()
	{
		// Drag grows with the square of speed: 100 gives 1.1 (raised to 8), 300 gives 9.9.
		float dragFactor = Mathf.Pow((curSpeed / 50f), 2) / 100f * 27.5f;
		if (dragFactor < 8)
			dragFactor = 8;

		// Add some extra drag if drone is going up.
		float currDiff = rb.position.y - lerpedPositionVector.y;
		// Climbing 6 units faster than the trailing position adds 1.0 drag and descending removes
		// it, within ±3, rounded to two places; the total never drops below 6.
		float extraDragFactor = VELTEREL_Utilities.GetLinearlyInterpolatedYForX(currDiff, -15, -2.5f, 15, 2.5f);
		extraDragFactor = Mathf.Clamp(extraDragFactor, -3, 3);
		extraDragFactor = (float)Math.Round(extraDragFactor, 2);

		dragFactor += extraDragFactor;

		if (dragFactor < 6)
			dragFactor = 6;
		rb.drag = dragFactor;
	}

	void CalibrateAccelerometer()
	{
		calibratedAcceleration = Input.acceleration;

		float zVal = calibratedAcceleration.z;
		// Clamping the pitch reference keeps an extreme holding angle from becoming the neutral
		// point.
		zVal = Mathf.Clamp(zVal, -0.75f, 0.4f);

		calibratedAcceleration = new Vector3(calibratedAcceleration.x, calibratedAcceleration.y, zVal);
	}

	Vector3 GetAccelerometer(Vector3 accelerator)
	{
		return accelerator - calibratedAcceleration;
	}

	public void ResetToDefaults()
	{
		// Cancelling every tween on both objects first stops pending callbacks such as
		// FlipComplete or brake drag from changing the reset state.
		LeanTween.cancel(gameObject);
		LeanTween.cancel(Drone_GO);
		HaltDrone();

		hMove = Vector3.zero;
		isInsideWindZone = false;
		windZoneSpeed = 0f;
		isFlipping = false;
		canFlip_A = false;
		canFlip_B = false;
		flipCompleteAction = null;
		isPaused = false;
		// The body is left kinematic with control enabled; a later spawn event decides whether
		// physics runs.
		rb.isKinematic = true;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.drag = defaultDrag;

		flipFactor = 1f;

		isDroneShowcaseMode = false;
		canControl = true;
		minSpeedSession = minSpeedConst;
		isAccelerating = false;

		// A drain or fill still running would change the restored charge.
		if (brakeDrainCR != null)
			StopCoroutine(brakeDrainCR);
		if (brakeFillCR != null)
			StopCoroutine(brakeFillCR);
		brakeDrainCR = brakeFillCR = null;
		currBrakeChargeVal = maxBrakeChargeVal;
		isBrakeChargeCoolDown = false;

		rotateFactor = rotateFactorMax;
		accelerationFactor = 0;

		accelerationInput = 0f;
		accelerationInputPrev = 0f;

		// Listeners get a stop event so anything tied to acceleration also returns to rest.
		if (droneStopping != null)
			droneStopping();
	}
}
