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

    /// <summary>Level n (LevelSelect) with a role from the host's scene 2, its Start run; beforeStart
    /// runs between the scene's build and its first frame.</summary>
    protected static void StartLevel(int levelSelect, int roleSelect = 0, Action beforeStart = null)
    {
        var save = new PlayerSave();
        save.GetPlayerData();
        save.LevelSelect = levelSelect;
        save.RoleSelect = roleSelect;
        save.SaveSelect();
        Host.Start(2);
        beforeStart?.Invoke();
        Host.Frames(1);
    }

    public void Dispose() => Assert.DoesNotContain(printed, p => p.StartsWith("exception"));
}

// A level after its intro path, with the spawner stilled on request.
public abstract class LevelTest : HostTest
{
    protected GameControl gc;
    protected GameData data;
    protected GameUI gameUI;
    protected Player role;

    protected void PlayLevel(int levelSelect = 1)
    {
        StartLevel(levelSelect);
        gc = Find<GameControl>();
        data = Find<GameData>();
        gameUI = Find<GameUI>();
        role = Find<Player>();
        Host.Frames(231);
    }

    /// <summary>No monster alive and none to come until the test brings one.</summary>
    protected void Quiet()
    {
        data.AliveSpeed_1 = data.AliveSpeed_2 = data.AliveSpeed_3 = data.AliveIncre = 0;
        foreach (var m in data.AllMonsters)
        {
            m.State = false;
            m.gb.SetActive(false);
        }
    }

    /// <summary>Brings monster i back to life at pos, facing yaw, as GameData.RandomReliveMonster does.</summary>
    protected Monster Spawn(int i, Vector3 pos, float yaw = 180)
    {
        var m = data.AllMonsters[i];
        m.gb.transform.position = pos;
        m.gb.transform.rotation = Quaternion.Euler(0, yaw, 0);
        m.Relive(false);
        return m;
    }

    /// <summary>A monster that stands where it is brought, but for the game's own nudges.</summary>
    protected Monster Target(int i, Vector3 pos)
    {
        var m = Spawn(i, pos);
        m.walkSpeed = 0;
        return m;
    }

    protected static GameObject Block(Vector3 center, Vector3 size, int layer = 0)
    {
        var g = new GameObject("Block") { layer = layer };
        g.transform.position = center;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    /// <summary>Where the main camera shows a world point, in screen pixels.</summary>
    protected static string ScreenPoint(Vector3 p)
    {
        var cam = Camera.main.transform;
        Vector3 local = Quaternion.Inverse(cam.rotation) * (p - cam.position);
        float scale = Screen.height / 2 / (float)System.Math.Tan(System.Math.PI / 6) / local.z;
        return $"{Screen.width / 2 + local.x * scale:0} {Screen.height / 2 + local.y * scale:0}";
    }
}
