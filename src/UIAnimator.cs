using UnityEngine;
using System;

/// <summary>
/// UI panel animator; animComplete names the panel whose animation has finished. The panel's enter
/// animation is its UIComponentEnterAnimator's, so this passes on that animation's end.
/// </summary>
public class UIAnimator : MonoBehaviour
{
	public static event Action<GameObject> animComplete;

	void OnEnable()
	{
		UIComponentEnterAnimator.enterAnimComplete += UIComponentEnterAnimator_enterAnimComplete;
	}

	void OnDisable()
	{
		UIComponentEnterAnimator.enterAnimComplete -= UIComponentEnterAnimator_enterAnimComplete;
	}

	void UIComponentEnterAnimator_enterAnimComplete(GameObject obj)
	{
		if (obj == gameObject && animComplete != null)
		{
			animComplete(gameObject);
		}
	}
}
