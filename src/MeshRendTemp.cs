/*
 * Inspector context-menu helpers that change the shadow settings on every MeshRenderer under this
 * object, including its own.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MeshRendTemp : MonoBehaviour {

	[ContextMenu("SetAllMeshRendToRecCastShadows")]
	public void SetRecCastShadows(){
		MeshRenderer[] mshrends = transform.GetComponentsInChildren<MeshRenderer>();
		for(int i = 0; i < mshrends.Length; i++){
			mshrends[i].receiveShadows = true;
			mshrends[i].shadowCastingMode = ShadowCastingMode.On;
		}
	}

	/// <summary>
	/// Turns shadow casting off but leaves shadow receiving on for each renderer.
	/// </summary>
	[ContextMenu("SetAllMeshRendToCastShadowsOff")]
	public void SetCastShadowsOff(){
		MeshRenderer[] mshrends = transform.GetComponentsInChildren<MeshRenderer>();
		for(int i = 0; i < mshrends.Length; i++){
			mshrends[i].receiveShadows = true;
			mshrends[i].shadowCastingMode = ShadowCastingMode.Off;
		}
	}
}
