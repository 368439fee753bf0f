using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example's host does and gives input as it does, with the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string Board = "YOUR_LEADERBOARD_ID";
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _log = new StringWriter();

    protected GameTest() { Console.SetOut(TextWriter.Synchronized(_log)); }
    public void Dispose() { Console.SetOut(_console); }
    protected string Log { get { return _log.ToString(); } }

    /// <summary>A new launch: the game's static state starts over, as in a new process.</summary>
    protected static void Launch(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefs = null)
    {
        foreach (var field in typeof(SceneGamePlay).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t.Name[0] != '<').SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        Host.Launch(platform, prefs);
    }

    /// <summary>From Title into GamePlay, with Random seeded so that the first line of bricks is known.</summary>
    protected static void Play(int seed)
    {
        Do("click StartButton");
        UnityEngine.Random.InitState(seed);
        Do("click ApplyButton", "wait 0.5");
    }

    protected static void ToGamePlay(int seed, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        Launch(platform);
        Do("wait 5");
        Play(seed);
    }

    protected static void Do(params string[] commands) { foreach (var command in commands) Host.Execute(command); }

    protected static void Until(Func<bool> condition, float seconds = 30)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Player.Frame();
        Assert.True(condition());
    }

    /// <summary>Moves the pointer to a world position.</summary>
    protected static void Aim(float x, float y)
    {
        Do(string.Format("pointer {0} {1}", (x / 3.6f + 1) * 360, (y / 6.4f + 1) * 640));
    }

    /// <summary>One turn: shoots toward a world position, then waits for the next turn or the game's end.</summary>
    protected static void Turn(float x, float y)
    {
        var score = TextOf("ScoreText");
        Aim(x, y);
        Do("down ShootButton", "up ShootButton");
        Until(() => TextOf("ScoreText") != score || Shown("GameOver"));
    }

    /// <summary>A turn that shoots straight up from the leader ball.</summary>
    protected static void Turn() { Turn(One<Shooter>().GetLeaderBallPosition().x, 6); }

    protected static void PlayUntilGameOver()
    {
        for (int i = 0; i < 12 && !Shown("GameOver"); i++) Turn();
        Assert.True(Shown("GameOver"));
    }

    /// <summary>Puts the resting ball on a brick, as a ball in flight would pass it.</summary>
    protected static void Touch(BrickBase brick)
    {
        One<Ball>().transform.position = brick.transform.position;
        Do("wait 0.05");
    }

    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    protected static bool Shown(string name) { return GameObject.Find(name) != null; }
    protected static string TextOf(string name) { return Find<Text>(name).text; }
    protected static string LifeOf(BrickBase brick) { return brick.GetComponentInChildren<Text>().text; }
    protected static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }
    protected static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }
    protected static bool Played(string clip) { return Shown(clip) && Find<AudioSource>(clip).lastPlayed.name == clip; }

    protected static long BoardScore()
    {
        long score = -1;
        Social.LoadScores(Board, scores => score = scores.Single().value);
        Player.Frame();
        return score;
    }

    /// <summary>Runs the example as a program, fed the given lines, and returns what it printed.</summary>
    protected static string Start(params string[] lines)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using (var process = Process.Start(info))
        {
            process.StandardInput.Write(string.Join("\n", lines) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            return output;
        }
    }
}
