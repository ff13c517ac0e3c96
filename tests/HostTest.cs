using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Runs the game as the host joins it, from an empty save; fails a test on any exception printed.
public abstract class HostTest : IDisposable
{
    protected readonly List<string> printed = new List<string>();

    protected HostTest()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Engine.Print = printed.Add;
    }

    protected static void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Run(c);
    }

    protected static T Find<T>() => Engine.Objects.SelectMany(o => o.GetComponents<T>()).First();
    protected static GameObject Named(string name) => Engine.Objects.First(o => o.name == name);

    /// <summary>Level n (LevelSelect) from the host's scene 2, its Start run.</summary>
    protected static void StartLevel(int levelSelect)
    {
        var save = new PlayerSave();
        save.GetPlayerData();
        save.LevelSelect = levelSelect;
        save.SaveSelect();
        Host.Start(2);
        Host.Frames(1);
    }

    public void Dispose() => Assert.DoesNotContain(printed, p => p.StartsWith("exception"));
}
