/*
 * Sets the respawn x to this trigger's x while the player is inside it and to 0 when the player
 * leaves.
 */
using UnityEngine;
using VELTEREL_DR;

public class EnvSplitAreaTrigger : MonoBehaviour 
{

	private void OnTriggerEnter (Collider col)
	{
		if (((col.attachedRigidbody != null) && col.attachedRigidbody.gameObject.Equals (GameManager.Instance.LocalPlayer))) {
			GameManager.Instance.RespawnXPos = transform.position.x;
		}
	}

	private void OnTriggerExit (Collider col)
	{
		if (((col.attachedRigidbody != null) && col.attachedRigidbody.gameObject.Equals (GameManager.Instance.LocalPlayer))) {
			GameManager.Instance.RespawnXPos = 0f;
		}
	}
}
