/*
 * Moves the effect to a world position and plays it. It then checks every frame until the
 * particles stop and returns the object to the pool.
 */
using System.Collections;
using UnityEngine;

public class FXDroneCrashIndicator : MonoBehaviour {

	public ParticleSystem ps;

	public void Initialize(Vector3 worldPos)
	{
		gameObject.transform.position = worldPos;
		ps.Play();
		StartCoroutine(AutoReturnToPool());
	}

	IEnumerator AutoReturnToPool()
	{
		while (ps.isPlaying == true)
			yield return null;

		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
	}
}
