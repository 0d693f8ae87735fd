using UnityEngine;
using System;
using ChartboostSDK;

/// <summary>
/// Wrapper over the Chartboost SDK's interstitials and rewarded videos at the default location. An
/// ad can be shown once cached; a rewarded video reports completion and dismissal.
/// </summary>
public class VELTEREL_ChartBoost : VELTEREL_DR_Singleton<VELTEREL_ChartBoost>
{
	public static event Action rewardedVideoCompleted;
	public static event Action rewardedVideoDismissed;

	void Start()
	{
		Chartboost.didCompleteRewardedVideo += Chartboost_didCompleteRewardedVideo;
		Chartboost.didDismissRewardedVideo += Chartboost_didDismissRewardedVideo;
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	void Chartboost_didCompleteRewardedVideo(CBLocation location, int reward)
	{
		if (rewardedVideoCompleted != null) rewardedVideoCompleted();
	}

	void Chartboost_didDismissRewardedVideo(CBLocation location)
	{
		if (rewardedVideoDismissed != null) rewardedVideoDismissed();
	}

	public bool IsInterstitialAvailable()
	{
		return Chartboost.hasInterstitial(CBLocation.Default);
	}

	public void CacheInterstitial()
	{
		Chartboost.cacheInterstitial(CBLocation.Default);
	}

	public void ShowInterstitial()
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public bool IsRewardVideoAvailable()
	{
		return Chartboost.hasRewardedVideo(CBLocation.Default);
	}

	public void CacheRewardedVideo()
	{
		Chartboost.cacheRewardedVideo(CBLocation.Default);
	}

	public void ShowRewardedVideo()
	{
		Chartboost.showRewardedVideo(CBLocation.Default);
	}
}
