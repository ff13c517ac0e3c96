/*
 * Checks the level scene's map tools. SaveToFile is expected to write back the scenery of map 2
 * with the same categories, names and transform numbers in the same order, plus a "B" line for a
 * spawn marker that was added. PlaceObj is checked by placing two objects and reading them back
 * from Engine.Objects. Parse turns a map file into one tuple per object line.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The map tools in the level scene: saving the scenery to a map file, placing a named object.
public class MapToolTests : LevelTest
{
    // category letter, then name and the nine numbers of each object line
    static (string kind, string name, float[] numbers)[] Parse(string[] lines)
    {
        // A line of a single character sets the category for the object lines after it. This works
        // because LINQ runs the chain one line at a time, so the first Select updates kind before
        // the last Select reads it.
        string kind = "";
        return lines.Select(l =>
        {
            if (l.Length == 1) kind = l;
            return l;
        }).Where(l => l.Length > 1).Select(l =>
        {
            // The first part before '#' is the name, and the rest is split on commas into floats.
            string[] parts = l.Split('#');
            return (kind, parts[0], parts.Skip(1).SelectMany(p => p.Split(',')).Select(float.Parse).ToArray());
        }).ToArray();
    }

    [Fact]
    public void SavedSceneryReadsBackAsLoadedAndAMarkerBecomesASpawnPoint()
    {
        StartLevel(1);
        var map = Find<SaveReadFile>();
        var marker = UnityEngine.Object.Instantiate(map.BornSort.transform.GetChild(0).gameObject);
        marker.transform.parent = map.BornSort.transform;
        marker.transform.position = new Vector3(5, 0, 6);
        Run("click SaveToFile");

        var saved = Parse(File.ReadAllLines("D:/2.txt"));
        var loaded = Parse(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Map/2.txt"))).Where(o => "GHRTCPOW".Contains(o.kind));
        // Every loaded object in the GHRTCPOW categories must come back in the same order, leaving
        // out the B entries.
        Assert.Equal(loaded.Select(o => o.kind + o.name), saved.Where(o => o.kind != "B").Select(o => o.kind + o.name));
        foreach (var (was, now) in loaded.Zip(saved))
            for (int i = 0; i < 9; i++)
            {
                float difference = now.numbers[i] - was.numbers[i];
                // Numbers 3 to 5 are angles, so the difference is wrapped into -180..180: 359.9995
                // becomes (899.9995 % 360) - 180 = -0.0005.
                if (i >= 3 && i < 6) difference = (difference % 360 + 540) % 360 - 180;
                Assert.True(Math.Abs(difference) < 1e-3, $"{was.name} number {i}: {was.numbers[i]} then {now.numbers[i]}");
            }
        // The marker is the only B entry, named BornA, at (5,0,6) with no rotation and a scale of
        // 1.
        Assert.Equal(new[] { ("B", "BornA", new float[] { 5, 0, 6, 0, 0, 0, 1, 1, 1 }) }, saved.Where(o => o.kind == "B"));
    }

    [Fact]
    public void PlacedObjectStandsActiveWhereAskedAndAnUnknownNameRepeatsTheLast()
    {
        StartLevel(1);
        // The unknown name Nothing still places a HouseA, so two clones at the root are expected,
        // in the order they were placed.
        Run("click PlaceObj HouseA 3,0,4", "click PlaceObj Nothing 1,0,-1");
        var placed = Engine.Objects.Where(o => o.name == "HouseA(Clone)" && o.transform.parent == null).ToList();
        Assert.Equal(new[] { "(3, 0, 4)", "(1, 0, -1)" }, placed.Select(o => o.transform.position.ToString()));
        Assert.All(placed, o => Assert.True(o.activeInHierarchy && o.GetComponent<BoxCollider>() != null));
    }
}
