/*
 * Covers the intro and title screens: the logo fade, store products and ads per platform, the
 * version and saved mute, the pulsing start button and play popup, ranking, banner removal through
 * purchase or restore, and the escape dialog. Each test launches on a chosen platform, steps time,
 * then checks scenes, objects and the log.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    [Theory]
    [InlineData(RuntimePlatform.Android, "remove_ads", true)]
    [InlineData(RuntimePlatform.IPhonePlayer, "remove_ad", true)]
    [InlineData(RuntimePlatform.LinuxPlayer, "remove_ads", false)]
    public void IntroStartsTheServicesFadesTheLogoAndOpensTitle(RuntimePlatform platform, string product, bool ads)
    {
        Launch(platform);
        Do("wait 0.5");
        var logo = Find<Image>("Logo");
        // The logo is half faded in at 0.5 seconds, full by 1.5, fading out by 2.5, and Title
        // loads by 4.5.
        Assert.InRange(logo.color.a, 0.3f, 0.7f);
        Do("wait 1");
        Assert.True(logo.color.a >= 1f);
        Do("wait 1");
        Assert.InRange(logo.color.a, 0.2f, 0.8f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Do("wait 2");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.True(Shown("MainSystem"));
        // Android and Linux sell remove_ads, iPhone remove_ad; Linux never starts ads.
        Assert.Equal(new[] { product }, UIAP.instance.products.Select(p => p.definition.id));
        Assert.Equal(ads, UAds.instance.inited);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => Log.Contains("[Firebase] analytics collection enabled: True"), 5000));
    }

    [Fact]
    public void TitleShowsTheVersionAndAppliesTheSavedMute()
    {
        Launch();
        SaveData.soundMute = true;
        Do("wait 5");
        Assert.Equal("v1.0.0", TextOf("VersionText"));
        Assert.True(Find<AudioSource>("TitleMusic").mute);
        Do("click StartButton");
        Assert.True(Played("button"));
        Assert.True(Find<AudioSource>("button").mute);
    }

    [Fact]
    public void StartPulsesAndOpensThePlayPopupWhoseApplyOpensGamePlay()
    {
        Launch();
        Do("wait 5");
        var start = GameObject.Find("StartButton").transform;
        Assert.True(start.localScale.x > 1.01f);
        Do("click StartButton");
        var reasons = Enumerable.Range(0, 6).Select(i => LocalizationManager.GetTranslation("play popup_reason_" + i).ToUpper());
        // The reason text is one of six localized reasons in upper case.
        Assert.Contains(TextOf("ReasonText"), reasons);
        Assert.NotEqual(TextOf("ReasonText").ToLower(), TextOf("ReasonText"));
        Do("wait 0.5");
        // The start pulse stops while the popup is open and resumes once it closes.
        Assert.Equal(1f, start.localScale.x);
        Do("click CloseButton", "wait 0.5");
        Assert.False(Shown("PopupPlay"));
        Assert.True(start.localScale.x > 1.01f);
        Do("click StartButton", "click ApplyButton", "wait 0.1");
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RankReportsTheTopScoreThenShowsTheLeaderboard()
    {
        Launch();
        SaveData.topScore = 42;
        Do("wait 5", "click RankButton", "wait 0.1");
        Assert.Contains("[Social] leaderboard: " + Board + " local 42", Log);
    }

    [Fact]
    public void SavedRemovalShowsNoBanner()
    {
        Launch(RuntimePlatform.Android);
        SaveData.isAdsRemoved = true;
        Do("wait 5");
        Assert.DoesNotContain("[Banner] shown", Log);
        // A saved removal shows neither the banner nor the remove button.
        Assert.False(Shown("RemoveAdsButton"));
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "RemoveAdsButton")]
    [InlineData(RuntimePlatform.IPhonePlayer, "RestoreButton")]
    public void TheUnpaidStoreKeepsTheBanner(RuntimePlatform platform, string button)
    {
        Launch(platform);
        // Without a payment the store button changes nothing and the banner stays.
        Do("wait 5", "click " + button, "wait 0.5");
        Assert.Contains("[Banner] shown", Log);
        Assert.DoesNotContain("[Banner] hidden", Log);
        Assert.False(SaveData.isAdsRemoved);
        Assert.True(Shown("RemoveAdsButton"));
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, null)]
    [InlineData(RuntimePlatform.Android, "RemoveAdsButton")]
    [InlineData(RuntimePlatform.IPhonePlayer, "RestoreButton")]
    public void APaidProductRemovesTheAds(RuntimePlatform platform, string button)
    {
        Launch(platform);
        var product = platform == RuntimePlatform.IPhonePlayer ? "remove_ad" : "remove_ads";
        // Paying before launch removes ads at start; paying later takes the store or restore
        // button.
        if (button == null) UnityPurchasing.MarkPaid(product);
        Do("wait 5");
        if (button != null)
        {
            Assert.True(Shown(button));
            UnityPurchasing.MarkPaid(product);
            Do("click " + button, "wait 0.5");
        }
        Assert.True(SaveData.isAdsRemoved);
        Assert.Contains("[Banner] hidden", Log);
        Assert.False(Shown("RemoveAdsButton"));
    }

    [Fact]
    public void EscapeOnTitleAsksAndApplyQuits()
    {
        // Three pieces mean the Title screen printed twice, with Cancel only before it was
        // clicked.
        var screens = Start("wait 5", "key Escape", "show", "click CancelButton", "show", "key Escape", "click ApplyButton", "show").Split("== Title");
        Assert.Equal(3, screens.Length);
        Assert.Contains("[CancelButton]", screens[1]);
        Assert.DoesNotContain("[CancelButton]", screens[2]);
    }
}
