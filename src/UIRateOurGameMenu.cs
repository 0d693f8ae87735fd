/*
 * Handles the rating prompt. Each answer stores its result with GameManager and returns the prompt
 * to the pool; Yes first opens the store page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIRateOurGameMenu : MonoBehaviour {



    /// <summary>
    /// These are the store pages. The second is used only on the iPhone player platform, and the
    /// first on every other platform.
    /// </summary>
    string appURL = "https://play.google.com/store/apps/details?id=com.example.droneracer";
    string appURLIOS = "https://itunes.apple.com/us/app/drone-racer-canyons/id1205109532?ls=1&mt=8";

    public void Later()
    {
        VELTEREL_DR_Singleton<GameManager>.Instance.SetRateOurGameResult(RateOurGameResult.Later);
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }

    public void No()
    {
        VELTEREL_DR_Singleton<GameManager>.Instance.SetRateOurGameResult(RateOurGameResult.No);
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }

    public void Yes()
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? appURLIOS : appURL);
        VELTEREL_DR_Singleton<GameManager>.Instance.SetRateOurGameResult(RateOurGameResult.Yes);
        VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
    }
}
