/*
 * Keeps one shared interstitial ad, loading it when the component starts and loading a replacement
 * after each showing. The static field holds at most one ad, so a request while one is held is
 * ignored, and showing needs that ad to have finished loading.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Ad : MonoBehaviour {


    private static string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

    public static InterstitialAd interstitial;

    void Start () {
    
        RequestInterstitial();

    }


    private static AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
            .Build();
    }

    public static void RequestInterstitial()
    {
        print("Requesting Interestial");
        if (interstitial == null)
        {
            interstitial = new InterstitialAd(adUnitId);
            // A failed load clears the field, so that a later request loads a new ad.
            interstitial.OnAdFailedToLoad += (sender, args) => interstitial = null;
            interstitial.LoadAd(createAdRequest());
        }
        else
        {
            print("RequestInterstitial() ignored because interstitial ad is already requested");
        }
    }

    public static void ShowInterstitial()
    {
        print("ShowInterestial Called");
        if (interstitial != null)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                // Cleared first, or the following request would see the shown ad and skip loading
                // a new one.
                interstitial = null;
                RequestInterstitial();
            }
        }
    }







	
}
