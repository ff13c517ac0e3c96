/*
 * Opens the menu scene with OpenMenu and clicks its buttons through Run. It checks the shown role
 * texture offset, the single active gun, lock and alert images, sounds, panels, scene loads and
 * what is saved in PlayerPrefs. Saved reads a fresh PlayerSave from prefs, so a test can either
 * set up save data before opening the menu or check what a click has stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu's buttons, clicked through the host's menu scene.
public class MenuTests : HostTest
{
    MenuUI menu;

    void OpenMenu()
    {
        // Starts scene 1 and runs one frame before MenuUI is looked up, so the menu's first frame
        // has already happened.
        Host.Start(1);
        Host.Frames(1);
        menu = Find<MenuUI>();
    }

    static PlayerSave Saved()
    {
        var save = new PlayerSave();
        save.GetPlayerData();
        return save;
    }

    /// <summary>
    /// Single throws unless exactly one of the five guns is active.
    /// </summary>
    int ShownGun() => Enumerable.Range(0, 5).Single(i => menu.Gun[i].activeSelf);

    /// <summary>
    /// Several clicks are ignored while the role is not idle, so tests wait 1.1 s before clicking
    /// again.
    /// </summary>
    void WaitForIdle() => Run("wait 1.1");

    [Fact]
    public void StartShowsTheSavedRoleAndGunAndPlaysMusicWhenAllowed()
    {
        OpenMenu();
        Assert.Equal(new Vector2(0, 0), menu.RoleMat.mainTextureOffset);
        Assert.Equal(0, ShownGun());
        Assert.False(menu.gun_lock.activeSelf);
        Assert.True(menu.BackMusic.isPlaying);

        var save = Saved();
        // Saving role 2 and gun 3 moves the texture offset to (0,-0.446). Gun 3 is locked on a
        // fresh save, so the lock and AlertGun4 appear, and Music 0 keeps the music off.
        save.RoleSelect = 2;
        save.GunSelect = 3;
        save.SaveSelect();
        PlayerPrefs.SetInt("Music", 0);
        OpenMenu();
        Assert.Equal(new Vector2(0, -0.446f), menu.RoleMat.mainTextureOffset);
        Assert.Equal(3, ShownGun());
        Assert.True(menu.gun_lock.activeSelf);
        Assert.Equal("AlertGun4", menu.Alert.sprite.name);
        Assert.False(menu.BackMusic.isPlaying);
    }

    [Fact]
    public void NextRoleCyclesThroughFourAndWaitsForTheIdleClip()
    {
        OpenMenu();
        float[] x = { 0.505f, 0f, 0.504f, 0f };
        // Four clicks go through offsets 0.505, 0, 0.504 and 0, so the fourth click brings back
        // the first role.
        for (int i = 0; i < 4; i++)
        {
            WaitForIdle();
            Run("click loadNextRole");
            Assert.Equal(x[i], menu.RoleMat.mainTextureOffset.x);
        }
        // While look plays the click is ignored: the offset stays 0 rather than moving on to
        // 0.505.
        menu.role_ani.Play("look");
        Run("click loadNextRole");
        Assert.Equal(0f, menu.RoleMat.mainTextureOffset.x);
    }

    [Fact]
    public void NextGunShowsOneGunAndTheLockOfALockedOne()
    {
        OpenMenu();
        Engine.Started.Clear();
        // Gun 1 is locked on a fresh save, so it shows the lock, AlertGun2 and remindAudio; four
        // more clicks wrap around to gun 0, which has no lock.
        Run("click loadNextGun");
        Assert.Equal(1, ShownGun());
        Assert.True(menu.gun_lock.activeSelf && menu.Alert.gameObject.activeSelf);
        Assert.Equal("AlertGun2", menu.Alert.sprite.name);
        Assert.Contains("sound remindAudio", Engine.Started);
        for (int i = 0; i < 4; i++)
        {
            WaitForIdle();
            Run("click loadNextGun");
        }
        Assert.Equal(0, ShownGun());
        Assert.False(menu.gun_lock.activeSelf || menu.Alert.gameObject.activeSelf);
    }

    [Fact]
    public void StartLevelPlaysTheFirstOpenLevelNotYetPlayed()
    {
        var save = Saved();
        // Completing the current level opens the next, so StartLevel loads scene 2 with
        // LevelSelect 1.
        save.LevelComplete(2);
        OpenMenu();
        Run("click StartLevel", "frames 1");
        Assert.Equal(2, Engine.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelSelect"));
    }

    [Fact]
    public void LevelPanelShowsEightLevelsAPageAndTurnsPages()
    {
        Saved().LevelComplete(3);
        OpenMenu();
        Run("click ShowLevelPanel");
        Assert.True(menu.LevelPanel.activeSelf && menu.FuzzyBackImg.gameObject.activeSelf);
        var buttons = menu.LevelBtnObj.Cast<Transform>().Select(t => t.GetComponent<Image>()).ToArray();
        // After one level done with 3 stars, the first three buttons show the stars, an open level
        // and a locked level.
        Assert.Equal(new[] { "Star3", "LevelOpen", "LevelLocked" }, buttons.Take(3).Select(b => b.sprite.name));
        Assert.Equal("1", buttons[0].transform.GetChild(0).GetComponent<Text>().text);
        string Page() => menu.PageNumObj.Cast<Transform>().Single(t => t.GetComponent<Image>().sprite.name == "PageOn").name;
        Assert.Equal("Page1", Page());
        Run("frames 10");
        // Ten frames after opening, the backdrop has faded to an alpha of 0.5.
        Assert.Equal(0.5f, menu.FuzzyBackImg.color.a, 3);

        // At eight per page, page 10's last button is level (10 - 1) × 8 + 8 = 80. NextPage wraps
        // from 10 back to 1, and FrontPage on page 1 stays on page 1.
        for (int i = 0; i < 9; i++) Run("click NextPage");
        Assert.Equal("Page10", Page());
        Assert.Equal("80", buttons[7].transform.GetChild(0).GetComponent<Text>().text);
        Run("click NextPage");
        Assert.Equal("Page1", Page());
        Run("click FrontPage");
        Assert.Equal("Page1", Page());
    }

    [Fact]
    public void LevelButtonRefusesALockedLevelAndPlaysAnOpenOne()
    {
        Saved().LevelComplete(1);
        OpenMenu();
        Run("click ShowLevelPanel");
        Engine.Started.Clear();
        // The locked button changes no scene and only plays errAudio.
        Run("click SelectLevelByBtn 2", "frames 1");
        Assert.Equal(1, Engine.Scene);
        Assert.Equal(new[] { "sound errAudio" }, Engine.Started);
        Run("click SelectLevelByBtn 1", "frames 1");
        Assert.Equal(2, Engine.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelSelect"));
    }

    [Fact]
    public void StorePanelOpensAndClosesWithTheBackdrop()
    {
        OpenMenu();
        Run("click ShowStorelPanel");
        Assert.True(menu.StorePanel.activeSelf && menu.FuzzyBackImg.gameObject.activeSelf);
        // After the panel closes, the backdrop is still up 10 frames later and gone by 25 frames.
        Run("frames 25", "click ClosePanel 1");
        Assert.False(menu.StorePanel.activeSelf);
        Run("frames 10");
        Assert.True(menu.FuzzyBackImg.gameObject.activeSelf);
        Run("frames 15");
        Assert.False(menu.FuzzyBackImg.gameObject.activeSelf);
    }

    [Fact]
    public void UpgradeSpendsTheCostAndRefusesWithoutCoinsOrOnALockedGun()
    {
        OpenMenu();
        Run("click ShowUpPanel");
        // A fresh save has 1000 coins, so the first upgrade costs exactly everything: the score
        // drops to 0, the gun goes to state 2 and the next cost of 2000 is shown in red.
        Assert.Equal("1000/1000", menu.CostText.text);
        Assert.Equal(Color.white, menu.CostText.color);
        Assert.DoesNotContain(menu.Up_points, p => p.enabled);

        Run("click UpgradeGun");
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Assert.Equal(2, Saved().CheckGunState(0));
        Assert.Equal("2000/0", menu.CostText.text);
        Assert.Equal(Color.red, menu.CostText.color);
        Assert.True(menu.Up_points[0].enabled);

        Engine.Started.Clear();
        // A refused upgrade plays the coin animation and then errAudio, and the gun state does not
        // change.
        Run("click UpgradeGun");
        Assert.Equal(new[] { "animation Coin CoinNotEnough", "sound errAudio" }, Engine.Started);
        Assert.Equal(2, Saved().CheckGunState(0));

        Run("click ShowNextGunUp");
        Assert.Equal("GunPict2", menu.GunImg.sprite.name);
        Assert.Equal("Locked！", menu.CostText.text);
        Assert.True(menu.Up_Lock.enabled);
        Run("click UpgradeGun");
        Assert.True(menu.Lock_Ani.IsPlaying("GunLocket"));

        // Two steps back from gun 1 wrap around to the last gun, GunPict5.
        Run("click ShowFrontGunUp", "click ShowFrontGunUp");
        Assert.Equal("GunPict5", menu.GunImg.sprite.name);
        Assert.Equal("Locked！", menu.CostText.text);
        // Unlocking gun 4 and levelling it four times brings it to state 5, the top state, so
        // ShowUp shows Highest！ with every point lit.
        Saved().UnlockGun(4);
        for (int i = 0; i < 4; i++) Saved().LevelUpGun(4);
        Run("click ShowUp");
        Assert.Equal("Highest！", menu.CostText.text);
        Assert.All(menu.Up_points, p => Assert.True(p.enabled));
    }
}
