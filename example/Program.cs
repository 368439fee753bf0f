// The start: does the Unity player's part for the game in src/. It builds the scenes, loads Intro,
// then reads one command a line (wait S, click NAME, toggle NAME, key KEY, pointer X Y,
// down/up/exit NAME, show) and ends at the end of input or when the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var platform = RuntimePlatform.LinuxPlayer;
        string prefs = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--platform") platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
            else if (args[i] == "--prefs") prefs = args[i + 1];
        }
        Host.Launch(platform, prefs);
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Host.Execute(line);
        }
    }
}
