using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a fresh PlayerPrefs file, and keeps what it prints.</summary>
static class TestGame
{
    static StringWriter output;

    public static void Start(int seed = 1)
    {
        Reign.InAppPurchaseManager.TestStorePays = false;
        Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".txt");
        Restart(seed);
    }

    /// <summary>A new run of the program on the same PlayerPrefs file.</summary>
    public static void Restart(int seed = 1)
    {
        Engine.Reset();
        Reign.ScoreManager.Reset();
        Engine.PlayerPrefsPath = Engine.PlayerPrefsPath;
        UnityEngine.Random.InitState(seed);
        output = new StringWriter();
        Console.SetOut(output);
        Program.Start();
    }

    /// <summary>Runs host commands; answers what was printed meanwhile.</summary>
    public static string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            string answer = Program.Execute(command);
            if (answer != null) output.WriteLine(answer);
        }
        return output.ToString();
    }

    /// <summary>How many active objects have this name.</summary>
    public static int Count(string name)
    {
        return new[] { "Untagged", "Player", "ChaseObject", "Platform", "MainCamera" }.SelectMany(GameObject.FindGameObjectsWithTag).Count(g => g.name == name);
    }
}
