/*
 * Shows a given message in a UI Text label; resetting restores the fixed loading message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingDisplay : MonoBehaviour, IResetToDefaults {
    public Text uiText;
    private string defaultText = "Loading...";

    public void Initialize(string displayText){
        uiText.text = displayText;
    }

    /// <summary>
    /// Overwrites any message set by Initialize.
    /// </summary>
    public void ResetToDefaults() {
        uiText.text = defaultText;
    }
}
