/*
 * Shows the value of the statistic named by StatID, re-read each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameStatReader : MonoBehaviour {

	public string StatID;
	public Text StatValueText;

	void OnEnable()
	{
		StatValueText.text = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetStatValue(StatID).ToString();
	}
}
