using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// End-of-level result screen. Rewards appear one by one, and pooled reward elements are returned
/// in ResetToDefaults.
/// </summary>
public class UIGameResult : MonoBehaviour, IResetToDefaults {

	/// <summary>
	/// The result text.
	/// </summary>
	public Text ResultText;

	/// <summary>
	/// The result icon.
	/// </summary>
	public Image ResultIcon;

	/// <summary>
	/// The time up text.
	/// </summary>
	public Text TimeUpText;

	/// <summary>
	/// The rewards container.
	/// </summary>
	public GameObject rewardsContainer;

	/// <summary>
	/// Tracks spawned reward elements so every one can go back to the pool when the screen resets.
	/// </summary>
	List<GameObject> rewardObjs = new List<GameObject>();

	/// <summary>
	/// Restart button. Will be disabled by default. During the result process restart button will be enabled for ~3sec.
	/// </summary>
	public Button RestartButton;					//will be disabled by default. During the result process restart button will be enabled for ~3sec.

	/// <summary>
	/// The next button.
	/// </summary>
	public Button NextButton;						//will be disabled by default. Will be activated when all processing of result is complete.

	Color32 whitishGrey = new Color32 (223, 223, 223, 255);

	/// <summary>
	/// The scroll rect.
	/// </summary>
	public ScrollRect scrollRect;

	/// <summary>
	/// The bonus object.
	/// </summary>
	public GameObject BonusObj;

	/// <summary>
	/// The bonus text.
	/// </summary>
	public Text BonusText;

	/// <summary>
	/// The bonus disabled image. Will be enabled if the bonus has not been completed ie the bonus has not been successfully won.
	/// </summary>
	public Image BonusDisabledImg;

	/// <summary>
	/// The bonus result icon.
	/// </summary>
	public Image BonusResultIcon;

	/// <summary>
	/// The bonus result amt text.
	/// </summary>
	public Text BonusResultAmtText;

	/// <summary>
	/// Show the results, this screen.
	/// </summary>
	public void Initialize (bool success, BonusObjectiveStatus bonusStatus, bool isTimeUp, string resultHeading, List<ResultRewardComponent> rewardsList) {
		// Hidden first so no bonus from the previous result shows through. ProcessBonusDisplay
		// decides whether to show it.
		BonusObj.SetActive (false);

		// Highscore (endless) runs show no pass or fail icon.
		if (CurrentGame.currentLevelData._gameType == GameType.Highscore) {
			ResultIcon.enabled = false;
		} else {
			ResultIcon.enabled = true;
		}

		if (isTimeUp) {
			this.TimeUpText.gameObject.SetActive (true);
			this.TimeUpText.text = VELTEREL_DR_Strings.TIME_UP;
		} else {
			this.TimeUpText.gameObject.SetActive (false);
		}

		if (success) {
			ResultText.color = Color.green;
			ResultIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("TickMarkIcon");
			ResultIcon.color = Color.green;
		} else {
			ResultText.color = Color.red;
			ResultIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("XMarkIcon");
			ResultIcon.color = Color.red;
		}

		ResultText.text = resultHeading;

		ProcessBonusDisplay (bonusStatus);

		this.StartCoroutine (ProcessRewards (rewardsList));

		ProcessButtons ();

		VELTEREL_DR_Singleton<AudioManager>.Instance.SetMusicVolume (0.5f);
		VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.CheckIfAdToBeShown (1f);
	}

	void ProcessBonusDisplay (BonusObjectiveStatus bonusStatus) {
		// Highscore and RTMRaceToFinish levels never show a bonus objective.
		if (CurrentGame.currentLevelData._gameType != GameType.Highscore && CurrentGame.currentLevelData._gameType != GameType.RTMRaceToFinish) {
			if (bonusStatus == BonusObjectiveStatus.AvailableAndCompleted) {
				BonusObj.SetActive (true);
				BonusText.text = string.Format (VELTEREL_DR_Strings.COMPLETE_IT_WITH_SECONDS_LEFT, CurrentGame.currentLevelData._bonusWithTimeLeft);
				BonusResultAmtText.text = CurrentGame.currentLevelData._bonusGoldReward.ToString ();
				BonusResultIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("TickMarkIcon");
				BonusResultIcon.color = Color.green;
				BonusDisabledImg.enabled = false;
			} else if (bonusStatus == BonusObjectiveStatus.AvailableButFailed) {
				BonusObj.SetActive (true);
				BonusText.text = string.Format (VELTEREL_DR_Strings.COMPLETE_IT_WITH_SECONDS_LEFT, CurrentGame.currentLevelData._bonusWithTimeLeft);
				BonusResultAmtText.text = CurrentGame.currentLevelData._bonusGoldReward.ToString ();
				BonusResultIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("XMarkIcon");
				BonusResultIcon.color = Color.red;
				BonusDisabledImg.enabled = true;
			} else if (bonusStatus == BonusObjectiveStatus.NotAvailable) {
				BonusObj.SetActive (false);
			}
		} else {
			BonusObj.SetActive (false);
		}
	}

	/// <summary>
	/// Shows each reward after a 1 s initial delay plus 0.5 s per item. Three rewards finish at
	/// about 2.5 s.
	/// </summary>
	IEnumerator ProcessRewards (List<ResultRewardComponent> rewards) {
		yield return new WaitForSeconds (1f);

		for (int i = 0; i < rewards.Count; i++) {
			GameObject rew = null;
			if (rewards[i]._displayType == ResultRewardComponent.DisplayType.NORMAL) {
				rew = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_RewardElement");
			} else {
				rew = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_RewardElementTotal");
			}
			rew.transform.SetParent (rewardsContainer.transform);
			rew.transform.localScale = Vector3.one;
			// Scrolls to the bottom after each addition, so the newest reward stays in view.
			this.scrollRect.verticalNormalizedPosition = 0;
			rew.GetComponent<UIRewardElement> ().Inititalize (rewards[i]._rewardForName, rewards[i]._rewardInfo, rewards[i]._rewardTypeIconID, rewards[i]._col);
			rewardObjs.Add (rew);
			yield return new WaitForSeconds (0.5f);
		}

		this.scrollRect.verticalNormalizedPosition = 0;
	}

	/// <summary>
	/// Endless mode offers only restart. RTMRaceToFinish shows neither button. Otherwise Next
	/// appears only once the level is completed, and it is highlighted instead of Restart.
	/// </summary>
	void ProcessButtons() {
		DisableDynamicButtons ();
		if (CurrentGame.currentLevelData._gameType == GameType.Highscore) {
			RestartButton.gameObject.SetActive (true);
			RestartButton.image.color = Color.green;
			return;
		} else if (CurrentGame.currentLevelData._gameType == GameType.RTMRaceToFinish) {
			return;
		}
		bool isCurrLevelCompleted = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetCompletionStatusOfLevel (CurrentGame.currentLevelData._levelID);
		RestartButton.gameObject.SetActive (true);
		if (isCurrLevelCompleted) {
			RestartButton.image.color = whitishGrey;
			NextButton.gameObject.SetActive (true);
			NextButton.image.color = Color.green;
		} else {
			RestartButton.image.color = Color.green;
		}

	}

	void DisableDynamicButtons () {
		this.NextButton.gameObject.SetActive(false);
		this.RestartButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Restart the current level.
	/// </summary>
	public void RestartLevel () {
		// Restart uses battery like a new run. With too little battery the button does nothing.
		if (VELTEREL_DR_Singleton<GameManager>.Instance.DoesUserHaveEnoughBattery ()) {
			VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeOneGamesWorthBattery ();

			VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainLevel, true);
		}
	}

	/// <summary>
	/// Return to home.
	/// </summary>
	public void ReturnToHome () {
		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (GameLevels.MainMenu, true);
	}

	/// <summary>
	/// Shows the career map.
	/// </summary>
	public void ShowCareerMap () {
		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (GameLevels.CareerLevelsMap, true);
	}

	/// <summary>
	/// Passing null means no callback is run when each element is returned. The list is cleared so
	/// the next result starts empty.
	/// </summary>
	public void ResetToDefaults () {
		for (int i = 0; i < rewardObjs.Count; i++) {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (rewardObjs[i], null);
		}
		rewardObjs.Clear ();
	}
}
