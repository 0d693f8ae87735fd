/*
 * Keeps an indicator on while the objectives manager reports a reward available. It checks on
 * enable and after each objectiveStatusUpdated event. OpenObjectives asks GameManager to show the
 * objectives menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIObjectivesOpener : MonoBehaviour {

    public GameObject Indicator;

    private void OnEnable()
    {
        // Subscribed only while enabled; the CheckForUpdate call right after it picks up any
        // change made while the object was disabled.
        VELTEREL_DR_ObjectivesManager.objectiveStatusUpdated += VELTEREL_DR_ObjectivesManager_objectiveStatusUpdated;
        CheckForUpdate();
    }

    private void OnDisable()
    {
        VELTEREL_DR_ObjectivesManager.objectiveStatusUpdated -= VELTEREL_DR_ObjectivesManager_objectiveStatusUpdated;
    }

    void VELTEREL_DR_ObjectivesManager_objectiveStatusUpdated()
    {
        CheckForUpdate();
    }

    public void OpenObjectives()
    {
        VELTEREL_DR_Singleton<GameManager>.Instance.OpenObjectivesMenu();
    }

    void CheckForUpdate()
    {
        bool available = VELTEREL_DR_Singleton<VELTEREL_DR_ObjectivesManager>.Instance.IsRewardAvaialable();

        if (available)
        {
            Indicator.SetActive(true);
        }
        else
        {
            Indicator.SetActive(false);
        }
    }

    
}
