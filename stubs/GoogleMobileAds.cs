// A plain stand-in for the Google Mobile Ads SDK, not its code: no network, an ad is loaded as soon as
// it is asked for unless a test has set offline, and showing it only prints that it is shown.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class InterstitialAd
    {
        // Set by a test: every load then fails, as with no network.
        public static bool offline;

        readonly string adUnitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (offline) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
            else loaded = true;
        }

        public bool IsLoaded() { return loaded; }

        public void Show() { Console.WriteLine("Interstitial " + adUnitId + " shown"); }
    }
}
