/*
 * Main menu button handlers that open UI panels by pulling named prefabs from the object pool. On
 * enable, if GameManager's takeUserToDronesMenu flag is set, it waits half a second, clears the
 * flag and follows the drones button path. Play sends a first-time player straight into the
 * tutorial level and spends a battery; later plays open the game type selector instead.
 * Multiplayer needs a Google Play connection, or it shows a sign-in prompt.
 */
using UnityEngine;
using System.Collections;
using RalraTo;
using VELTEREL.Store;
using SA.Android.GMS.Multiplayer;
using System;

public class MainMenu : MonoBehaviour {

    void OnEnable(){
        if(VELTEREL_DR_Singleton<GameManager>.Instance.takeUserToDronesMenu)
        {
            StartCoroutine(TakeUserToDroneMenu());
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Escape opens the quit menu only while neither the multiplayer class select nor the room
        // panel reports itself open.
        if (Input.GetKeyDown(KeyCode.Escape) && !UIMPClassSelectMenu.isOpen && !UIMPRoom.isOpen)
        {
            VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_QuitGameMenu");
        } 
    }

    public void PlayButton()
    {
        // Check if the player is playing the game for the first time.
        if (PlayerPrefs.GetInt("FirstTimeBoot", 0) == 0)
        {
            // Yes!
            PlayerPrefs.SetInt("FirstTimeBoot", 1);

            // Populate CurrenntGame with Level Data so that the game manager has level details to instantiate the level.
            LevelMap lm = VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance.GetLevelMapForLevelID("tutorial");
            CurrentGame.currentLevelData = lm;

            // Consume a battery. 
            VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeOneGamesWorthBattery();

            // Load the level.
            VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainLevel, true);
        }
        else
        {

            // Used in the Select Game Type Menu
            VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_GameTypeSelector");
        }
    }

    public void QuitButton()
    {
        Application.Quit();
    }

    public void DronesButton()
    {
        // The drone select menu is pulled and initialized only inside the callback passed to
        // HideMainMenu.
        VELTEREL_DR_Singleton<GameManager>.Instance.HideMainMenu(() => {
            var go = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_DroneSelectMenu");
            go.GetComponent<UIDroneSelectMenu>().Initialize();
        });
    }

    public void MultiplayerButton()
    {
        if (SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            var go = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_MPClassSelectMenu");
            go.GetComponent<UIMPClassSelectMenu>().Initialize();
        }
        else
        {
            // The popup callback starts sign-in whatever bool it receives.
            VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.SIGN_IN_TO_GOOGLE_PLAY, (bool val) =>{
                VELTEREL_DR_Singleton<VELTEREL_GPlayServicesManager>.Instance.SignIn();
            });
        }
    }

   public void SettingsButton()
    {
        VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_SettingsMenu");
    }

    IEnumerator TakeUserToDroneMenu()
    {
        yield return new WaitForSeconds(.5f);
        // The flag is cleared before the menu opens, so a later OnEnable does not send the user to
        // the drone menu again.
        VELTEREL_DR_Singleton<GameManager>.Instance.takeUserToDronesMenu = false;
        DronesButton();
    }


}
