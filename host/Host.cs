// The host's part, as the engine and a device would do it: builds the scenes (Scenes.cs), runs the
// frames and types the touches and button presses read from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    static readonly string[] actions = { "walk", "run", "attack", "bomb", "die", "attacked" };

    public static void Main(string[] args)
    {
        int scene = args.Length > 1 && args[0] == "--scene" ? int.Parse(args[1]) : 0;
        Start(scene);
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Loads scene n from time 0, as the game starts.</summary>
    public static void Start(int scene)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The drive of SaveReadFile.SaveToFile is a folder in the working folder.
        Directory.CreateDirectory("D:");
        Engine.BuildScene = Scenes.Build;
        Engine.Reset();
        Engine.Load(scene);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>Runs one command: frames N, wait SECONDS, touch X Y [X Y], release, click METHOD [ARG…], show.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "frames": Frames(int.Parse(words[1])); break;
            case "wait": Frames((int)Math.Round(float.Parse(words[1]) * 60)); break;
            case "touch":
                Input.SetTouches(Enumerable.Range(0, (words.Length - 1) / 2)
                    .Select(i => new Vector2(float.Parse(words[1 + 2 * i]), float.Parse(words[2 + 2 * i]))).ToArray());
                break;
            case "release": Input.SetTouches(); break;
            case "click": Click(words[1], words.Skip(2).ToArray()); break;
            case "show": Engine.Print(Show()); break;
            default: Engine.Print("unknown command: " + words[0]); break;
        }
    }

    // What a button does: calls the public method of that name on the scene's script that has it.
    static void Click(string method, string[] args)
    {
        foreach (var script in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            var m = script.GetType().GetMethods().FirstOrDefault(k => k.Name == method && k.GetParameters().Length == args.Length);
            if (m == null) continue;
            object[] values = m.GetParameters().Select((p, i) => Value(args[i], p.ParameterType)).ToArray();
            try { m.Invoke(script, values); }
            catch (System.Reflection.TargetInvocationException e) { Engine.Report(script, method, e.InnerException); }
            return;
        }
        Engine.Print("no script here has " + method);
    }

    static object Value(string word, Type type)
    {
        if (type == typeof(Vector3))
        {
            float[] v = word.Split(',').Select(float.Parse).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        return type == typeof(string) ? word : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The screen: texts, images, sliders, the hero, live monsters, and what started since the last show.</summary>
    public static string Show()
    {
        var sb = new StringBuilder($"scene {Engine.Scene} at {Time.time:0.00} s\n");
        var shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var t in shown.SelectMany(o => o.GetComponents<Text>()).Where(t => t.enabled))
            sb.Append($"text {t.name}: {t.text}\n");
        foreach (var i in shown.SelectMany(o => o.GetComponents<Image>()).Where(i => i.enabled && i.sprite != null))
            sb.Append($"image {i.name}: {i.sprite.name}\n");
        foreach (var s in shown.SelectMany(o => o.GetComponents<Slider>()))
            sb.Append($"slider {s.name}: {s.value:0.##} of {s.maxValue:0.##}\n");
        foreach (var p in shown.SelectMany(o => o.GetComponents<Player>()))
            sb.Append($"hero at {p.transform.position} HP {p.HP} bullets {p.currBullet}\n");
        foreach (var m in shown.SelectMany(o => o.GetComponents<Monster>()).Where(m => m.State))
            sb.Append($"monster {m.name} at {m.transform.position} HP {m.HP} {actions[m.actionNum]}\n");
        foreach (var g in Engine.Started.GroupBy(s => s))
            sb.Append($"started {g.Key}" + (g.Count() > 1 ? $" x{g.Count()}" : "") + "\n");
        Engine.Started.Clear();
        return sb.ToString().TrimEnd();
    }
}
