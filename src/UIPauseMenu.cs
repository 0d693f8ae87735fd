/*
 * Handles the pause menu's restart, quit, resume and settings actions, each passed to the game's
 * managers. Restart is hidden in RTMRaceToFinish games, and resuming one of those skips the
 * counter used for other game types.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPauseMenu : MonoBehaviour {

    public GameObject RestartButtonObj;

    #region Implemented Methods

    private void OnEnable()
    {
        // With no level data, the restart button keeps whatever state it had.
        if (CurrentGame.currentLevelData != null)
        {
            if (CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish)
            {
                RestartButtonObj.SetActive(false);
            }
            else
            {
                RestartButtonObj.SetActive(true);
            }
        }
    }

    #endregion

    #region User Methods

    public void RestartLevel()
    {
        // Restart goes ahead only when a game's worth of battery is available. That battery is
        // spent before the level reloads, and the menu then returns to the pool.
        if (VELTEREL_DR_Singleton<GameManager>.Instance.DoesUserHaveEnoughBattery())
        {
            VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeOneGamesWorthBattery();
            VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainLevel, true);
            VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject);
        }
    }

    public void QuitLevel()
    {
        VELTEREL_DR_Singleton<GameManager>.Instance.EndGameSessionAndReturnToHome();
    }

    public void ResumeLevel()
    {
        // Without level data, resume does nothing.
        if (CurrentGame.currentLevelData != null)
        {
            if (CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish)
            {
                VELTEREL_DR_Singleton<GameManager>.Instance.ResumeGameWithCounter();
            }
            else
            {
                VELTEREL_DR_Singleton<GameManager>.Instance.ResumeGame();
            }
        }
    }
    public void SettingsMenu()
    {
        VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, Tags.Prefabs.UI_SettingsMenu);
    }

    #endregion
}
