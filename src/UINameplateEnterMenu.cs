/*
 * On enable, loads the saved nameplate text of the drone being viewed into the input field and
 * raises textEntered with it. OnTextEnterEnd raises the same event with the field's current text.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UINameplateEnterMenu : MonoBehaviour {

    public static event Action<string> textEntered;

    public InputField nameInputField;

    public void OnEnable()
    {
        Initialize();
    }

    void Initialize()
    {
        DroneCustomizationData data = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetDroneCustomizationData(CurrentGame.currViewingDrone);
        nameInputField.text = data.namePlateData._nameText;

        // Raised even without an edit, so listeners start with the saved name.
        OnTextEnterEnd();
    }

    public void OnTextEnterEnd()
    {
        if (textEntered != null)
        {
            textEntered(nameInputField.text);
        }
    }

    
}
