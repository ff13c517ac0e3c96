/*
 * Tests that start the game at a given scene through Host.Start, drive it with scripted Run steps
 * (waits, frame counts, clicks) and then check the scene index, the printed log and the built
 * objects. The comma-culture test changes the current culture only for the level start and puts it
 * back in a finally block.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The start: the logo, the menu's start button and a level's loading and intro.
public class StartTests : HostTest
{
    [Fact]
    public void LogoLoadsTheMenuAfterTwoSeconds()
    {
        Host.Start(0);
        Run("wait 2");
        Assert.Equal(0, Engine.Scene);
        // Two seconds alone still leave scene 0 showing; the switch to scene 1 lands within the
        // next two frames.
        Run("frames 2");
        Assert.Equal(1, Engine.Scene);
        Assert.Equal(new[] { "scene 0", "scene 1" }, printed);
    }

    [Fact]
    public void LevelOneLoadsItsMapMonstersAndIntroThenTheTutorial()
    {
        Host.Start(1);
        Run("frames 1", "click StartLevel", "frames 2");
        Assert.Equal(2, Engine.Scene);

        var map = Find<SaveReadFile>();
        Assert.Equal(1, map.mapNum);
        Assert.Equal(new[] { "HouseA(Clone)", "HouseA(Clone)" }, map.HouseSort.transform.Cast<Transform>().Select(t => t.name));
        // Comparing formatted strings means that tiny float errors from placement do not fail the
        // check.
        Assert.Equal(new Vector3(-20, 0, 14).ToString(), map.HouseSort.transform.GetChild(1).position.ToString());
        Assert.All(new[] { map.GroundSort, map.RoadSort, map.PlantSort, map.WallSort }, s =>
            Assert.All(s.transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf && t.name.EndsWith("(Clone)"))));
        var data = Find<GameData>();
        Assert.Equal(6, data.BornPosList.Count);
        Assert.Equal(4, map.pathCam.PosList.Count);
        // RandomProp is called directly, so the four boxes end up at the corners (±2, 0, ±2).
        data.RandomProp();
        Assert.Equal(new[] { "(2, 0, 2)", "(-2, 0, 2)", "(2, 0, -2)", "(-2, 0, -2)" }, data.PropBoxes.Select(b => b.transform.position.ToString()));

        var monsters = data.Monsters.transform.Cast<Transform>().ToList();
        Assert.Equal(70, monsters.Count);
        Assert.Equal(70, data.AllMonsters.Length);
        // Of the 70 monsters, 48 are clones and 22 are not.
        Assert.Equal(22, monsters.Count(m => !m.name.EndsWith("(Clone)")));

        var role = Find<Player>();
        // After 229 frames the hero still cannot play; control is handed over within the next two.
        Run("frames 229");
        Assert.False(role.ifPlay);
        Run("frames 2");
        Assert.False(map.pathCam.gameObject.activeSelf);
        Assert.Same(role.transform, role.CamFollow.target);
        Assert.True(role.ifPlay && role.ifAllowFire && Find<GameUI>().ifPlay);
        Assert.True(role.teach.gameObject.activeSelf && role.teach.ifTeach);
        Run("frames 60");
        // Sixty frames later the camera sits at a fixed offset of (0, 2.5, -4) from the hero.
        Assert.Equal(role.transform.position + new Vector3(0, 2.5f, -4), Camera.main.transform.position);
    }

    [Fact]
    public void LevelsPastEightCycleThroughTheMapsReadAlikeInACommaCulture()
    {
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        var was = CultureInfo.CurrentCulture;
        try
        {
            // The comma culture is set only inside beforeStart, and the finally block restores the
            // old one even if the start throws.
            StartLevel(10, beforeStart: () => CultureInfo.CurrentCulture = comma);
        }
        finally
        {
            CultureInfo.CurrentCulture = was;
        }
        var map = Find<SaveReadFile>();
        Assert.Equal(3, map.mapNum);
        Assert.Equal(new Vector3(18, 0, -18).ToString(), map.HouseSort.transform.GetChild(0).position.ToString());
        // This fractional scale would come out wrong if the map's decimals were read with the
        // comma culture.
        Assert.Equal(new Vector3(0.4f, 0.8f, 0.4f), map.TrafficSort.transform.GetChild(0).localScale);
    }

    [Fact]
    public void LevelDressesTheHeroInTheSavedRoleAsTheMenuShowsIt()
    {
        // The offset is zeroed before the start, so the value checked next must be set by the
        // level start itself.
        StartLevel(1, 2, () => Find<Player>().RoleMat.mainTextureOffset = Vector2.zero);
        Assert.Equal(new Vector2(0, -0.446f), Find<Player>().RoleMat.mainTextureOffset);
    }
}
