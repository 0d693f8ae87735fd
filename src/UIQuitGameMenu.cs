/*
 * Handles the quit prompt. Quitting goes through GameManager, cancelling returns the prompt to the
 * pool, and the third button opens an external store page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIQuitGameMenu : MonoBehaviour {
    
    public void QuitGame()
    {
        VELTEREL_DR_Singleton<GameManager>.Instance.QuitApplication();
    }

    public void CancelQuit()
    {
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }

    public void ClickInterstellarDefense()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.pdva&hl=en");
    }
}
