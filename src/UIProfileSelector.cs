/*
 * Shows a small profile badge with the Google Play photo and name when connected, and the guest
 * icon and text otherwise. It refreshes on enable and on each connectionStatusChanged from
 * VELTEREL_GPlayServicesManager. LoadProfile pulls the full profile panel from the pool and calls
 * its Initialize, which raises profileInit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIProfileSelector : MonoBehaviour
{
    public Image ProfileImage;
    public Text CurrentLevelText;
    public Text ProfileName;
    public Slider CurrentLevelProgress;
    

    # region user methods

    private void OnEnable()
    {
        LoadDetails();
        VELTEREL_GPlayServicesManager.connectionStatusChanged += VELTEREL_GPlayServicesManager_connectionStatusChanged;
    }

    void OnDisable()
    {
        VELTEREL_GPlayServicesManager.connectionStatusChanged -= VELTEREL_GPlayServicesManager_connectionStatusChanged;
    }

    void VELTEREL_GPlayServicesManager_connectionStatusChanged()
    {
        LoadDetails();
    }

    void LoadDetails()
    {
        ProfileImage.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("GuestIcon");

        if (GooglePlayConnection.Instance.IsConnected)
        {
            GooglePlayerTemplate player = GooglePlayManager.Instance.player;
            // This is a one-shot subscription: OnSmallPhotoLoaded unsubscribes before setting the
            // sprite.
            player.SmallPhotoLoaded += OnSmallPhotoLoaded;
            player.LoadIcon();

            ProfileName.text = player.name;
        }
        else
        {
            ProfileImage.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("GuestIcon");
            ProfileName.text = VELTEREL_DR_Strings.GUEST;
        }
    }
    void OnSmallPhotoLoaded(Texture2D tex)
    {
        GooglePlayManager.Instance.player.SmallPhotoLoaded -= OnSmallPhotoLoaded;
        ProfileImage.sprite = VELTEREL_Utilities.GetSpriteFromTexutre2D(tex);
    }

    public void LoadProfile()
    {
        GameObject profilePrefab = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, Tags.Prefabs.UI_Profile);
        profilePrefab.GetComponent<UIProfile>().Initialize();
    }
    #endregion
}
