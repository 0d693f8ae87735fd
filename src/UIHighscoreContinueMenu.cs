/*
 * Offers to continue a highscore run, paid with gold or by watching a rewarded video, against a
 * countdown. Inititalize shows the price, toggles the ad option and starts a LeanTween value tween
 * on this object that drains the slider; when it completes the player gives up. Every outcome
 * raises isContinueResult, true to continue or false to give up, then returns the menu to the
 * pool. Ad events are handled only while enabled: a completed video continues the run, a missing
 * video opens a popup, and dismissal does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIHighscoreContinueMenu : MonoBehaviour {

	public GameObject GoldOptionObj;
	public GameObject AdOptionObj;
	public Text GoldAmtText;
	public Slider TimerSlider;

	public static event Action<bool> isContinueResult;

	private int _goldAmt;
	/// <summary>
	/// Countdown length in seconds; the slider's 0 to 10 range is separate, so it drains about 1.67
	/// units per second.
	/// </summary>
	private int timerSecs = 6;


	void OnEnable()
	{
		VELTEREL_AdManager.rewardedVideoCompleted += VELTEREL_AdManager_rewardedVideoCompleted;
		VELTEREL_AdManager.rewardedVideoDismissed += VELTEREL_AdManager_rewardedVideoDismissed;
		VELTEREL_AdManager.rewardedVideoNotFound += VELTEREL_AdManager_rewardedVideoNotFound;
	}

	void OnDisable()
	{
		// A hidden offer's timer would give up the next run, so it stops here.
		LeanTween.cancel(gameObject);
		VELTEREL_AdManager.rewardedVideoCompleted -= VELTEREL_AdManager_rewardedVideoCompleted;
		VELTEREL_AdManager.rewardedVideoDismissed -= VELTEREL_AdManager_rewardedVideoDismissed;
		VELTEREL_AdManager.rewardedVideoNotFound -= VELTEREL_AdManager_rewardedVideoNotFound;
	}

	private void VELTEREL_AdManager_rewardedVideoNotFound()
	{
		VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.ADS_NOT_FOUND, string.Empty);
	}

	private void VELTEREL_AdManager_rewardedVideoDismissed()
	{
	}

	private void VELTEREL_AdManager_rewardedVideoCompleted()
	{
		ContinueGame();
	}

	public void Inititalize(int goldAmt, bool isAdOptionAvailable)
	{
		_goldAmt = goldAmt;
		GoldAmtText.text = goldAmt.ToString();
		AdOptionObj.SetActive(isAdOptionAvailable);
		AutoCloseMenuAfterPressureTimerEnds();
	}

	private void AutoCloseMenuAfterPressureTimerEnds()
	{
		TimerSlider.minValue = 0;
		TimerSlider.maxValue = 10;

		LeanTween.value(gameObject, val => TimerSlider.value = val, TimerSlider.maxValue, TimerSlider.minValue,
			timerSecs).setOnComplete(() => GiveUp());
	}

	private void ContinueGame()
	{
		// Listeners receive true before the menu goes back to the pool.
		isContinueResult(true);
		VELTEREL_DR_Singleton<GameStatistics>.Instance.LogIncreasingStat("STAT_TIMES_HIGHSCORE_CONTINUE_USED", 1);
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, null);
	}

	public void ContinueWithGold()
	{
		// The timer is stopped before paying so it cannot give up mid-purchase; with too little
		// gold it is not restarted.
		LeanTween.cancel(gameObject);
		if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Gold >= _goldAmt)
		{
			VELTEREL_DR_Singleton<ResourceManager>.Instance.TakeGold(_goldAmt);
			ContinueGame();
		}
		else
		{
			VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientGold(_goldAmt);
		}
	}

	public void ContinueWithAd()
	{
		// After cancelling the timer, the result comes only from the rewarded video events handled
		// above.
		LeanTween.cancel(gameObject);
		VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.ShowRewardedVideo();
	}

	public void GiveUp()
	{
		LeanTween.cancel(gameObject);
		isContinueResult(false);
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(gameObject, null);
	}
}
