using UnityEngine;

/// <summary>
/// The tutorial's control-scheme choice (pooled as UI_TutorialControlSelect).
/// </summary>
public class UITutorialControlSelector : MonoBehaviour
{
	public void Initialize()
	{
	}
}
