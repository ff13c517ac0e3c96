/*
 * Plays levels to check the props, the bonus boxes, the end of a level and the tutorial. Prop
 * counts and button texts are checked against the fresh-save count of 15. Finish and OpenLevels
 * set up the end of a level and the unlocked levels, and Ahead with KillThreeAhead feeds the
 * tutorial one monster at a time. Results are read from GameControl, the hero, GameResult and
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Props, the level's end and the tutorial, through the host's level scene.
public class PropsAndEndTests : LevelTest
{
    void Walk(string stick, int frames) => Run("touch " + stick, "frames " + frames, "release", "frames 1");

    [Fact]
    public void BonusBoxesShowInTheSecondCycleNearTheHeroAndGiveWhatTheyHold()
    {
        PlayLevel();
        Quiet();
        // the path took 3.9 s; step 30 of the second cycle comes at 98 s
        Run("wait 94");
        // All the boxes show up between 94 s and 95 s and turn on each frame.
        Assert.DoesNotContain(data.PropBoxes, b => b.gameObject.activeSelf);
        Run("wait 1");
        Assert.All(data.PropBoxes, b => Assert.True(b.gameObject.activeSelf && b.IfEnable));
        Quaternion turn = data.PropBoxes[0].transform.rotation;
        Run("frames 1");
        Assert.NotEqual(turn, data.PropBoxes[0].transform.rotation);

        role.HP = 90;
        // Walking into box 1 brings 90 HP up to 100. Box 0 gives a borrowed gun with a full
        // magazine.
        Walk("65 235", 60);
        Assert.False(data.PropBoxes[1].gameObject.activeSelf);
        Assert.Equal(100, role.HP);
        Walk("270 150", 86);
        Assert.False(data.PropBoxes[0].gameObject.activeSelf);
        Assert.True(role.ifUseLockedGun && role.currBullet == role.BulletCount);
        var save = role.playerSave;
        int props = Enumerable.Range(0, 4).Sum(save.GetPropCount), score = save.Score;
        // The button texts are cleared so the asserts can see them written again when box 2 is
        // picked up.
        foreach (var t in role.helpBtnText) t.text = "";
        Walk("150 30", 86);
        Assert.False(data.PropBoxes[2].gameObject.activeSelf);
        Assert.True(gameUI.GetPropImg.gameObject.activeSelf);
        // Box 2 gives either one prop or at least 10 coins, and its image hides after 1 s.
        Assert.True(Enumerable.Range(0, 4).Sum(save.GetPropCount) == props + 1 || save.Score - score >= 10);
        Run("wait 1");
        Assert.False(gameUI.GetPropImg.gameObject.activeSelf);
        Assert.Equal(save.GetPropCount(0).ToString(), role.helpBtnText[0].text);

        // Box 3 is never touched and is gone 16 s later.
        Run("wait 16");
        Assert.False(data.PropBoxes[3].gameObject.activeSelf);
    }

    string Ground(float x, float z) => ScreenPoint(new Vector3(x, 0, z));

    [Fact]
    public void RocketsLockOnTheGroundFlyFromTheCameraAndBurstOnMonstersNearby()
    {
        PlayLevel();
        Quiet();
        var near = Target(0, new Vector3(3, 0, 6));
        var far = Target(1, new Vector3(-7, 0, 10));
        int score = role.playerSave.Score;
        // Using a rocket takes one from 15 and stops play while two ground points are aimed.
        Run("click UseRocket");
        Assert.Equal("14", role.helpBtnText[0].text);
        Assert.False(gc.ifPlay || role.ifPlay);
        Run("touch " + Ground(3, 5), "frames 2", "release", "frames 2", "touch " + Ground(-3, 6), "frames 2", "release", "frames 2");
        Assert.True(gc.ifSetRocketAim);
        Run("wait 15");
        Assert.True(gc.ifPlay && gc.ifRocketing);
        Run("wait 3");
        Assert.False(gc.ifRocketing);
        // After 15 s of aiming time and 3 s of flight, only the monster near an aimed point is
        // hit, for one point; the one at (-7,10) keeps more than 100 HP.
        Assert.Equal(3, near.actionNum);
        Assert.Equal(score + 1, role.playerSave.Score);
        Assert.True(far.actionNum < 3 && far.HP > 100);

        Engine.Started.Clear();
        // Clicking twice cancels without spending, so 14 stay and play resumes.
        Run("click UseRocket", "click UseRocket");
        Assert.Equal("14", role.helpBtnText[0].text);
        Assert.Equal(14, role.playerSave.GetPropCount(0));
        Assert.True(gc.ifPlay);
        Assert.Contains("sound getBox_audio", Engine.Started);
        // While a turret is being placed, UseRocket is refused with error_audio.
        Run("click UseJustin", "click UseRocket");
        Assert.Contains("sound error_audio", Engine.Started);
        Run("click UseJustin");
        while (role.playerSave.UseProp(0) >= 0) { }
        Engine.Started.Clear();
        Run("click UseRocket");
        Assert.Equal(new[] { "sound error_audio" }, Engine.Started);
    }

    [Fact]
    public void SuperRocketsAddThreeSlotsOnceUnlocked()
    {
        var save = new PlayerSave();
        save.GetPlayerData();
        save.UnlockRocket();
        PlayLevel();
        Run("click UseRocket");
        Assert.True(gc.RocketsObj.GetChild(7).gameObject.activeSelf);
        Assert.Equal("AimSuperReady", gc.RocketPanelObj.GetChild(7).GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void TurretIsSetOnTheGroundAndFiresUntilItsBulletsAreSpent()
    {
        PlayLevel();
        Quiet();
        var m = Target(0, new Vector3(2, 0, 5));
        // HP equal to the turret's Damage means that one hit kills.
        m.HP = gc.Justins[0].Damage;
        int score = role.playerSave.Score;
        Run("click UseJustin");
        Assert.Equal("14", role.helpBtnText[1].text);
        // The turret follows the touch on the ground and starts working when the touch is
        // released.
        Run("touch " + Ground(1, 2), "frames 2");
        var turret = gc.Justins[0];
        Assert.True(turret.JustinObj.activeSelf);
        Assert.Equal(new Vector3(1, 0, 2).ToString(), turret.transform.position.ToString());
        Run("release", "frames 2");
        Assert.True(turret.ifEnable && gc.ifPlay);
        Run("wait 2");
        Assert.Equal(4, m.actionNum);
        Assert.Equal(score + 1, role.playerSave.Score);

        var tough = Target(1, new Vector3(2, 0, 5));
        tough.HP = 1000000;
        // With 3 bullets set, the turret spends them within 1 s on a target that does not fall,
        // then switches off and hides.
        turret.Bullet = 3;
        Run("wait 1");
        Assert.Equal(0, turret.Bullet);
        Assert.False(turret.ifEnable || turret.JustinObj.activeSelf);

        // A second click cancels placing, so the count stays at 14.
        Run("click UseJustin", "click UseJustin");
        Assert.Equal("14", role.helpBtnText[1].text);
        Assert.False(gc.ifSetJustin);
        // With none left, the click plays ShowJstFull, which is hidden again after 1.1 s.
        while (role.playerSave.UseProp(1) >= 0) { }
        Run("click UseJustin");
        Assert.True(gc.JustinFullAni.IsPlaying("ShowJstFull"));
        Run("wait 1.1");
        Assert.False(gc.JustinFullAni.gameObject.activeSelf);
    }

    [Fact]
    public void PlaneFollowsAMonsterNearTheHeroFiresFromBothGunsAndLeavesWhenEmpty()
    {
        PlayLevel();
        Quiet();
        var m = Target(0, new Vector3(2, 0, 3));
        m.ifSuper = true;
        m.HP = 1000000;
        var plane = gc.Airplane;
        Run("click UsePlane");
        Assert.Equal("14", role.helpBtnText[2].text);
        Assert.True(plane.gameObject.activeSelf && plane.Ani.IsPlaying("AirFly"));
        // The plane follows the super monster and stays within 5 of it, and both fire effects play
        // at some point within 30 frames.
        Assert.Same(m.gb.transform, plane.smoothFollow.target);
        Run("wait 2");
        Assert.InRange((plane.transform.position - m.gb.transform.position).magnitude, 0, 5);
        bool left = false, right = false;
        for (int f = 0; f < 30; f++)
        {
            Run("frames 1");
            left |= plane.FireEffect_1.isPlaying;
            right |= plane.FireEffect_2.isPlaying;
        }
        Assert.True(left && right);
        Assert.True(m.HP < 1000000);

        var tough = Target(1, new Vector3(-2, 0, 3));
        tough.ifSuper = true;
        tough.HP = 1000000;
        int score = role.playerSave.Score;
        // A kill by the plane of a super monster pays 30. Once its bullets run out within 25 s,
        // the plane is disabled, hidden and left above a height of 10.
        m.HP = plane.Damage;
        while (m.HP > 0) Run("frames 1");
        Assert.Equal(score + 30, role.playerSave.Score);
        Run("wait 25");
        Assert.Equal(0, plane.Bullet);
        Assert.False(plane.ifEnable || plane.gameObject.activeSelf);
        Assert.True(plane.transform.position.y > 10);
    }

    [Fact]
    public void HealthBoxAddsThirtyUpToAHundredWhileAnyIsLeft()
    {
        PlayLevel();
        role.HP = 50;
        Run("click UseHPbox");
        // Each box adds 30 HP, capped at 100: 50 becomes 80 and then 100, and 15 boxes drop to 13.
        Assert.Equal(80, role.HP);
        Run("click UseHPbox");
        Assert.Equal(100, role.HP);
        Assert.Equal("13", role.helpBtnText[3].text);
        while (role.playerSave.UseProp(3) >= 0) { }
        role.HP = 50;
        Engine.Started.Clear();
        // With no boxes left, HP stays at 50 and only error_audio plays.
        Run("click UseHPbox");
        Assert.Equal(50, role.HP);
        Assert.Equal(new[] { "sound error_audio" }, Engine.Started);
    }

    static void OpenLevels(int last)
    {
        var save = new PlayerSave();
        save.GetPlayerData();
        // Completes each level from 0 to last - 1 with one star, so every level up to last is
        // open.
        for (save.LevelSelect = 0; save.LevelSelect < last; save.LevelSelect++) save.LevelComplete(1);
    }

    void Finish()
    {
        Quiet();
        // With no monsters left, 3 s are enough for the result to show.
        data.AllMonsterCount = 0;
        Run("wait 3");
    }

    [Fact]
    public void QuickFinishUnlocksTheLevelsGunAndEarnsThreeStarsKeptOverASlowerOne()
    {
        OpenLevels(2);
        PlayLevel(2);
        float distance = role.CamFollow.distance;
        Finish();
        // At the win the camera distance is halved, and the level's gun is unlocked and shown.
        Assert.Equal(distance / 2, role.CamFollow.distance);
        Assert.Equal(1, role.playerSave.CheckGunState(1));
        Assert.True(gameUI.LockGun.activeSelf && role.Gun[1].activeSelf);
        var result = gc.GameResult;
        Assert.True(result.gameObject.activeSelf && result.ifWin && result.Start_3.activeSelf);
        // A quick finish earns 3 stars and 300, so the score goes from 1000 to 1300. LevelData
        // becomes "1130": two single-star levels, this level's 3 and the next one opened.
        Assert.Equal("300", result.Num_1.text);
        Assert.True(gameUI.Alert_Gun.gameObject.activeSelf);
        Assert.Equal(1300, PlayerPrefs.GetInt("Score"));
        Assert.Equal("1130", PlayerPrefs.GetString("LevelData").Substring(0, 4));

        Run("click PlayNextLevel", "frames 2");
        Assert.Equal(3, PlayerPrefs.GetInt("LevelSelect"));
        Assert.Equal(2, Engine.Scene);

        // Moving StartTime back 320 s makes this run look slow, which earns 2 stars and 200, but
        // the saved '3' is kept. The 30 s paused is not counted as play time.
        PlayLevel(2);
        Quiet();
        Run("click PauseGame", "wait 30", "click PlayGame");
        gc.GameResult.StartTime -= 320;
        Finish();
        Assert.True(gc.GameResult.Start_2.activeSelf && !gc.GameResult.Start_3.activeSelf);
        Assert.Equal("200", gc.GameResult.Num_1.text);
        Assert.Equal('3', PlayerPrefs.GetString("LevelData")[2]);
    }

    [Fact]
    public void FinishingLevelSixUnlocksTheSuperRockets()
    {
        // Level index 5 is the sixth level, and finishing it unlocks the super rockets.
        OpenLevels(5);
        PlayLevel(5);
        Finish();
        Assert.True(role.playerSave.CheckRocketState());
        Assert.Equal("SuperRocket", gameUI.ExGunImg.sprite.name);
    }

    [Fact]
    public void AfterALossTheNextLevelButtonRestartsTheLevel()
    {
        PlayLevel(1);
        Quiet();
        role.HP = 1;
        Spawn(0, new Vector3(0.15f, 0, 1.5f));
        // After a loss, PlayNextLevel reloads scene 2 with LevelSelect still 1.
        Run("wait 4", "click PlayNextLevel", "frames 1");
        Assert.Equal(new[] { "scene 2", "scene 2" }, printed);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelSelect"));
    }

    Vector3 Ahead(float distance)
    {
        // The point at the given distance ahead of the gun point, lowered to the ground.
        Vector3 p = role.gunPoint.position + role.transform.forward * distance;
        return new Vector3(p.x, 0, p.z);
    }

    void KillThreeAhead()
    {
        // Holds fire while three monsters, each with 1 HP, are spawned one at a time in front of
        // the hero, turned to face it. Each monster gets up to 60 frames to die before the next
        // one is spawned.
        Run("touch 1130 150");
        for (int k = 0; k < 3; k++)
        {
            var m = Spawn(k, Ahead(2.5f), role.transform.eulerAngles.y + 180);
            m.HP = 1;
            for (int f = 0; f < 60 && m.actionNum != 4; f++) Run("frames 1");
        }
        Run("release", "frames 25");
    }

    [Fact]
    public void TutorialTakesTheHeroThroughEachStepAndThenStartsTheRound()
    {
        PlayLevel(0);
        Quiet();
        var teach = role.teach;
        string Shown() => teach.TeachAlert.sprite.name;
        Assert.Equal("Teach1", Shown());
        Assert.False(gc.ifPlay);

        // Pushing the left stick in four directions moves the tutorial on to Teach2, and doing the
        // same on the right side moves it on to Teach3 and starts play.
        Run("touch 150 270", "frames 2", "touch 150 30", "frames 2", "touch 270 150", "frames 2", "touch 30 150", "frames 2", "release", "frames 25");
        Assert.Equal("Teach2", Shown());
        Run("touch 1130 270", "frames 2", "touch 1130 30", "frames 2", "touch 1250 150", "frames 2", "touch 1010 150", "frames 2", "release", "frames 25");
        Assert.Equal("Teach3", Shown());
        Assert.True(gc.ifPlay);
        KillThreeAhead();
        Assert.Equal("Teach4", Shown());
        // A short touch of 8 frames and then a longer one of 25 frames move through Teach4 and
        // Teach5. A second set of kills then opens Teach6 with only the rocket button enabled.
        Run("touch 640 500", "frames 8", "release", "frames 2");
        Assert.Equal("Teach5", Shown());
        Run("touch 640 500", "frames 25", "release", "frames 2");
        KillThreeAhead();
        Assert.Equal("Teach6", Shown());
        Assert.True(teach.btn_Rockrt.interactable && !teach.btn_Justin.interactable);

        Run("click UseRocket", "frames 2");
        Assert.Equal("Teach7", Shown());
        // One aimed point, then 15 s and 3 s, finish the rocket step.
        Run("touch " + Ground(0, 4), "frames 2", "release", "wait 15", "wait 3");
        Assert.Equal("Teach8", Shown());
        Run("click UseJustin", "frames 2");
        Assert.Equal("Teach9", Shown());
        Run("touch " + Ground(1, 3), "frames 2", "release", "frames 25");
        Assert.Equal("Teach10", Shown());
        Run("click UsePlane", "frames 25");
        Assert.Equal("Teach11", Shown());

        // Touching ends the tutorial. StartTime is set at the frame of that touch, two frames
        // back, if the host steps 1/60 s per frame.
        Run("touch 640 500", "frames 2", "release");
        Assert.False(teach.gameObject.activeSelf);
        Assert.True(gc.ifPlay);
        Assert.Equal(Time.time - 2 / 60f, gc.GameResult.StartTime, 3);
    }
}
