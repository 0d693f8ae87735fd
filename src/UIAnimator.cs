using UnityEngine;
using System;

/// <summary>
/// UI panel animator; animComplete names the panel whose animation has finished.
/// </summary>
public class UIAnimator : MonoBehaviour
{
	public static event Action<GameObject> animComplete;
}
