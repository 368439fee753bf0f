using GoogleMobileAds.Api;

/// <summary>
/// Wraps the Google banner; one banner is made and then shown or hidden.
/// </summary>
public static class GMAds
{
    private static BannerView _bannerView = null;

    public static void ShowBanner(string adUnitId)
    {
        if (_bannerView == null)
        {
            _bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            _bannerView.LoadAd(new AdRequest());
        }
        _bannerView.Show();
    }

    public static void HideBanner()
    {
        if (_bannerView != null)
        {
            _bannerView.Hide();
        }
    }
}
