/*
 * Animates a level element by moving or rotating it along a chosen axis using LeanTween tweens and
 * looping coroutines. On enable, Move and Rotate elements start straight away; OnTrigger types
 * wait for the player to enter the sphere trigger, roll a chance, then after a short random delay
 * start a move, a rotation, or a free fall under gravity. Speed and MoveAmount values turn into
 * tween time and distance. OnDisable puts back the position, rotation, angle, trigger and
 * rigidbody settings saved in Awake, so a reused element starts again from the same rest state.
 */
using UnityEngine;
using System.Collections;
using VELTEREL_DR;

public class ChamberElement : MonoBehaviour 
{
	public enum ElementType
	{
		Static,
		Move,
		Rotate,
		OnTriggerMove,
		OnTriggerRotate,
		OnTriggerFreeFall
	}
	public enum RotateType
	{
		Normal,
		HalfAndBack,
		Step,
		Once
	}
	public enum MoveType
	{
		Sin,
		SuddenInSlowBack,
		Step,
		Once
	}
	/// <summary>
	/// Values are divisors: tween time is 3 divided by the value, so Low 3 s, Medium 1.5 s, Fast
	/// 0.75 s.
	/// </summary>
	public enum Speed
	{
		Low = 1,
		Medium = 2,
		Fast = 4
	}
	/// <summary>
	/// Values are distances in local units; Custom takes _customMoveAmount instead of its own
	/// value.
	/// </summary>
	public enum MoveAmount
	{
		Small = 7,
		Medium = 12,
		Large = 17,
		Custom = 18
	}
	public enum OnAxis
	{
		X,
		Y,
		Z,
		NX,
		NY,
		NZ
	}
	private const float _speedTimeFactor = 3f;
	/// <summary>
	/// Step moves cover the full amount divided by this: Medium 12 gives 3 per step.
	/// </summary>
	private const float _moveAmtFactor = 4f;
	/// <summary>
	/// Pause in seconds between each swing of a HalfAndBack rotation.
	/// </summary>
	private const float halfBackRotateWait = 0.2f;

	public ElementType _type;
    [HideInInspector]
    public OnAxis _axis;
    [HideInInspector]
    public MoveType _moveType;
    [HideInInspector]
    public RotateType _rotType;
    [HideInInspector]
    public Speed _speed;
    [HideInInspector]
    public MoveAmount _moveAmt;
    [HideInInspector]
    public float _rotAngle;
    [HideInInspector]
    public float _startDelay;
    [HideInInspector]
    public float _stepTime;
    [HideInInspector]
    public float _stepWait;
    [HideInInspector]
    public int _moveStepCount;
    [HideInInspector]
    public float _customMoveAmount;
    [HideInInspector]
    public int _onTriggerChance;

	/// <summary>
	/// The rest pose taken in Awake; every position update and every reset is measured from it.
	/// </summary>
	private Vector3 _defPos;
	private Quaternion _defRot;
	/// <summary>
	/// Kept because HalfAndBack flips _rotAngle in place, and OnDisable has to put back the
	/// configured sign.
	/// </summary>
	private float _defRotAngle;
	private Vector3 _currPos;
	private LeanTweenType _easeTypeFirstHalf, _easeTypeSecondHalf;
	private float zOffsetFromPlayer;
	private SphereCollider _TriggerCollider;
	private bool _isTriggerred;
	private Rigidbody rb;
    private bool defRbGravityVal;
    private bool defRbIsKinematicVal;
    [HideInInspector]
    public LeanTweenType _onTriggerEaseType = LeanTweenType.linear;

	/// <summary>
	/// Defaults are read once here, before any tween changes the transform or rigidbody.
	/// </summary>
	void Awake ()
	{
		_defPos = transform.localPosition;
		_defRot = transform.localRotation;
		_defRotAngle = _rotAngle;
		_TriggerCollider = GetComponent<SphereCollider> ();
		rb = GetComponent<Rigidbody> ();
        if (rb != null)
        {
            defRbGravityVal = rb.useGravity;
            defRbIsKinematicVal = rb.isKinematic;
        }
	}

	/// <summary>
	/// Static and OnTrigger types fall through StartMovementBasedOnType without starting anything.
	/// </summary>
	void OnEnable ()
	{
		StartMovementBasedOnType ();
	}

	void OnDisable ()
	{
		// The body is made kinematic before the transform is moved back, then the gravity and
		// kinematic values read in Awake are restored.
		if (rb != null) {
            rb.isKinematic = true;
		}
		transform.localPosition = _defPos;
        transform.localRotation = _defRot;
		_rotAngle = _defRotAngle;
		if (_TriggerCollider != null) {
			_TriggerCollider.enabled = true;
		}
		_isTriggerred = false;
		if (rb != null) {
			rb.useGravity = defRbGravityVal;
			rb.isKinematic = defRbIsKinematicVal;
		}
	}

	private void OnTriggerEnter (Collider col)
	{
		// Needs a SphereCollider on this object. It is disabled on the player's first entry, so
		// each enable gives one chance roll.
		if (((_TriggerCollider != null) && (col.attachedRigidbody != null)) && col.attachedRigidbody.gameObject.Equals (GameManager.Instance.LocalPlayer)) {
			_TriggerCollider.enabled = false;
			if (((_type == ElementType.OnTriggerMove) && VELTEREL_Utilities.GetChance (_onTriggerChance)) && !_isTriggerred) {
				// The flag is checked before the delayed tween and again in its callback, so only
				// one start can happen per enable.
				LeanTween.value (gameObject, 0f, 1f, Random.Range (0.1f, 0.2f)).setOnComplete (() => {
					if (!_isTriggerred) {
						_isTriggerred = true;
						DecideMoveTypeAndStart ();
					}
				});
			}
			if (((_type == ElementType.OnTriggerRotate) && VELTEREL_Utilities.GetChance (_onTriggerChance)) && !_isTriggerred) {
				LeanTween.value (gameObject, 0f, 1f, Random.Range (0.1f, 0.2f)).setOnComplete (() => {
					if (!_isTriggerred) {
						_isTriggerred = true;
						DecideRotateTypeAndStart ();
					}
				});
			}	
			// Free fall turns on gravity for the rigidbody, so that component has to be present
			// for this type.
			if (((_type == ElementType.OnTriggerFreeFall) && VELTEREL_Utilities.GetChance (_onTriggerChance)) && !_isTriggerred) {
				LeanTween.value (gameObject, 0f, 1f, Random.Range (0.1f, 0.2f)).setOnComplete (() => {
					if (!_isTriggerred) {
						_isTriggerred = true;
						rb.useGravity = true;
					}
				});
			}
		}
	}

	private void StartMovementBasedOnType ()
	{
		switch (_type) {
		case ElementType.Move:
			DecideMoveTypeAndStart ();
			break;
		case ElementType.Rotate:
			DecideRotateTypeAndStart ();
			break;
		case ElementType.OnTriggerMove:
			break;
		}
	}

	/// <summary>
	/// Step uses _stepTime as the duration of each turn and waits _stepWait between turns; Once
	/// turns a single time and stops.
	/// </summary>
	private void DecideRotateTypeAndStart ()
	{
		switch (_rotType) {
			case RotateType.Normal:
				_easeTypeFirstHalf = LeanTweenType.linear;
				StartCoroutine (Rotate (false));
				break;
			
			case RotateType.HalfAndBack:
				_easeTypeFirstHalf = LeanTweenType.easeInOutSine;
				StartCoroutine (Rotate (false));
				break;

			case RotateType.Step:
				_easeTypeFirstHalf = LeanTweenType.linear;
				StartCoroutine (Rotate (true));
				break;

			case RotateType.Once:
				StartCoroutine (RotateOnce ());
				break;
		}
	}

	/// <summary>
	/// Sin eases both ways; SuddenInSlowBack moves out fast with easeOutExpo and comes back
	/// linearly; Step and Once use their own coroutines.
	/// </summary>
	private void DecideMoveTypeAndStart ()
	{
		switch (_moveType) {
			case MoveType.Sin:
				_easeTypeFirstHalf = LeanTweenType.easeInOutSine;
				_easeTypeSecondHalf = LeanTweenType.easeInOutSine;
				StartCoroutine (Move ());
				break;
			
			case MoveType.SuddenInSlowBack:
				_easeTypeFirstHalf = LeanTweenType.easeOutExpo;
				_easeTypeSecondHalf = LeanTweenType.linear;
				StartCoroutine (Move ());
				break;

			case MoveType.Step:
				_easeTypeFirstHalf = LeanTweenType.linear;
				_easeTypeSecondHalf = LeanTweenType.linear;
				StartCoroutine (MoveStep ());
				break;

			case MoveType.Once:
				StartCoroutine (MoveOnce ());
				break;
		}
	}

	/// <summary>
	/// Turns by _rotAngle over t seconds about the chosen axis; the N axes negate the axis, which
	/// reverses the turn. The ease is linear except on OnTriggerMove and OnTriggerRotate elements,
	/// which use _onTriggerEaseType.
	/// </summary>
	private void RotateBasedOnAxis (float t)
	{
		LeanTweenType easeType = LeanTweenType.linear;

		if ((_type == ElementType.OnTriggerMove) || (_type == ElementType.OnTriggerRotate)) {
			easeType = _onTriggerEaseType;
		}

		switch (_axis) {
			case OnAxis.X:
				LeanTween.rotateAround (gameObject, Vector3.right, _rotAngle, t).setEase (easeType);
				break;
			
			case OnAxis.Y:
				LeanTween.rotateAround (gameObject, Vector3.up, _rotAngle, t).setEase (easeType);
				break;

			case OnAxis.Z:
				LeanTween.rotateAround (gameObject, Vector3.forward, _rotAngle, t).setEase (easeType);
				break;

			case OnAxis.NX:
				LeanTween.rotateAround (gameObject, -Vector3.right, _rotAngle, t).setEase (easeType);
				break;
			
			case OnAxis.NY:
				LeanTween.rotateAround (gameObject, -Vector3.up, _rotAngle, t).setEase (easeType);
				break;

			case OnAxis.NZ:
				LeanTween.rotateAround (gameObject, -Vector3.forward, _rotAngle, t).setEase (easeType);
				break;
		}
	}

	private void OppositeRotateAngle ()
	{
		_rotAngle = -_rotAngle;
	}

	/// <summary>
	/// Offsets are measured from _defPos, not from the current position, so a tween value is always
	/// the distance from the rest point and repeated passes do not build up.
	/// </summary>
	private void UpdatePositionFromDef (float val)
	{
		switch (_axis) {
			case OnAxis.X:
				transform.localPosition = new Vector3 (_defPos.x + val, _defPos.y, _defPos.z);
				break;

			case OnAxis.Y:
				transform.localPosition = new Vector3 (_defPos.x, _defPos.y + val, _defPos.z);
				break;

			case OnAxis.Z:
				transform.localPosition = new Vector3 (_defPos.x, _defPos.y, _defPos.z + val);
				break;

			case OnAxis.NX:
				transform.localPosition = new Vector3 (_defPos.x - val, _defPos.y, _defPos.z);
				break;

			case OnAxis.NY:
				transform.localPosition = new Vector3 (_defPos.x, _defPos.y - val, _defPos.z);
				break;

			case OnAxis.NZ:
				transform.localPosition = new Vector3 (_defPos.x, _defPos.y, _defPos.z - val);
				break;
		}
	}

	/// <summary>
	/// Offsets from a given base; MoveStep passes the position at the start of each step so steps
	/// follow on from one another.
	/// </summary>
	private void UpdatePositionFromReference (float val, Vector3 pos)
	{
		switch (_axis) {
		case OnAxis.X:
			transform.localPosition = new Vector3 (pos.x + val, pos.y, pos.z);
			break;
		
		case OnAxis.Y:
			transform.localPosition = new Vector3 (pos.x, pos.y + val, pos.z);
			break;
		
		case OnAxis.Z:
			transform.localPosition = new Vector3 (pos.x, pos.y, pos.z + val);
			break;
		
		case OnAxis.NX:
			transform.localPosition = new Vector3 (pos.x - val, pos.y, pos.z);
			break;
		
		case OnAxis.NY:
			transform.localPosition = new Vector3 (pos.x, pos.y - val, pos.z);
			break;
		
		case OnAxis.NZ:
			transform.localPosition = new Vector3 (pos.x, pos.y, pos.z - val);
			break;
		}
	}

	private IEnumerator MoveOnce ()
	{
		yield return new WaitForSeconds (_startDelay);
		float t = GetTimeFromSpeedVal ();
		float amt = GetMoveAmt ();
		// The later setEase call is the one that holds, so this one-way move eases with
		// _onTriggerEaseType.
		LeanTween.value (gameObject, 0f, amt, t).setEase (_easeTypeFirstHalf).setOnUpdate ((float val) => {
			UpdatePositionFromDef (val);
		}).setEase (_onTriggerEaseType);
	}

	/// <summary>
	/// Loops forever: out to amt over t, then back to 0 over t, each wait matching its tween.
	/// Medium speed and Large amount give 17 units out in 1.5 s and back in 1.5 s.
	/// </summary>
	private IEnumerator Move ()
	{
		yield return new WaitForSeconds (_startDelay);
		float t = GetTimeFromSpeedVal ();
		float amt = GetMoveAmt ();
		while (true) {
			LeanTween.value (gameObject, 0f, amt, t).setEase (_easeTypeFirstHalf).setOnUpdate ((float val) => {
				UpdatePositionFromDef (val);
			});
			yield return new WaitForSeconds (t);
			LeanTween.value (gameObject, amt, 0f, t).setEase (_easeTypeSecondHalf).setOnUpdate ((float val) => {
				UpdatePositionFromDef (val);
			});	
			yield return new WaitForSeconds (t);
		}
	}

	/// <summary>
	/// With Medium (step 3) and _moveStepCount 4, the element steps +3 four times to 12, then dir
	/// flips and it steps −3 four times back. Even cycles snap it to _defPos so small errors do not
	/// drift.
	/// </summary>
	private IEnumerator MoveStep ()
	{
		transform.localPosition = _defPos;
		yield return new WaitForSeconds (_startDelay);
		float amt = GetMoveStepAmt ();
		int cycleCount = 0;
		int dir = 1;
		while (true) {
			if ((cycleCount % 2) == 0) {
				transform.localPosition = _defPos;
			}
			for (int i = 0; i < _moveStepCount; i++) {
				// The callback reads this field while the tween runs, and it is only overwritten
				// at the next step, after _stepTime + _stepWait.
				_currPos = transform.localPosition;
				LeanTween.value (gameObject, 0f, amt * dir, _stepTime).setEase (_easeTypeFirstHalf).setOnUpdate ((float val) => {
					UpdatePositionFromReference (val, _currPos);
				});
				yield return new WaitForSeconds (_stepTime + _stepWait);
			}
			dir = dir * -1;
			cycleCount++;
		}
	}

	private IEnumerator RotateOnce ()
	{
		yield return new WaitForSeconds (_startDelay);
		float t = GetTimeFromSpeedVal ();
		RotateBasedOnAxis (t);
	}

	/// <summary>
	/// Normal keeps turning the same way each pass. HalfAndBack negates the angle after each pass,
	/// so it swings back and forth with a 0.2 s pause between swings.
	/// </summary>
	private IEnumerator Rotate (bool isStep)
	{
		yield return new WaitForSeconds (_startDelay);
		float t;
		if (isStep) {
			t = _stepTime;
		} else {
			t = GetTimeFromSpeedVal ();
		}
		while (true) {
			RotateBasedOnAxis (t);
			yield return new WaitForSeconds (t);
			if (_rotType == RotateType.HalfAndBack) {
				OppositeRotateAngle ();
				yield return new WaitForSeconds (halfBackRotateWait);
			}
			if (isStep) {
				yield return new WaitForSeconds (_stepWait);
			}
		}
	}

	private float GetTimeFromSpeedVal ()
	{
		// The enum's integer value is the divisor: Fast (4) gives 3 / 4 = 0.75 s.
		return _speedTimeFactor / (int)_speed;
	}

	private float GetMoveAmt ()
	{
		if (_moveAmt == MoveAmount.Custom) {
			return _customMoveAmount;
		}
		return (int)_moveAmt;
	}

	/// <summary>
	/// Custom amount 10 gives 10 / 4 = 2.5 per step; Large gives 17 / 4 = 4.25.
	/// </summary>
	private float GetMoveStepAmt ()
	{
		if (_moveAmt == MoveAmount.Custom) {
			return _customMoveAmount/_moveAmtFactor;
		}
		return (int)_moveAmt/_moveAmtFactor;
	}
}
