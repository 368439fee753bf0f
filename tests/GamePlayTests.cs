/*
 * Drives scripted rounds of the GamePlay scene and checks what the player sees and what gets
 * saved. The rounds cover score and top score, brick lines and markers, aiming and shooting,
 * regathering the balls, item and vacation bricks, the alarm and game over, the continue ad, the
 * result and rate popups, victory, options and the guide renewal ad. Each game starts from a seed,
 * so brick layouts and lives repeat from run to run. TwoRows stacks a second seeded line above the
 * first for the item tests.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GamePlayTests : GameTest
{
    [Fact]
    public void EachTurnAddsAPointAndANewTopScoreIsSavedAndReported()
    {
        ToGamePlay(2);
        // A fresh game shows 1; one Turn makes it 2, beating the saved top, so the top text,
        // SaveData and the leaderboard all follow to 2.
        Assert.Equal("1", TextOf("ScoreText"));
        Turn();
        Assert.Equal("2", TextOf("ScoreText"));
        Assert.Equal("2", TextOf("TopScoreText"));
        Assert.Equal(2, SaveData.topScore);
        Assert.Equal(2, BoardScore());
    }

    [Fact]
    public void ANewLineHasABonusAndSquaresWithTheTurnAsLifeUnderPulsingMarkers()
    {
        ToGamePlay(0);
        var bricks = All<BrickBase>();
        Assert.Single(bricks, b => b.type == BrickType.Bonus);
        // Distinct posX values equal the brick count, so no column holds two bricks.
        Assert.Equal(bricks.Length, bricks.Select(b => b.posX).Distinct().Count());
        // Column posX sits at x = posX - 3 on row y 4, so column 0 is at (-3, 4) and column 6 at
        // (3, 4).
        Assert.All(bricks, b => Assert.Equal(new Vector2(b.posX - 3, 4), (Vector2)b.transform.position));
        var squares = All<NormalBrick>();
        Assert.All(squares, b => Assert.Equal("1", LifeOf(b)));
        // Marker i is shown exactly when column i holds a square, checked for all seven columns.
        Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(squares.Any(b => b.posX == i), Shown("Marker" + i)));
        One<BrickManager>().AddLine(2);
        Do("wait 0.1");
        // AddLine(2) gives squares with life 2, and 0.1 seconds later the marker over such a
        // column is scaled past 1.
        Assert.True(GameObject.Find("Marker" + All<NormalBrick>().First(b => LifeOf(b) == "2").posX).transform.localScale.x > 1f);
    }

    [Fact]
    public void PressingAimsTheGuideReleasingShootsEveryBallAndLeavingOutsideCancels()
    {
        ToGamePlay(2);
        var shooter = One<Shooter>();
        shooter.AddBall();
        shooter.AddBall();
        var leader = shooter.GetLeaderBallPosition();
        var guide = Find<LineRenderer>("ShootGuide");
        // Aiming down-left sends the guide into the left wall.
        Aim(-3, -3);
        Do("down ShootButton");
        Assert.False(Find<Button>("OptionButton").interactable);
        Assert.Equal(leader, (Vector2)guide.GetPosition(0));
        var drawn = (Vector2)guide.GetPosition(1) - leader;
        var aimed = new Vector2(-3, -3) - leader;
        // A zero cross product means the first guide segment runs along the aim from the leader.
        Assert.Equal(0f, drawn.x * aimed.y - drawn.y * aimed.x, 3);
        // The first segment stops at the left wall, x -3.5, and the next point turns back inside
        // it.
        Assert.Equal(-3.5f, guide.GetPosition(1).x, 3);
        Assert.True(guide.GetPosition(2).x > -3.5f);

        // A pointer near the bottom edge and then leaving the button cancels the aim: the guide
        // hides and options come back.
        Do("pointer 360 20", "exit ShootButton");
        Assert.False(Shown("ShootGuide"));
        Assert.True(Find<Button>("OptionButton").interactable);

        Aim(1, 6);
        Do("down ShootButton", "up ShootButton");
        Assert.True(shooter.IsShooting);
        // With three balls the count shows 2 at release and drops by one each 0.05 seconds, then
        // goes empty.
        Assert.Equal("2", TextOf("BallText"));
        Do("wait 0.05");
        Assert.Equal("1", TextOf("BallText"));
        Do("wait 0.05");
        Assert.Equal("", TextOf("BallText"));
        Assert.All(All<Ball>(), b => Assert.True(b.GetComponent<Rigidbody2D>().velocity.y > 0));
    }

    [Fact]
    public void AVolleyBreaksBricksRegathersTheBallsAndAddsBonusBalls()
    {
        ToGamePlay(6);
        var shooter = One<Shooter>();
        shooter.AddBall();
        var square = All<NormalBrick>().Single(b => b.posX == 3);
        // The Turn aimed at (0.3, 4) must break the column-3 square, leaving one particle effect
        // and the hit sound.
        Turn(0.3f, 4);
        Assert.True(square == null);
        Assert.Single(All<ParticleSystem>());
        Assert.True(Played("hit"));
        var leader = shooter.GetLeaderBallPosition();
        // The balls regather away from x 0, all at the leader's spot, and the character then walks
        // there.
        Assert.NotEqual(0f, leader.x, 2);
        Assert.All(All<Ball>(), b => Assert.Equal(leader, (Vector2)b.transform.position));
        Until(() => Math.Abs(One<Character>().transform.position.x - leader.x) < 0.001f);
        Assert.Equal("2", TextOf("BallText"));

        // The opening bonus, now one row down, is collected by the next Turn, adding a third ball.
        var bonus = All<BrickBase>().Single(b => b.type == BrickType.Bonus && b.downCount == 1);
        Turn(bonus.transform.position.x, bonus.transform.position.y);
        Assert.True(Played("bonus"));
        Assert.Equal(3, All<Ball>().Length);
        Assert.Equal("3", TextOf("BallText"));

        var brick = All<NormalBrick>().First(b => LifeOf(b) == "2");
        // A hit takes one life and flashes the square white; half a second later its own colour is
        // back.
        brick.Hit(All<Ball>()[0]);
        Assert.Equal("1", LifeOf(brick));
        Assert.Equal(Color.white, brick.GetComponentInChildren<Image>().color);
        Do("wait 0.5");
        Assert.NotEqual(Color.white, brick.GetComponentInChildren<Image>().color);

        // At 45 degrees every ball flies, the one the bonus added too, and the first one back leads.
        var from = shooter.GetLeaderBallPosition();
        // The aim goes 2 toward the centre and 2 up, so the shot leaves at 45 degrees on either
        // side.
        Aim(from.x + (from.x < 0 ? 2 : -2), from.y + 2);
        Do("down ShootButton", "up ShootButton", "wait 0.15");
        Predicate<Ball> resting = b => b.GetComponent<Rigidbody2D>().velocity == Vector2.zero;
        Assert.DoesNotContain(All<Ball>(), resting);
        var flown = new System.Collections.Generic.HashSet<Ball>();
        // flown keeps only balls that rose more than 1 above the start, so a ball still waiting to
        // fire is never taken for a landed one.
        Until(() => { flown.UnionWith(All<Ball>().Where(b => b.transform.position.y > from.y + 1)); return flown.Any(b => resting(b)); });
        var first = (Vector2)flown.Single(b => resting(b)).transform.position;
        Until(() => !shooter.IsShooting);
        Assert.Equal(first, shooter.GetLeaderBallPosition());
    }

    /// <summary>The first line of a seeded game moved down one row, and a second line seeded and at a level of its own.</summary>
    static BrickManager TwoRows(int firstSeed, int secondSeed, int level)
    {
        ToGamePlay(firstSeed);
        var manager = One<BrickManager>();
        // Waiting 0.3 seconds lets the first line settle one row lower before the second is added.
        manager.MoveDown();
        Do("wait 0.3");
        // Reseeding makes the second line depend only on secondSeed and level.
        UnityEngine.Random.InitState(secondSeed);
        manager.AddLine(level);
        return manager;
    }

    [Fact]
    public void LasersHitTheirColumnOrRowSpreadRelaunchesAndUsedItemsGo()
    {
        var manager = TwoRows(5, 1, 2);
        var lasers = All<ItemLaserBrick>();
        var vertical = lasers.Single(b => b.downCount == 1);
        var horizontal = lasers.Single(b => b.downCount == 0);
        Touch(vertical);
        Assert.True(Played("item"));
        // After the vertical laser, column 4 is down to 1, the rest of the new level-2 row keeps
        // 2, and the older row keeps 1.
        Assert.All(All<NormalBrick>(), b => Assert.Equal(b.posX == 4 ? "1" : b.downCount == 0 ? "2" : "1", LifeOf(b)));
        Touch(horizontal);
        // The horizontal laser then takes the new row to 1; all eight squares survive.
        Assert.Equal(8, All<NormalBrick>().Length);
        Assert.All(All<NormalBrick>(), b => Assert.Equal("1", LifeOf(b)));
        manager.MoveDown();
        Do("wait 0.3");
        Assert.True(vertical == null && horizontal == null);

        // Touching the spread brick relaunches the ball upward at 5 or more, with sideways speed
        // at most 10.
        UnityEngine.Random.InitState(86);
        manager.AddLine(101);
        Touch(One<ItemSpreadBrick>());
        var velocity = One<Ball>().GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.y >= 5f && Math.Abs(velocity.x) <= 10f);
    }

    [Fact]
    public void AVacationBrickAtZeroExplodesItsRowAndColumnAndSetsOffOthers()
    {
        TwoRows(14, 86, 101);
        Assert.Equal(3, All<VacationBrick>().Length);
        var first = All<VacationBrick>().Single(b => b.downCount == 1);
        // The older row's vacation brick drops to 1 on the first hit and explodes on the second.
        first.Hit(One<Ball>());
        Assert.Equal("1", LifeOf(first));
        first.Hit(One<Ball>());
        Do("wait 0.05");
        // Its blast clears its row and column and sets off the other two, leaving three other
        // bricks and three playing effects.
        Assert.Empty(All<NormalBrick>());
        Assert.Empty(All<VacationBrick>());
        Assert.Equal(3, All<BrickBase>().Length);
        Assert.Equal(3, All<EffectVacation>().Count(e => e.IsPlaying));
        Assert.True(Played("vacation"));
    }

    [Fact]
    public void BricksMoveDownEachTurnTheCharacterIsAlarmedNearTheBottomAndRow8Ends()
    {
        ToGamePlay(2);
        var face = Find<Image>("CharacterImage");
        var row = All<NormalBrick>();
        var bonus = All<BrickBase>().Single(b => b.type == BrickType.Bonus);
        for (int turn = 1; turn <= 5; turn++)
        {
            Turn();
            // The bonus falls one unit per turn from y 4 while the face stays normal for five
            // turns.
            Assert.Equal(4f - turn, bonus.transform.position.y, 3);
            Assert.Equal("face_normal", face.sprite.name);
        }
        Turn();
        Assert.Equal("face_alarmed", face.sprite.name);
        Turn();
        Assert.False(Shown("GameOver"));
        Turn();
        // Game over comes on the eighth turn, when a first-row square reaches downCount 8.
        Assert.True(Shown("GameOver"));
        Assert.True(bonus == null);
        Assert.Contains(row, b => b != null && b.downCount == 8);
    }

    [Fact]
    public void GameOverOffersOneContinueWhoseAdClearsTheBricks()
    {
        ToGamePlay(2, RuntimePlatform.Android);
        PlayUntilGameOver();
        Assert.True(Played("game_over"));
        // GameOver is shown at 1.9 seconds and gone by 2.1.
        Do("wait 1.9");
        Assert.True(Shown("GameOver"));
        Do("wait 0.2");
        Assert.False(Shown("GameOver"));
        // Apply plays a rewarded video, and play goes on at score 9 with every brick back at
        // downCount 0.
        Do("click ApplyButton", "wait 0.5");
        Assert.Contains("[Ads] show rewardedVideo", Log);
        Assert.Equal("9", TextOf("ScoreText"));
        Assert.All(All<BrickBase>(), b => Assert.Equal(0, b.downCount));

        PlayUntilGameOver();
        Do("wait 2.1");
        // A second game over goes straight to the result, so a game offers one continue.
        Assert.False(Shown("PopupContinue(Clone)"));
        Assert.True(Shown("PopupResult(Clone)"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData(ShowResult.Skipped)]
    public void CancelOrAnUnfinishedAdShowsTheResultWithRankAndPlay(ShowResult? result)
    {
        ToGamePlay(2, RuntimePlatform.Android);
        PlayUntilGameOver();
        Do("wait 2.1");
        // A null result stands for Cancel; otherwise the next ad returns that result.
        if (result == null) Do("click CancelButton");
        else
        {
            Advertisement.nextResult = result.Value;
            Do("click ApplyButton", "wait 0.1");
        }
        // Both paths show 8 as score and top, rank reports 8, and Play restarts at 1.
        Assert.Equal("8", TextOf("ResultScoreText"));
        Assert.Equal("8", TextOf("ResultTopScoreText"));
        Do("click RankButton");
        Assert.Contains("[Social] leaderboard: " + Board + " local 8", Log);
        Do("click PlayButton", "wait 0.5");
        Assert.Equal("1", TextOf("ScoreText"));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void FromTheThirdPlayTheRatePopupComesFirstUntilRated(int earlierPlays, bool rate)
    {
        Launch(RuntimePlatform.Android);
        Do("wait 5");
        // The private static playCount is set by reflection: one earlier play gives no rate popup,
        // two give it.
        typeof(SceneGamePlay).GetField("playCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, earlierPlays);
        Play(2);
        PlayUntilGameOver();
        Do("wait 2.1", "click CancelButton", "click PlayButton");
        Assert.Equal(rate, Shown("PopupRate(Clone)"));
        if (rate)
        {
            Do("click RateButton");
            Assert.Contains("[Application] OpenURL market://details?id=com.example.app", Log);
            Assert.True(SaveData.isRated);
        }
        Do("wait 0.5");
        Assert.Equal("1", TextOf("ScoreText"));
    }

    [Fact]
    public void VictoryBurstsTheBricksThenPlaysTheEndingAndPlayOpensTitle()
    {
        ToGamePlay(2);
        One<SceneGamePlay>().Set("_score", 999);
        Turn();
        Assert.Equal("1000", TextOf("ScoreText"));
        int bricks = All<BrickBase>().Length;
        Do("wait 0.1");
        // 0.1 seconds in, some but not all bricks have burst, so they go one at a time.
        Assert.InRange(All<BrickBase>().Length, 1, bricks - 1);
        Until(() => All<BrickBase>().Length == 0, bricks * 0.1f);
        Assert.False(Shown("PopupVictory(Clone)"));
        // The victory popup follows within 2.2 seconds; its Play button shows once the dialogue is
        // full size and leads to Title.
        Until(() => Shown("PopupVictory(Clone)"), 2.2f);
        Assert.True(Played("victory"));
        Assert.Equal("ending", Find<AudioSource>("EndingMusic").lastPlayed.name);
        Assert.False(Shown("PlayButton"));
        Until(() => Shown("PlayButton"), 6f);
        Assert.Equal(1f, GameObject.Find("Dialogue").transform.localScale.x, 3);
        Do("click PlayButton", "wait 0.1");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OptionOffersHelpSoundHomeRankAndPlay()
    {
        ToGamePlay(2);
        Do("click OptionButton", "click HelpButton");
        Assert.True(Shown("PopupHelp(Clone)"));
        Do("click CloseButton");
        Assert.False(Shown("PopupHelp(Clone)"));
        // The sound toggle mutes SaveData, the sound player and the ending music together.
        Do("toggle SoundToggle");
        Assert.True(SaveData.soundMute);
        Assert.True(SFXPlayer.instance.mute);
        Assert.True(Find<AudioSource>("EndingMusic").mute);
        Do("click RankButton", "wait 0.1");
        Assert.Contains("[Social] leaderboard: " + Board + " local 1", Log);
        Do("click PlayButton");
        Assert.False(Shown("PopupOption(Clone)"));
        Do("click OptionButton", "click HomeButton", "wait 0.1");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, ShowResult.Finished, null)]
    [InlineData(RuntimePlatform.Android, ShowResult.Skipped, "[Java] android.widget.Toast.makeText(com.unity3d.player.UnityPlayer.currentActivity, Skipped, 0)")]
    [InlineData(RuntimePlatform.LinuxPlayer, ShowResult.Failed, "Toast: Failed")]
    public void PastScore70TheGuideFadesAndARenewalAdRestoresIt(RuntimePlatform platform, ShowResult result, string toast)
    {
        ToGamePlay(2, platform);
        Advertisement.nextResult = result;
        // At score 75 the guide is drawn at half alpha and no timer shows.
        One<SceneGamePlay>().Set("_score", 75);
        var guide = Find<LineRenderer>("ShootGuide");
        Do("pointer 360 20", "down ShootButton", "exit ShootButton");
        Assert.Equal(0.5f, guide.material.color.a, 3);
        Assert.False(Shown("RemainTime"));
        Do("click RenewalButton", "wait 0.1");
        if (toast == null)
        {
            // A finished ad restores full alpha, starts a ten-minute timer (10:00, or 09:59 a
            // second on), hides the button and stamps the current time.
            Assert.Equal(1f, guide.material.color.a);
            Assert.Contains(TextOf("RemainTimeText"), new[] { "10:00", "09:59" });
            Assert.False(Shown("RenewalButton"));
            Assert.True((DateTime.Now - SaveData.guideRenewalStartDateTime).TotalSeconds < 5);
        }
        else
        {
            // A skipped or failed ad posts a toast, through Java on Android and as text elsewhere;
            // the guide stays faded, and during a shot the button is disabled.
            Assert.Contains(toast, Log);
            Assert.Equal(0.5f, guide.material.color.a, 3);
            Aim(0, 6);
            Do("down ShootButton", "up ShootButton", "wait 0.05");
            Assert.False(Find<Button>("RenewalButton").interactable);
        }
        // The renewal box sits opposite the character: at x 2 its anchor is 0, at x -2 it is 1.
        var box = GameObject.Find("GuideRenewal").GetComponent<RectTransform>();
        One<Character>().SetPosition(new Vector2(2, 0));
        Do("wait 0.05");
        Assert.Equal(0f, box.anchorMin.x);
        One<Character>().SetPosition(new Vector2(-2, 0));
        Do("wait 0.05");
        Assert.Equal(1f, box.anchorMin.x);
    }

    [Fact]
    public void EscapeInGamePlayAsksAndApplyQuits()
    {
        // Three pieces mean two shows printed GamePlay: the first with the quit dialog's Cancel,
        // the second without it, and none after Apply.
        var screens = Start("wait 5", "click StartButton", "click ApplyButton", "wait 1", "key Escape", "show", "click CancelButton", "show", "key Escape", "click ApplyButton", "show").Split("== GamePlay");
        Assert.Equal(3, screens.Length);
        Assert.Contains("[CancelButton]", screens[1]);
        Assert.DoesNotContain("[CancelButton]", screens[2]);
    }
}
