/*
 * Fading overlay used around level loads. ShowLoading fades alpha from 0 to 1 in 0.2s and then
 * runs the callback; HideLoading fades from the current alpha to 0 in 0.6s and then deactivates
 * the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UILevelLoading : MonoBehaviour 
{
	public CanvasGroup cg;

	public void ShowLoading(Action callBack)
	{
		// A fade-out still running would hide the overlay at its end.
		LeanTween.cancel (gameObject);
		cg.alpha = 0.0f;

		gameObject.SetActive (true);

		LeanTween.value (gameObject, val => cg.alpha = val, cg.alpha, 1f, 0.2f).setOnComplete (() => {
			callBack();
		});
	}

	public void HideLoading ()
	{
		// Cancelling a fade-in still running also skips its callback.
		LeanTween.cancel (gameObject);

		// Starting from the current alpha lets a partly shown overlay fade out smoothly.
		LeanTween.value (gameObject, val => cg.alpha = val, cg.alpha, 0f, 0.6f).setOnComplete (() => {
			gameObject.SetActive(false);
		});
	}
}
