// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: a banner view that can be
// loaded, shown and hidden, each written to the log; no ad is fetched.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest { }

    public class BannerView
    {
        readonly string _adUnitId;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { _adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Debug.Log("[Banner] loaded " + _adUnitId); }
        public void Show() { Debug.Log("[Banner] shown"); }
        public void Hide() { Debug.Log("[Banner] hidden"); }
    }
}
