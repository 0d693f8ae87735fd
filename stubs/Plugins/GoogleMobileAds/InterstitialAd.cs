// Stand-in for the Google Mobile Ads (AdMob) plug-in's interstitials: an ad is loaded as soon as it is requested; showing it opens and closes at once.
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
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        public static int shownCount;
        public readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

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
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
