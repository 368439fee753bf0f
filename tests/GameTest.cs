using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example's host does, with the game's log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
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

    protected static void Do(params string[] commands) { foreach (var command in commands) Host.Execute(command); }

    protected static void Until(Func<bool> condition, float seconds = 30)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Player.Frame();
        Assert.True(condition());
    }

    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    protected static bool Shown(string name) { return GameObject.Find(name) != null; }
    protected static string TextOf(string name) { return Find<Text>(name).text; }
    protected static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }
}
