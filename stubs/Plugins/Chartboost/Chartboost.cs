// Stand-in for the Chartboost ads SDK (ChartboostSDK): an interstitial or rewarded video is available once cached;
// showing one uses it up and completes at once, raising the same callbacks as the SDK; each ad shown is recorded in `shown`.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>(), rewardedVideos = new HashSet<CBLocation>();
        public static readonly List<string> shown = new List<string>();
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static void cacheInterstitial(CBLocation location) => interstitials.Add(location);
        public static bool hasInterstitial(CBLocation location) => interstitials.Contains(location);
        public static void showInterstitial(CBLocation location)
        {
            if (interstitials.Remove(location)) shown.Add("interstitial");
        }

        public static void cacheRewardedVideo(CBLocation location) => rewardedVideos.Add(location);
        public static bool hasRewardedVideo(CBLocation location) => rewardedVideos.Contains(location);
        public static void showRewardedVideo(CBLocation location)
        {
            if (!rewardedVideos.Remove(location)) return;
            shown.Add("rewarded video");
            didCompleteRewardedVideo?.Invoke(location, 0);
            didDismissRewardedVideo?.Invoke(location);
        }
    }
}
