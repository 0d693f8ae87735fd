/*
 * Copies BatteryManager's TimerText into the label on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBatteryTimer : MonoBehaviour {
    public Text TimerText;

    void Update () {
        TimerText.text = VELTEREL_DR_Singleton<BatteryManager>.Instance.TimerText;
    }
}
