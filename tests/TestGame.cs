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
        Said();
        foreach (string command in commands)
        {
            string answer = Program.Execute(command);
            if (answer != null) output.WriteLine(answer);
        }
        return Said();
    }

    /// <summary>What was printed since the last call.</summary>
    public static string Said()
    {
        string said = output.ToString();
        output.GetStringBuilder().Clear();
        return said;
    }

    public static GameObject Dog { get { return GameObject.FindGameObjectWithTag("Player"); } }

    /// <summary>What Corgi's raycast from the bone would find now, or null.</summary>
    public static GameObject UnderBone()
    {
        GameObject bone = GameObject.FindGameObjectWithTag("ChaseObject");
        RaycastHit hit;
        return bone != null && Physics.Raycast(new Ray(bone.transform.position, Vector3.down), out hit, 1.2f, 1 << 8) ? hit.transform.gameObject : null;
    }

    /// <summary>Waits for the bone to stay three frames over another platform that is not sliding in, taps and lets the dog land; answers that platform.</summary>
    public static GameObject Jump()
    {
        GameObject last = null;
        Vector3 lastPosition = Vector3.zero;
        int steady = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            GameObject platform = UnderBone();
            Vector3 gap = platform == null ? Vector3.zero : platform.transform.position - Dog.transform.position;
            bool still = platform != null && platform == last && (platform.transform.position - lastPosition).sqrMagnitude < 0.01f;
            steady = still && platform.tag == "Platform" && gap.x * gap.x + gap.z * gap.z > 2f ? steady + 1 : 0;
            if (steady == 3)
            {
                Run("tap", "wait 0.5");
                return platform;
            }
            last = platform;
            lastPosition = platform == null ? Vector3.zero : platform.transform.position;
            Engine.Frame();
        }
        throw new Exception("the bone never came over another platform");
    }

    /// <summary>Waits for the bone to be over nothing and taps; answers what was printed.</summary>
    public static string Miss()
    {
        while (UnderBone() != null)
        {
            Engine.Frame();
        }
        return Run("tap");
    }

    /// <summary>A run that scores the given number of jumps, then misses; the game-over screen has come in.</summary>
    public static void Die(int jumps)
    {
        Run("wait 3");
        for (int i = 0; i < jumps; i++)
        {
            Jump();
        }
        Miss();
        Run("wait 4");
    }

    /// <summary>The active objects with this name.</summary>
    public static GameObject[] All(string name)
    {
        return new[] { "Untagged", "Player", "ChaseObject", "Platform", "MainCamera" }.SelectMany(GameObject.FindGameObjectsWithTag).Where(g => g.name == name).ToArray();
    }

    public static int Count(string name)
    {
        return All(name).Length;
    }
}
