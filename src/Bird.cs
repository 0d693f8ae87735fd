/*
 * Flies a pooled bird at the local player once Initialize has been called, growing it in over 1 s
 * and raising its speed from 100 to 800 over 2 s. Each frame Update steers toward the player's
 * position, moves forward, eases height toward the player's and keeps it at least 5 above zero.
 * When the player touches it, it stops steering, flies straight on and goes back to the pool 3 s
 * later. The z offset saved each frame lets it keep its place when the world origin is shifted.
 */
using UnityEngine;
using System.Collections;
using VELTEREL_DR;

public class Bird : MonoBehaviour, IResetToDefaults 
{
    private const float maxSpeed = 800f;
	private Vector3 _pos;
	private GameObject _target;
	private bool isTriggered;
	private float speed;
	private Vector3 defScale;
	private bool canTarget;
	private float offsetFromPlayer;
	private void Awake ()
	{
		defScale = transform.localScale;
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable so a pooled bird that is inactive gets no events.
	/// </summary>
	private void OnEnable ()
	{
		Drone.droneDeath += Drone_droneDeath;
		EnvironmentGenerator.onOriginReset += EnvironmentGenerator_onOriginReset;
	}

	private void OnDisable ()
	{
		Drone.droneDeath -= Drone_droneDeath;
		EnvironmentGenerator.onOriginReset -= EnvironmentGenerator_onOriginReset;
	}

	private void EnvironmentGenerator_onOriginReset ()
	{
		HandleResetOrigin ();
	}

	/// <summary>
	/// With steering off, the bird keeps flying straight along its current heading.
	/// </summary>
	private void Drone_droneDeath ()
	{
		canTarget = false;
	}

	/// <summary>
	/// Must run after the bird is taken from the pool: this is the only place canTarget is turned
	/// back on and the speed ramp restarted.
	/// </summary>
	public void Initialize ()
	{
		canTarget = true;
		_target = GameManager.Instance.LocalPlayer;
		transform.localScale = Vector3.zero;
		LeanTween.scale (gameObject, defScale, 1f);
		LeanTween.value (gameObject, 100f, maxSpeed, 2f).setOnUpdate ((float val) => {
			speed = val;
		}).setEase (LeanTweenType.easeOutSine);
		AudioManager.Instance.PlayAudioClip ("HawkScream", 0.3f, false, false, LeanTweenType.linear);
	}

	private void Update ()
	{
		if (canTarget && (_target != null)) {
			if (!isTriggered) {
				_pos = _target.transform.position;
			}
			transform.LookAt (_pos);
		}
		transform.Translate (Vector3.forward * speed * Time.deltaTime, Space.Self);
		// Closes the height gap by a deltaTime fraction each frame: at y 20, player y 10 and
		// deltaTime 0.02, y drops by 0.2 to 19.8.
		transform.localPosition = new Vector3 (transform.localPosition.x, (transform.localPosition.y - (Time.deltaTime * (transform.localPosition.y - GameManager.Instance.LocalPlayer.transform.localPosition.y))), transform.localPosition.z);
		if (transform.position.y < 5f) {
			transform.position = new Vector3 (transform.position.x, 5f, transform.position.z);
		}
		// Saved every frame so HandleResetOrigin can put the bird back at the same z distance from
		// the player.
		offsetFromPlayer = transform.position.z - GameManager.Instance.LocalPlayer.transform.position.z;
	}

	private void HandleResetOrigin ()
	{
		Vector3 pos = transform.position;
		pos.z = GameManager.Instance.LocalPlayer.transform.position.z + offsetFromPlayer;
		transform.position = pos;
	}

	private void OnTriggerEnter (Collider col)
	{
		if (((col.attachedRigidbody != null) && col.attachedRigidbody.gameObject.Equals (GameManager.Instance.LocalPlayer))) {
			isTriggered = true;
			canTarget = false;
			StartCoroutine (AutoDie ());
		}
	}

	private IEnumerator AutoDie ()
	{
		yield return new WaitForSeconds (3f);
		ObjectPool.Instance.ReturnItemToPool (gameObject, null);
	}

	/// <summary>
	/// Leaves canTarget, speed and scale alone; Initialize sets those again when the bird is
	/// reused.
	/// </summary>
	public void ResetToDefaults ()
	{
		isTriggered = false;
		_target = null;
		_pos = Vector3.zero;
	}
}
