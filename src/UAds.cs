using System;
using UnityEngine.Advertisements;

/// <summary>
/// Wraps Unity Ads. onResult is read when the ad ends, so it may be set after ShowRewardedAd.
/// </summary>
public class UAds
{
    public static readonly UAds instance = new UAds();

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
