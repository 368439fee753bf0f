/*
 * Checks the game rules through their numbers: which top score is kept at start, what a brick line
 * holds per level, the allowed shot angles, where the guide mirrors, when the shoot button fires,
 * quiet lasers, bounce nudges and the guide fade. Each case sets a precise state on a seeded game
 * and asserts exact values.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    [Theory]
    [InlineData(0, 50, 50)]
    [InlineData(80, 50, 80)]
    public void AtStartTheHigherOfTheDeviceAndBoardTopScoresIsKept(int device, int board, int kept)
    {
        Launch();
        SaveData.topScore = device;
        Do("wait 5");
        // Reporting to the board before Play: the higher of device and board wins, so 0 vs 50
        // keeps 50 and 80 vs 50 keeps 80.
        Social.ReportScore(board, Board, _ => { });
        Play(2);
        Assert.Equal(kept, SaveData.topScore);
        Assert.Equal(kept.ToString(), TextOf("TopScoreText"));
        Assert.Equal(kept, BoardScore());
    }

    [Theory]
    [InlineData(20, false)]
    [InlineData(21, true)]
    public void TrianglesComeOnlyPastLevel20AndVacationBricksHaveTwiceTheLevel(int level, bool triangles)
    {
        ToGamePlay(2);
        var manager = One<BrickManager>();
        manager.ClearBricks();
        Do("wait 0.05");
        UnityEngine.Random.InitState(3);
        // Over 100 lines each has exactly one bonus and 20 to 40 items in all; squares have life
        // level, vacation bricks twice that.
        for (int line = 0; line < 100; line++) manager.AddLine(level);
        Assert.Equal(triangles, All<NormalBrick>().Any(b => b.name.StartsWith("Triangle")));
        Assert.All(All<NormalBrick>(), b => Assert.Equal(level.ToString(), LifeOf(b)));
        Assert.NotEmpty(All<VacationBrick>());
        Assert.All(All<VacationBrick>(), b => Assert.Equal((2 * level).ToString(), LifeOf(b)));
        Assert.Equal(100, All<BrickBase>().Count(b => b.type == BrickType.Bonus));
        Assert.InRange(All<BrickBase>().Count(b => b.type == BrickType.Item), 20, 40);
    }

    [Theory]
    [InlineData(3f, 0f, 0.14f)]
    [InlineData(-3f, 0f, 3f)]
    [InlineData(-3f, -1f, 2.82f)]
    public void TheShotIsAimedUpwardAndNeverFlat(float dx, float dy, float angle)
    {
        ToGamePlay(2);
        var leader = One<Shooter>().GetLeaderBallPosition();
        Aim(leader.x + dx, leader.y + dy);
        var direction = One<UISceneGamePlay>().GetShootDirection(leader);
        // Angles are in radians: flat right lifts to 0.14, flat left to 3 (0.14 short of pi), and
        // aiming below left, atan(1/3) ≈ 0.32 down, is flipped to 2.82 up.
        Assert.Equal(Mathf.Cos(angle), direction.x, 2);
        Assert.Equal(Mathf.Sin(angle), direction.y, 2);
    }

    [Fact]
    public void TheGuideIsMirroredOnlyWhenItReachesASideWall()
    {
        ToGamePlay(2);
        var shooter = One<Shooter>();
        var guide = Find<LineRenderer>("ShootGuide");
        shooter.DrawShootGuide(new Vector2(0.6f, 0.8f));
        // A steep aim never reaches the wall, so the last two points coincide.
        Assert.Equal(guide.GetPosition(1), guide.GetPosition(2));
        shooter.DrawShootGuide(new Vector2(0.96f, 0.28f));
        Assert.Equal(3.5f, guide.GetPosition(1).x, 3);
        // From x 0 the ray hits x 3.5 after 3.5 / 0.96 ≈ 3.65 of a length-4 guide; the remaining
        // 0.35 mirrors back, about 3.16.
        Assert.Equal(3.5f - 0.96f * (4 - 4 * 3.5f / 3.84f), guide.GetPosition(2).x, 3);
        One<Ball>().transform.position = new Vector2(-0.2f, shooter.GetLeaderBallPosition().y);
        shooter.DrawShootGuide(new Vector2(0.96f, 0.28f));
        Assert.Equal(3.5f, guide.GetPosition(1).x, 3);
    }

    [Fact]
    public void TheShootButtonFiresOnceAPressAndNeverWithoutOne()
    {
        ToGamePlay(2);
        var button = One<UIShootButton>();
        int shots = 0, exits = 0;
        button.onReady = () => { };
        button.onShoot = () => shots++;
        button.onExit = () => exits++;
        // A press that starts after leaving still fires once on release; a later leave only counts
        // after a press.
        Do("pointer 360 640", "exit ShootButton", "down ShootButton", "exit ShootButton", "up ShootButton");
        Assert.Equal(1, shots);
        Do("pointer 360 20", "down ShootButton", "exit ShootButton", "up ShootButton");
        Assert.Equal(1, shots);
        Assert.Equal(1, exits);
    }

    [Fact]
    public void ALaserThatFindsNoNormalBrickIsSilent()
    {
        ToGamePlay(15);
        var laser = One<ItemLaserBrick>();
        Touch(laser);
        // With no square to hit the laser neither fires nor plays item.
        Assert.False(laser.IsShoot);
        Assert.False(Shown("item"));
    }

    [Theory]
    [InlineData(3.3f, 0f, 10f, 0.1f, -10f, 0.5f)]
    [InlineData(3.3f, 0f, 10f, -0.1f, -10f, -0.5f)]
    [InlineData(0f, 4.87f, 3f, 0.3f, 3f, -0.5f)]
    [InlineData(0.48f, 3.305f, 0.1f, 10f, -0.2f, 10f)]
    public void ABouncePushesNearFlatVelocitiesOff(float x, float y, float vx, float vy, float expectedX, float expectedY)
    {
        ToGamePlay(2);
        var ball = One<Ball>();
        ball.Shoot(new Vector2(0, 1));
        ball.transform.position = new Vector2(x, y);
        var body = ball.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(vx, vy);
        Do("wait 0.05");
        // Near-flat bounces get nudged: at the right wall (10, 0.1) becomes (-10, 0.5), at the top
        // (3, 0.3) becomes (3, -0.5), and (0.1, 10) becomes (-0.2, 10).
        Assert.Equal(expectedX, body.velocity.x, 3);
        Assert.Equal(expectedY, body.velocity.y, 3);
    }

    [Theory]
    [InlineData(70, 0, 1f, false)]
    [InlineData(90, 0, 0f, true)]
    [InlineData(90, 4, 1f, false)]
    public void TheGuideFadesPast70UnlessARenewalRuns(int score, int renewedMinutesAgo, float alpha, bool button)
    {
        ToGamePlay(2);
        if (renewedMinutesAgo > 0) SaveData.guideRenewalStartDateTime = DateTime.Now.AddMinutes(-renewedMinutesAgo);
        One<SceneGamePlay>().Set("_score", score);
        var guide = Find<LineRenderer>("ShootGuide");
        Do("pointer 360 20", "down ShootButton", "exit ShootButton");
        // Score 70 keeps full alpha, 90 fades to 0 and offers renewal; renewed four minutes ago,
        // 06:00 remains and alpha stays 1.
        Assert.Equal(alpha, guide.material.color.a, 3);
        Assert.Equal(button, Shown("RenewalButton"));
        Assert.Equal(renewedMinutesAgo > 0, Shown("RemainTime"));
        if (renewedMinutesAgo > 0) Assert.Contains(TextOf("RemainTimeText"), new[] { "06:00", "05:59" });
    }
}
