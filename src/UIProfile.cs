/*
 * Shows the profile panel. On enable, and on every Google Play connection state change, it sets
 * the sign-in or sign-out label and fills in the photo and name. It uses the player's photo and
 * name when connected, and the guest icon and text otherwise; the photo arrives later through
 * SmallPhotoLoaded. LogInOutGooglePlus signs out while connected or connecting and otherwise tries
 * to sign in. Initialize only raises profileInit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIProfile : MonoBehaviour {
    
    public Text logInOutButtonText;
    public Image ProfileImage;
    public Text ProfileName;

    public static event Action profileInit;

    void OnEnable()
    {
        AssignButtonName();
		LoadDetails ();
		GooglePlayConnection.ActionConnectionStateChanged += HandleActionConnectionStateChanged;
    }

    void OnDisable()
    {
		GooglePlayConnection.ActionConnectionStateChanged -= HandleActionConnectionStateChanged;
    }

	void HandleActionConnectionStateChanged (GPConnectionState obj)
	{
		AssignButtonName();
		LoadDetails ();
	}

	public void Initialize()
    {
        if (profileInit != null)
        {
            profileInit();
        }
    }

    void LoadDetails()
	{
		// The guest icon is set first so the previous photo does not linger until the new one
		// loads.
		ProfileImage.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("GuestIcon");

		if (GooglePlayConnection.Instance.IsConnected) 
		{
			GooglePlayerTemplate player = GooglePlayManager.Instance.player;
			// The handler removes itself when the photo arrives, so each LoadDetails call handles
			// one photo.
			player.SmallPhotoLoaded += OnSmallPhotoLoaded;
			player.LoadIcon ();

			ProfileName.text = player.name;
		} else 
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


    void AssignButtonName()
    {
        if(GooglePlayConnection.CheckState())
        {
            logInOutButtonText.text = VELTEREL_DR_Strings.SIGN_OUT;
        }
        else
        {
            logInOutButtonText.text = VELTEREL_DR_Strings.SIGN_IN;
        }
    }

    public void LogInOutGooglePlus()
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED || GooglePlayConnection.State == GPConnectionState.STATE_CONNECTING)
        {
            VELTEREL_DR_Singleton<VELTEREL_GPlayServicesManager>.Instance.SignOut();
        }
        else
        {
            VELTEREL_DR_Singleton<VELTEREL_GPlayServicesManager>.Instance.SignInAttempt();
        }
    }
}
