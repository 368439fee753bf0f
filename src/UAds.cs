using System;
using UnityEngine.Advertisements;

/// <summary>
/// Wraps Unity Ads. onResult is read when the ad ends, so it may be set after ShowRewardedAd.
/// </summary>
public class UAds
{
    private static UAds _instance = null;
    public static UAds instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UAds();
            }
            return _instance;
        }
    }

    public Action<ShowResult> onResult;

    public bool inited
    {
        get { return Advertisement.isInitialized; }
    }

    public void Init(string gameId)
    {
        Advertisement.Initialize(gameId);
    }

    public void ShowRewardedAd()
    {
        var options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (onResult != null)
            {
                onResult(result);
            }
        };
        Advertisement.Show("rewardedVideo", options);
    }
}
