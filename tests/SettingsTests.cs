/*
 * Writes every SaveData setting, relaunches on the same prefs file and checks each value comes
 * back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SettingsWrittenBySaveDataAreReadBackAtTheNextLaunch()
    {
        // A temp file gives the launches their own prefs, defaulting to unmuted and no renewal.
        var file = Path.GetTempFileName();
        var start = new DateTime(2026, 12, 14, 10, 30, 0);
        Launch(prefs: file);
        Assert.False(SaveData.soundMute);
        Assert.Equal(default(DateTime), SaveData.guideRenewalStartDateTime);
        SaveData.soundMute = true;
        SaveData.topScore = 123;
        SaveData.isAdsRemoved = true;
        SaveData.isRated = true;
        SaveData.guideRenewalStartDateTime = start;

        Launch(prefs: file);
        Assert.True(SaveData.soundMute);
        Assert.Equal(123, SaveData.topScore);
        Assert.True(SaveData.isAdsRemoved);
        Assert.True(SaveData.isRated);
        Assert.Equal(start, SaveData.guideRenewalStartDateTime);
        File.Delete(file);
    }
}
