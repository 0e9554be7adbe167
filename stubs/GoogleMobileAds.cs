// A plain stand-in for the Google Mobile Ads SDK, not its code: no network, an ad is loaded as soon as
// it is asked for, and showing it only prints that it is shown.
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

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show() { Console.WriteLine("Interstitial " + adUnitId + " shown"); }
    }
}
