/*
 * Shows interstitial ads from AdMob or Chartboost and rewarded videos from Chartboost, keeping
 * both networks cached. Init sets the AdMob unit, stamps the last-show time, hooks Chartboost
 * rewarded callbacks and caches ads. CacheAds runs again after scene loads, interstitial shows and
 * completed videos. Interstitials go through ShowAd, which delays them with a coroutine.
 * CheckIfAdToBeShown limits automatic ads to one per 150 seconds after the first.
 */
using UnityEngine;
using System.Collections;
using System;
using GoogleMobileAds.Api;

public class VELTEREL_AdManager : VELTEREL_DR_Singleton<VELTEREL_AdManager>,IInitCallBack
{
	public enum IAdType{Any=0,AdmobStaticIAD=1,ChartboostStaticIAD,ChartboostVideoIAD};

	public const float AdShowInterval=150.0f;
	DateTime lastAdShownTimeStamp;
	bool isFirstTime;
	public static event Action rewardedVideoCompleted;
	public static event Action rewardedVideoDismissed;
	public static event Action rewardedVideoNotFound;
	InterstitialAd interstitial;
	string adUnitId=string.Empty;
	IAdType currAdTypeToShow;

	public void Init (Action callBack)
	{
		adUnitId ="YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
		lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
		isFirstTime = true;
		RegisterAdListeners ();
		CacheAds ();
		InitComplete ();
		callBack ();
	}

	void InitComplete ()
	{
		UISplashScreen.UnRegisterSingleton (gameObject);
	}

	void RegisterAdListeners ()
	{
		VELTEREL_ChartBoost.rewardedVideoCompleted += HandlerewardedVideoCompleted;
		VELTEREL_ChartBoost.rewardedVideoDismissed += HandlerewardedVideoDismissed;
	}

	void HandlerewardedVideoDismissed ()
	{
		if (rewardedVideoDismissed != null) {
			rewardedVideoDismissed ();		
		}
	}

	void HandlerewardedVideoCompleted ()
	{
		if (rewardedVideoCompleted != null) {
			rewardedVideoCompleted ();
		}
		// Only completion recaches; after a dismissal the next video waits for the next CacheAds
		// call.
		CacheAds ();
	}

	void OnLevelWasLoaded()
	{
		CacheAds ();
	}

	void CacheAds ()
	{
		if (!VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.IsInterstitialAvailable ()) {
			VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.CacheInterstitial ();
		}
		if (!VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.IsRewardVideoAvailable ()) {
			VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.CacheRewardedVideo ();
		}
		// A loaded AdMob ad is kept; otherwise a fresh InterstitialAd replaces the field and
		// starts loading, even if a load is still pending.
		if (interstitial != null && interstitial.IsLoaded ()) { 
			return;
		} else {
			interstitial = new InterstitialAd (adUnitId);
			AdRequest adRequest = new AdRequest.Builder ().Build ();
			interstitial.LoadAd (adRequest);
		}
	}

	public void ShowAd (float duration,IAdType adtypetoshow=IAdType.Any)
	{
		// Shared by every pending coroutine, so a later call changes the type used by an earlier
		// one still waiting.
		currAdTypeToShow = adtypetoshow;
		StartCoroutine (ShowAdAfter (duration));
	}

	IEnumerator ShowAdAfter(float dur)
	{
		if (dur <= 0) {
						yield return null;
				} else {
						// WaitForSeconds runs on scaled game time; a non-positive delay waits one
						// frame.
						yield return new WaitForSeconds (dur);
				}
		ShowInterstitialAd ();
	}

	public void ShowInterstitialAd ()
	{
		// A positive "velterel_dr_remove_ads" balance suppresses interstitials only; rewarded
		// videos are unaffected.
		if (RalraTo.VirtualStorage.GetItemBalance ("velterel_dr_remove_ads") > 0) {
			return;
		}

		if (currAdTypeToShow == IAdType.AdmobStaticIAD) {
			if (interstitial.IsLoaded ()) {
				interstitial.Show ();
				// An AdMob interstitial is used once, so the field is cleared and CacheAds below
				// loads a new one.
				interstitial = null;
				lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
			} else {
				interstitial.OnAdLoaded+= Interstitial_OnAdLoaded;
			}
		} else {
			// Integer Range gives 0 or 1. With 0, AdMob is tried before Chartboost; with 1, the
			// order is reversed. If neither is ready, nothing shows and the timestamp stays.
			int firstNetwork = UnityEngine.Random.Range (0, 2);
			if (firstNetwork == 0) {
				if (interstitial.IsLoaded ()) {
						interstitial.Show ();
						interstitial = null;
						lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
				} else if (VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.IsInterstitialAvailable ()) {
						VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.ShowInterstitial ();
						lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
					}
			} else {
					if (VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.IsInterstitialAvailable ()) {
						VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.ShowInterstitial ();
						lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
					} else if (interstitial.IsLoaded ()) {
						interstitial.Show ();
						interstitial = null;
						lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
					}
				}
			}
		CacheAds ();
	}

	void Interstitial_OnAdLoaded (object sender, EventArgs e)
	{
		// The ad waited on; CacheAds has since put a fresh one in interstitial.
		InterstitialAd loadedAd = (InterstitialAd)sender;
		loadedAd.OnAdLoaded-= Interstitial_OnAdLoaded;
		loadedAd.Show ();
		lastAdShownTimeStamp = UnbiasedTime.Instance.UtcNow ();
	}
	
	public bool IsRewardedVideoAvailable ()
	{
		if (VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.IsRewardVideoAvailable ()) {
						return true;
				} else {
						return false;
				}
	}

	public void ShowRewardedVideo ()
	{
		if (VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.IsRewardVideoAvailable ()) {
						VELTEREL_DR_Singleton<VELTEREL_ChartBoost>.Instance.ShowRewardedVideo ();
				} else {
			if(rewardedVideoNotFound != null)
			{
				rewardedVideoNotFound();
			}
						CacheAds ();
				}
	}

	public float GetSecondsSinceLastAdShown()
	{
		// For example, 100 seconds after the last show this returns 100, below the 150-second
		// interval.
		return (float)(UnbiasedTime.Instance.UtcNow () - lastAdShownTimeStamp.ToUniversalTime ()).TotalSeconds;
	}

	public void CheckIfAdToBeShown(float afterSeconds = 0)
	{
		// The first call schedules an ad without the interval check. The timestamp moves only when
		// an ad actually shows, so calls made during a pending delay can each schedule one.
		if (isFirstTime) {
			isFirstTime=false;
			ShowAd(afterSeconds,IAdType.Any);
		} else {
			float currSeconds = GetSecondsSinceLastAdShown ();
			if (currSeconds >= AdShowInterval) {
				ShowAd(afterSeconds,IAdType.Any);
			}
		}
	}
}
