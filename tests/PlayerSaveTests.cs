/*
 * Checks PlayerSave's rules straight against PlayerPrefs: the defaults of a fresh install, prop
 * counts, gun and rocket states, level progress and score limits. xUnit makes a new instance for
 * each test, so the constructor gives every test cleared prefs and freshly loaded data. The
 * assembly attribute turns off parallel tests, because all tests share the one PlayerPrefs store.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The save rules that the menu and the levels rest on, through PlayerSave as the scripts use it.
public class PlayerSaveTests
{
    readonly PlayerSave save = new PlayerSave();

    public PlayerSaveTests()
    {
        PlayerPrefs.DeleteAll();
        save.GetPlayerData();
    }

    [Fact]
    public void FreshInstallHasItsDefaults()
    {
        // In these asserts a fresh install has 1000 coins, level 0 marked '0' and every later
        // level marked '8', 15 of each of the four props and only gun 0 unlocked.
        Assert.Equal(1000, save.Score);
        Assert.Equal('0', save.LevelData[0]);
        Assert.All(save.LevelData[1..], c => Assert.Equal('8', c));
        Assert.True(save.ifPlayMusic);
        for (int prop = 0; prop < 4; prop++) Assert.Equal(15, save.GetPropCount(prop));
        Assert.Equal(1, save.CheckGunState(0));
        for (int gun = 1; gun < 5; gun++) Assert.Equal(0, save.CheckGunState(gun));
        Assert.False(save.CheckRocketState());
    }

    [Fact]
    public void PropsAreUsedDownToNoneAndCappedAt99()
    {
        // Using a prop returns the count left, from 14 down to 0; one more use returns -1 and the
        // count stays at 0.
        for (int left = 14; left >= 0; left--) Assert.Equal(left, save.UseProp(2));
        Assert.Equal(-1, save.UseProp(2));
        Assert.Equal(0, save.GetPropCount(2));

        // Adding 90 to 15 would make 105, which is capped at 99.
        Assert.Equal(99, save.GetProp(1, 90));
        Assert.Equal(99, save.GetPropCount(1));
        Assert.Equal(98, save.UseProp(1));
    }

    [Fact]
    public void GunGoesFromLockedToHighestLevel()
    {
        // A locked gun costs 0 and cannot level up, and it can be unlocked only once.
        Assert.Equal(0, save.GetGunUpCost(1));
        Assert.False(save.LevelUpGun(1));
        Assert.True(save.UnlockGun(1));
        Assert.False(save.UnlockGun(1));
        // Levels 1 to 4 cost 1200 × level; at level 5 the cost is -1 and levelling up is refused.
        for (int level = 1; level < 5; level++)
        {
            Assert.Equal(level, save.CheckGunState(1));
            Assert.Equal(1200 * level, save.GetGunUpCost(1));
            Assert.True(save.LevelUpGun(1));
        }
        Assert.Equal(5, save.CheckGunState(1));
        Assert.Equal(-1, save.GetGunUpCost(1));
        Assert.False(save.LevelUpGun(1));
    }

    [Fact]
    public void RocketUnlocksOnce()
    {
        Assert.True(save.UnlockRocket());
        Assert.True(save.CheckRocketState());
        Assert.False(save.UnlockRocket());
    }

    [Fact]
    public void LevelCompleteKeepsBestStarsAndOpensTheNext()
    {
        // Completing level 0 with 2 stars and then with 1 keeps the 2. The data read back is
        // "20888": the next level opens as '0' and the later ones stay '8'.
        save.LevelComplete(2);
        save.LevelComplete(1);
        save.GetNextLevel();
        Assert.Equal(1, save.LevelSelect);

        var again = new PlayerSave();
        again.GetPlayerData();
        Assert.Equal("20888", new string(again.LevelData, 0, 5));

        // With level 1 set to '3', GetNextLevel comes back to 0 here.
        again.LevelData[1] = '3';
        again.GetNextLevel();
        Assert.Equal(0, again.LevelSelect);
    }

    [Fact]
    public void SaveScoreClampsToItsRange()
    {
        // SaveScore stores the score clamped to 0..99999999.
        save.Score = 123456789;
        save.SaveScore();
        Assert.Equal(99999999, PlayerPrefs.GetInt("Score"));
        save.Score = -5;
        save.SaveScore();
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
    }
}
