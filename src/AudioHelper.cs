/*
 * Each time the object is enabled, waits startDelay seconds, then asks the shared AudioManager to
 * play the clip named audioClipName.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AudioHelper : MonoBehaviour {

	public string audioClipName;
	public float startDelay;

	void OnEnable()
	{
		StartCoroutine(PlayAudioClip());
	}

	IEnumerator PlayAudioClip()
	{
		yield return new WaitForSeconds(startDelay);
		VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip(audioClipName, 1);
	}
}
