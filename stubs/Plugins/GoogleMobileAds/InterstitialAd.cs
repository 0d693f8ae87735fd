// Stand-in for the Google Mobile Ads (AdMob) plug-in's interstitials: an ad is loaded as soon as it is requested; showing it counts it, done at once.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public static int shownCount;
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        // Single use: after showing, the ad is spent.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
        }
    }
}
