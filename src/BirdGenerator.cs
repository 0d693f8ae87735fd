/*
 * Spawns one pooled "Eagle" bird at this object's position the first time the player enters its
 * trigger after each enable, and announces the spawn position through a static event.
 */
using UnityEngine;
using VELTEREL_DR;

public class BirdGenerator : MonoBehaviour 
{
	private Collider trigCol;
	public static event System.Action<Vector3> birdSpwanedWithWorldPos;

	void Awake ()
	{
		trigCol = GetComponent<Collider> ();
	}

	/// <summary>
	/// Turning the trigger back on lets a reused generator fire again.
	/// </summary>
	void OnEnable ()
	{
		trigCol.enabled = true;
	}

	void GenerateBird ()
	{
		string birdName = "Eagle";
		GameObject bird	= ObjectPool.Instance.GetItemFromPool (Tags.GameTags.EnvBlock, birdName);
		bird.transform.position = transform.position;
		bird.GetComponent<Bird> ().Initialize ();
		if (birdSpwanedWithWorldPos != null) {
			birdSpwanedWithWorldPos (transform.position);
		}
	}
	
	private void OnTriggerEnter (Collider col)
	{
		if (((col.attachedRigidbody != null) && col.attachedRigidbody.gameObject.Equals (GameManager.Instance.LocalPlayer))) {
			// Disabled first so further contacts before the next enable spawn nothing.
			trigCol.enabled = false;
			GenerateBird ();
		}
	}

}
