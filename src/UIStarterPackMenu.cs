using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The starter-pack offer panel (pooled as UI_StarterPackMenu).
/// </summary>
public class UIStarterPackMenu : MonoBehaviour
{
	public Text messageText;

	// An empty msg keeps the panel's own text.
	public void Initialize(string msg)
	{
		if (messageText != null && !string.IsNullOrEmpty(msg))
		{
			messageText.text = msg;
		}
	}
}
