/*
 * Mode selection panel showing career progress as completed over total levels and the highscore,
 * refreshed on each enable. Its buttons either load the career map or swap this panel for the
 * endless-mode selector through the object pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameTypeSelector : MonoBehaviour
{
	public Text CareerProgressText;
	public Text HighscoreText;

	void OnEnable()
	{
		UpdateDetails();
	}

	private void UpdateDetails()
	{
		CareerProgressText.text = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetNumberOfCompletedCareerLevels()+"/"
			+VELTEREL_DR_Singleton<GameDataManager>.Instance.GetTotalNumberOfLevels();
		HighscoreText.text = VELTEREL_DR_Singleton<GameStatistics>.Instance.GetStatValue("STAT_HIGHSCORE").ToString();
	}

	public void LoadCareerLevelsMenu()
	{
		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.CareerLevelsMap, true);
	}

	public void LoadEndlessMode()
	{
		// The endless selector is requested in the pool callback, so it is fetched only after this
		// panel has been returned.
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, () =>
		{
			VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_EndlessGameTypeSelector");
		});
	}
}
