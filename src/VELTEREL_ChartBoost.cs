using UnityEngine;
using System;

/// <summary>
/// Wrapper over the rewarded-video and interstitial ad network. An ad can be shown once cached;
/// showing uses it up, and a rewarded video reports completion.
/// </summary>
public class VELTEREL_ChartBoost : VELTEREL_DR_Singleton<VELTEREL_ChartBoost>
{
	public static event Action rewardedVideoCompleted;
	public static event Action rewardedVideoDismissed;

	private bool _interstitialCached;
	private bool _rewardedVideoCached;

	void Start()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	public bool IsInterstitialAvailable()
	{
		return _interstitialCached;
	}

	public void CacheInterstitial()
	{
		_interstitialCached = true;
	}

	public void ShowInterstitial()
	{
		_interstitialCached = false;
	}

	public bool IsRewardVideoAvailable()
	{
		return _rewardedVideoCached;
	}

	public void CacheRewardedVideo()
	{
		_rewardedVideoCached = true;
	}

	public void ShowRewardedVideo()
	{
		if (!_rewardedVideoCached)
		{
			if (rewardedVideoDismissed != null) rewardedVideoDismissed();
			return;
		}
		_rewardedVideoCached = false;
		if (rewardedVideoCompleted != null) rewardedVideoCompleted();
	}
}
