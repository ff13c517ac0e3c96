using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// A level played through the host's level scene: spawning, monsters, moving, shooting, reloading,
// jumping, pause, back, music, game over and the camera.
public class LevelPlayTests : LevelTest
{
    float Spawned() => gc.Time_Slider.maxValue - data.AllMonsterCount;

    [Fact]
    public void MonstersSpawnAtTheCycleRatesAndStopWhenAllHaveCome()
    {
        StartLevel(1);
        gc = Find<GameControl>();
        data = Find<GameData>();
        // far from the hero, they walk apart and none is taken off for being stuck
        Find<Player>().transform.position = new Vector3(0, 0, -2000);
        // each second adds the rate of its step: 25 steps at the first, 10 at the second, 15 at the third
        float Added() => Spawned() + data.AliveIncre;
        Run("wait 24.5");
        Assert.Equal(25 * data.AliveSpeed_1, Added(), 3);
        Run("wait 5");
        Assert.False(data.ifAllowSuper);
        Run("wait 1");
        Assert.True(data.ifAllowSuper);
        Run("wait 4");
        Assert.Equal(25 * data.AliveSpeed_1 + 10 * data.AliveSpeed_2, Added(), 3);
        Run("wait 15");
        Assert.Equal(25 * data.AliveSpeed_1 + 10 * data.AliveSpeed_2 + 15 * data.AliveSpeed_3, Added(), 3);
        Run("wait 18");
        Assert.Equal(25 * data.AliveSpeed_1 + 10 * data.AliveSpeed_2 + 15 * data.AliveSpeed_3, Added(), 3);
        Assert.Equal(Spawned(), gc.Time_Slider.value);
        Assert.Equal(Find<Player>().playerSave.Score.ToString(), gc.ScoreText.text);

        Find<Player>().transform.position = Vector3.zero;
        var near = new Vector3(5, 0, 5);
        data.BornPosList = new ArrayList { near };
        data.AliveIncre = 1;
        Run("wait 1");
        var effects = data.ReliveEffObj.Cast<Transform>().Select(t => t.GetComponent<ParticleSystem>());
        Assert.Contains(effects, e => e.isPlaying && e.transform.position.ToString() == near.ToString());
        Assert.Contains(data.AllMonsters, m => m.State && (m.gb.transform.position - near).magnitude < 1);

        data.AllMonsterCount = 0;
        Run("wait 1");
        Assert.True(Find<GameUI>().MonFinishPanel.activeSelf);
        Assert.False(gc.Time_Slider.gameObject.activeSelf);
    }
}
