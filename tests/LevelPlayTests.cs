/*
 * Drives a level with scripted input and checks the state the game shows afterwards: how many
 * monsters have spawned, how monsters move, how the hero moves and animates, the forces recorded
 * on the hero's Rigidbody, bullets, score, panels and saved PlayerPrefs. Each test starts with
 * PlayLevel or StartLevel, and most then call Quiet. Input is given to Run as command strings such
 * as touch, release, frames, wait and click, and the asserts treat a touch as held until a later
 * release. Sounds and scene loads are read back from Engine.Started, Engine.Scene and printed.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// A level played through the host's level scene: spawning, monsters, moving, shooting, reloading,
// jumping, pause, back, music, game over and the camera.
public class LevelPlayTests : LevelTest
{
    /// <summary>
    /// The slider's maximum minus the count still to come gives how many monsters have spawned so
    /// far.
    /// </summary>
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
        // Half a second before the 25th second, the total already holds 25 steps at the first
        // rate, compared to 3 decimal places.
        Run("wait 24.5");
        Assert.Equal(25 * data.AliveSpeed_1, Added(), 3);
        // ifAllowSuper turns on between 29.5 s and 30.5 s after the start, so these two waits
        // bracket that moment.
        Run("wait 5");
        Assert.False(data.ifAllowSuper);
        Run("wait 1");
        Assert.True(data.ifAllowSuper);
        Run("wait 4");
        Assert.Equal(25 * data.AliveSpeed_1 + 10 * data.AliveSpeed_2, Added(), 3);
        Run("wait 15");
        Assert.Equal(25 * data.AliveSpeed_1 + 10 * data.AliveSpeed_2 + 15 * data.AliveSpeed_3, Added(), 3);
        // Eighteen more seconds add nothing, so spawning has stopped once the three cycles are
        // done.
        Run("wait 18");
        Assert.Equal(25 * data.AliveSpeed_1 + 10 * data.AliveSpeed_2 + 15 * data.AliveSpeed_3, Added(), 3);
        Assert.Equal(Spawned(), gc.Time_Slider.value);
        Assert.Equal(Find<Player>().playerSave.Score.ToString(), gc.ScoreText.text);

        // With a single spawn point and AliveIncre at 1, the next spawn is due at once and must
        // appear at that point.
        Find<Player>().transform.position = Vector3.zero;
        var near = new Vector3(5, 0, 5);
        data.BornPosList = new ArrayList { near };
        data.AliveIncre = 1;
        Run("wait 1");
        var effects = data.ReliveEffObj.Cast<Transform>().Select(t => t.GetComponent<ParticleSystem>());
        // Positions are compared as printed text, so they only need to agree to the precision that
        // ToString shows.
        Assert.Contains(effects, e => e.isPlaying && e.transform.position.ToString() == near.ToString());
        Assert.Contains(data.AllMonsters, m => m.State && (m.gb.transform.position - near).magnitude < 1);

        // With no monsters left to come, the finish panel replaces the time slider within one
        // second.
        data.AllMonsterCount = 0;
        Run("wait 1");
        Assert.True(Find<GameUI>().MonFinishPanel.activeSelf);
        Assert.False(gc.Time_Slider.gameObject.activeSelf);
    }

    [Fact]
    public void MonsterTurnsToTheHeroWalksRunsAndEachAttackTakesOneHP()
    {
        PlayLevel();
        Quiet();
        // The monster starts 8 units along +z from the hero, and after 2 s its forward must point
        // at the hero to within 3 degrees, measured flat.
        var m = Spawn(0, new Vector3(0, 0, 8), 0);
        Run("wait 2");
        Vector3 toHero = role.transform.position - m.gb.transform.position;
        toHero.y = 0;
        Assert.InRange(Vector3.Angle(m.gb.transform.forward, toHero), 0, 3);
        var seen = new System.Collections.Generic.List<int>();
        // Records the monster's actionNum on each frame, for up to 900 frames, and stops at the
        // first hit on the hero.
        for (int f = 0; f < 900 && role.HP == 100; f++)
        {
            Host.Frames(1);
            seen.Add(m.actionNum);
        }
        // Distinct keeps the order of first appearance, so the action numbers must first show up
        // in the order 0, 1, 2, 5.
        Assert.Equal(new[] { 0, 1, 2, 5 }, seen.Distinct().Take(4));
        Assert.Equal(99, role.HP);
        Assert.Equal(99, role.HP_Slider.value);
    }

    [Fact]
    public void MonsterTurnsAwayFromASideObstacleAndStepsOnlyOntoLowGround()
    {
        PlayLevel();
        Quiet();
        var m = Spawn(0, new Vector3(0, 0, -8), 0);
        // A thin block just beside the first monster's path, which should make that monster turn
        // away as it walks.
        Block(new Vector3(-0.6f, 0.5f, -7.5f), new Vector3(0.2f, 1, 3));
        var low = Spawn(1, new Vector3(8, 0, 0), 270);
        Block(new Vector3(8, 0.5f, 0), new Vector3(2, 1, 2));
        var high = Spawn(2, new Vector3(-8, 0, 0), 90);
        Block(new Vector3(-8, 0.75f, 0), new Vector3(2, 1.5f, 2));
        float turned = 0;
        // Keeps the largest yaw below 180 seen over 24 frames and counts any yaw of 180 or more as
        // 0, so only a turn toward positive yaw counts.
        for (int f = 0; f < 24; f++)
        {
            Host.Frames(1);
            float yaw = m.gb.transform.eulerAngles.y;
            turned = System.Math.Max(turned, yaw < 180 ? yaw : 0);
        }
        Assert.True(turned > 8, "turned " + turned);
        // The low block is 1 tall and stands on the ground, so its top is at 1 and the monster is
        // expected to stand 0.1 above it. The block that is 1.5 tall is not climbed, and that
        // monster stays at 0.
        Assert.Equal(1.1f, low.gb.transform.position.y, 3);
        Assert.Equal(0f, high.gb.transform.position.y, 3);
    }

    [Fact]
    public void FewMonstersLeftAreCountedAndPointedAtAndAFallenHeroIsPutBack()
    {
        PlayLevel();
        Quiet();
        Spawn(0, new Vector3(10, 0, 0), 270);
        Spawn(1, new Vector3(0, 0, -12), 0);
        data.AllMonsterCount = 0;
        // With no monsters left to spawn, the two living ones are counted on screen and the hero's
        // arrow is shown and turned to yaw 270.
        Run("wait 1.5");
        Assert.Equal("Left: 2", gameUI.LeftText.text);
        Assert.True(role.Arrow.gameObject.activeSelf);
        Assert.Equal(270, role.Arrow.eulerAngles.y, 0);

        // A hero dropped below the ground is put back at the same x and z with y 0.1, within 0.4
        // s.
        role.transform.position = new Vector3(1, -1, 2);
        Run("wait 0.4");
        Assert.Equal(new Vector3(1, 0.1f, 2), role.transform.position);
    }

    [Fact]
    public void LeftStickWalksFasterTowardItsEdgeRightStickTurnsAndIdleFidgets()
    {
        PlayLevel();
        Quiet();
        Run("touch 150 210", "frames 60");
        // The expected value has 59 frames of movement at 0.75 of 0.05 per frame, so the first of
        // the 60 frames does not move: 59 × 0.75 × 0.05 = 2.2125.
        Assert.Equal(59 * 0.75f * 0.05f, role.transform.position.z, 2);
        Assert.True(role.role_ani.IsPlaying("walk"));
        float z = role.transform.position.z;
        Run("touch 150 270", "frames 60");
        // Moving the stick further out: one frame still goes at the old 0.75 speed and 59 frames
        // go at the full speed, 0.0375 + 2.95 = 2.9875.
        Assert.Equal(0.75f * 0.05f + 59 * 0.05f, role.transform.position.z - z, 2);
        // A second touch on the right side while the left stick is held switches the animation to
        // attack.
        Run("touch 150 270 1130 150", "frames 2");
        Assert.True(role.role_ani.IsPlaying("attack"));

        Run("release", "frames 2", "touch 1230 150", "frames 2");
        // Touching on the right with the left stick released turns the hero to yaw 40 and plays
        // stayAttack.
        Assert.Equal(40, role.transform.eulerAngles.y, 2);
        Assert.True(role.role_ani.IsPlaying("stayAttack"));
        Run("release", "frames 2", "touch 1130 225", "frames 2");
        // This touch tilts the gun point to 352.5, which is 7.5 degrees below level on Unity's
        // 0–360 scale.
        Assert.Equal(352.5f, role.gunPoint.eulerAngles.x, 2);
        Run("release", "frames 2", "touch 640 500", "frames 2");
        Assert.True(role.ifPointDown && role.role_ani.IsPlaying("stayAttack"));

        Run("release", "frames 2");
        Assert.True(role.role_ani.IsPlaying("stay"));
        var body = role.GetComponent<Rigidbody>();
        // Forces is cleared so that only forces added while the hero stands idle are counted.
        body.Forces.Clear();
        // Standing still cycles about every 5 s through look, turn_1 and turn_2, and in those 15 s
        // exactly one upward push of 100 is recorded.
        Run("wait 5.1");
        Assert.True(role.role_ani.IsPlaying("look"));
        Run("wait 5");
        Assert.True(role.role_ani.IsPlaying("turn_1"));
        Run("wait 5");
        Assert.True(role.role_ani.IsPlaying("turn_2"));
        Assert.Equal(new[] { new Vector3(0, 100, 0) }, body.Forces);
    }

    [Fact]
    public void AutoJumpForceGrowsWithTheStepAheadAndALowWallIsVaultedOnlyForward()
    {
        PlayLevel();
        Quiet();
        var body = role.GetComponent<Rigidbody>();
        Vector3[] Step(float height, int layer, string stick)
        {
            // Places a block of the given height and layer at the gun point's x and z, then pushes
            // the stick for 2 frames and returns the forces added, hiding the block again so it
            // does not get in the way of the next call.
            Vector3 at = role.gunPoint.position;
            var block = Block(new Vector3(at.x, height / 2, at.z), new Vector3(1, height, 1), layer);
            body.Forces.Clear();
            Run("wait 1.1", "touch " + stick, "frames 2", "release");
            block.SetActive(false);
            return body.Forces.ToArray();
        }
        // The auto-jump force grows with the height of the block: 0.2 gives 100, 0.5 gives 210,
        // 0.8 gives 260 and 1.1 gives 300, while a block 1.3 tall gives no jump.
        Assert.Equal(new[] { new Vector3(0, 100, 0) }, Step(0.2f, 0, "150 270"));
        Assert.Equal(new[] { new Vector3(0, 210, 0) }, Step(0.5f, 0, "150 270"));
        Assert.Equal(new[] { new Vector3(0, 260, 0) }, Step(0.8f, 0, "150 270"));
        Assert.Equal(new[] { new Vector3(0, 300, 0) }, Step(1.1f, 0, "150 270"));
        Assert.Empty(Step(1.3f, 0, "150 270"));
        // On the wall layer a 0.2 block adds an upward push and a +z push of 150 each, but only
        // with the stick point that moved the hero along +z in the walking test.
        Assert.Equal(new[] { new Vector3(0, 150, 0), new Vector3(0, 0, 150) }, Step(0.2f, Scenes.WallLayer, "150 270"));
        Assert.Empty(Step(0.2f, Scenes.WallLayer, "150 30"));
    }

    [Fact]
    public void HeldRightStickShootsTheMonsterAheadKillsScoreAndAccurateFirePays()
    {
        PlayLevel();
        Quiet();
        var m = Target(0, new Vector3(0.15f, 0, 4));
        int hp = m.HP, score = role.playerSave.Score;
        Engine.Started.Clear();
        // Seven frames of held fire spend one bullet out of 180 and take 40 HP from the monster
        // just ahead.
        Run("touch 1130 150", "frames 7");
        Assert.Equal(179, role.currBullet);
        Assert.Equal("179", role.BulletText.text);
        Assert.Equal(hp - 40, m.HP);
        while (m.actionNum != 4) Run("frames 1");
        Assert.Equal(score + 1, role.playerSave.Score);
        Assert.Contains(Engine.Started, s => s.StartsWith("sound MonsterDie"));

        // A super monster with 30 HP dies within 6 frames and pays 30 more, so the score goes from
        // +1 to +31, and the prop image shows 30.
        var super = Target(1, new Vector3(0.15f, 0, 4));
        super.ifSuper = true;
        super.HP = 30;
        Run("frames 6");
        Assert.Equal(4, super.actionNum);
        Assert.Equal(score + 31, role.playerSave.Score);
        Assert.True(gameUI.GetPropImg.gameObject.activeSelf);
        Assert.Equal("30", gameUI.GetPropCount.text);

        // Only one shot of 40 lands on a target that has exactly 40 HP, and it pays one point.
        var exact = Target(3, new Vector3(0.15f, 0, 3.5f));
        exact.HP = 40;
        while (exact.HP == 40) Run("frames 1");
        Assert.Equal(4, exact.actionNum);
        Assert.Equal(score + 32, role.playerSave.Score);

        // long accurate fire on one that does not fall
        var tough = Target(2, new Vector3(0.15f, 0, 3));
        tough.ifSuper = true;
        tough.HP = 1000000;
        score = role.playerSave.Score;
        // About 5 s of steady hits on a target that never dies must set off CrazyTimes, and the
        // bonus must lie between 10 and 15 for each time.
        Run("wait 1.1", "frames " + 5 * 62);
        Assert.True(role.CrazyTimes > 0);
        Assert.InRange(role.playerSave.Score - score, 10, 15 * role.CrazyTimes);
    }

    [Fact]
    public void TouchedPointIsShotAtAndTheHeroFacesIt()
    {
        PlayLevel();
        Quiet();
        var m = Target(0, new Vector3(3, 0, 4));
        int hp = m.HP;
        // Touching the screen point 0.6 above the monster shoots there, turns off CamFollow and
        // turns the hero to within 10 degrees of the monster.
        Run("touch " + ScreenPoint(m.gb.transform.position + new Vector3(0, 0.6f, 0)), "frames 7");
        Assert.Equal(hp - 40, m.HP);
        Assert.False(role.CamFollow.enabled);
        Assert.InRange(Vector3.Angle(role.transform.forward, m.gb.transform.position - role.transform.position), 0, 10);
    }

    [Fact]
    public void EmptyBorrowedGunChangesBackAndEmptyOwnGunClicks()
    {
        PlayLevel();
        Quiet();
        // Switching to gun 2 blocks firing at first, and after 1.1 s firing is allowed with that
        // gun shown.
        role.ExGunInGame(false, 2);
        Run("wait 1.1");
        Assert.True(role.ifAllowFire && role.ifUseLockedGun && role.Gun[2].activeSelf);
        // With one bullet left and fire held, the borrowed gun runs dry, and the hero goes back to
        // gun 0 with 180 bullets and firing blocked again until another 1.1 s has passed.
        role.currBullet = 1;
        Run("touch 1130 150", "frames 16");
        Assert.False(role.ifUseLockedGun || role.ifAllowFire);
        Assert.True(role.Gun[0].activeSelf && gameUI.ExGunAni.isPlaying);
        Assert.Equal(180, role.currBullet);
        Run("wait 1.1");
        Assert.True(role.ifAllowFire);

        // Fire is still held from the earlier touch, so with no bullets left each try plays
        // NoBulletAudio and the count stays at 0.
        role.currBullet = 0;
        Engine.Started.Clear();
        Run("frames 6");
        Assert.Contains("sound NoBulletAudio", Engine.Started);
        Assert.Equal(0, role.currBullet);
    }

    [Fact]
    public void ReloadRefillsAfterThreeAndAHalfSecondsButNotABorrowedGun()
    {
        PlayLevel();
        Quiet();
        var m = Target(0, new Vector3(0.15f, 0, 4));
        int hp = m.HP;
        role.currBullet = 10;
        // While reloading with fire held, the count reads 0 and no shot reaches the monster; the
        // refill to 180 arrives between 3.4 s and 3.6 s.
        Run("click AddBullet", "touch 1130 150", "wait 3.4");
        Assert.Equal(0, role.currBullet);
        Assert.Equal(hp, m.HP);
        Run("release", "wait 0.2");
        Assert.Equal(180, role.currBullet);
        Assert.Equal("180", role.BulletText.text);

        // With the borrowed gun, AddBullet leaves the count unchanged and plays NoBulletAudio.
        role.ExGunInGame(false, 1);
        int left = role.currBullet;
        Engine.Started.Clear();
        Run("click AddBullet", "wait 4");
        Assert.Equal(left, role.currBullet);
        Assert.Contains("sound NoBulletAudio", Engine.Started);
    }

    [Fact]
    public void JumpPushesUpAndLocksTheButtonForASecond()
    {
        PlayLevel();
        Quiet();
        Run("click Jump");
        // The last force recorded is the jump's upward 270, and the button stays locked for more
        // than 1.1 s and less than 1.3 s.
        Assert.Equal(new Vector3(0, 270, 0), role.GetComponent<Rigidbody>().Forces.Last());
        Assert.True(role.role_ani.IsPlaying("jump"));
        Assert.False(role.JumpBtn.interactable);
        Run("wait 1.1");
        Assert.False(role.JumpBtn.interactable);
        Run("wait 0.2");
        Assert.True(role.JumpBtn.interactable);
    }

    [Fact]
    public void PauseStopsPlayAndItsTimeIsLeftOut()
    {
        PlayLevel();
        // This test does not call Quiet, so the monster walks as soon as play resumes.
        var m = Spawn(0, new Vector3(0, 0, 10));
        float start = gc.GameResult.StartTime;
        Run("click PauseGame");
        Assert.True(gameUI.PausePanel.activeSelf && gameUI.FuzzyBackImg.gameObject.activeSelf);
        Vector3 at = m.gb.transform.position;
        Run("wait 5");
        Assert.Equal(at, m.gb.transform.position);
        Run("click PlayGame", "frames 2");
        Assert.False(gameUI.PausePanel.activeSelf);
        // StartTime is moved 5 s later, so the time spent paused is not counted as play time.
        Assert.Equal(start + 5, gc.GameResult.StartTime, 2);
        Assert.NotEqual(at, m.gb.transform.position);
    }

    [Fact]
    public void BackAndReplayAskFirstAndMusicIsSwitchedAndSaved()
    {
        PlayLevel();
        // Passing true asks before going back (ReturnAlert) and passing false asks before
        // restarting (RestartAlert); a second false confirms the restart.
        Run("click BackOrReplay true");
        Assert.True(gameUI.Alert_Menu.gameObject.activeSelf);
        Assert.Equal("ReturnAlert", gameUI.Alert_Menu.sprite.name);
        Run("click BackOrReplay false", "frames 1");
        Assert.Equal("RestartAlert", gameUI.Alert_Menu.sprite.name);
        Run("click BackOrReplay false", "frames 1");
        Assert.Equal(new[] { "scene 2", "scene 2" }, printed);

        // Confirming the back alert loads scene 1, and LoadLevel_NoAlert with true does the same
        // without asking.
        Run("frames 1", "click BackOrReplay true", "click BackOrReplay true", "frames 1");
        Assert.Equal(1, Engine.Scene);
        Host.Start(2);
        Run("frames 1", "click LoadLevel_NoAlert true", "frames 1");
        Assert.Equal(1, Engine.Scene);

        PlayLevel();
        // Each click toggles the music and stores 0 or 1 under the Music key.
        Run("click BackMusicWork");
        Assert.False(gameUI.BackMusic.isPlaying);
        Assert.Equal("MusicOff", gameUI.Music_Btn.sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Run("click BackMusicWork");
        Assert.True(gameUI.BackMusic.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
    }

    [Fact]
    public void DeathShowsTheResultWithTheAwardOfTheProgress()
    {
        PlayLevel();
        Quiet();
        // With 1 HP and a monster 1.5 ahead, the hero dies within 4 s and the result shows 20. The
        // saved score is the starting 1000 plus 20.
        role.HP = 1;
        Spawn(0, new Vector3(0.15f, 0, 1.5f));
        Run("wait 4");
        Assert.Equal(0, role.HP);
        Assert.True(gc.GameResult.gameObject.activeSelf);
        Assert.Equal("20", gc.GameResult.Num_1.text);
        Assert.False(gc.GameResult.Award_2.gameObject.activeSelf);
        Assert.Equal(1020, PlayerPrefs.GetInt("Score"));

        PlayLevel();
        Quiet();
        var save = role.playerSave;
        int props = Enumerable.Range(0, 4).Sum(save.GetPropCount);
        // Setting the monster count to 5 shows a result of 100, both awards and 2 to 4 more props,
        // and the score saved from the first death carries over: 1020 + 100 = 1120.
        data.AllMonsterCount = 5;
        role.HP = 1;
        Spawn(0, new Vector3(0.15f, 0, 1.5f));
        Run("wait 4");
        Assert.Equal("100", gc.GameResult.Num_1.text);
        Assert.True(gc.GameResult.Award_2.gameObject.activeSelf && gc.GameResult.Award_3.gameObject.activeSelf);
        Assert.InRange(Enumerable.Range(0, 4).Sum(save.GetPropCount) - props, 2, 4);
        Assert.Equal(1120, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void CameraFollowsBehindTheHeroAtItsDistanceAndHeight()
    {
        PlayLevel();
        Quiet();
        // Turns the hero to yaw 40, walks for 2 s and settles for 2 s; the camera must then be
        // within 0.05 of a point 4 behind along yaw 40 and 2.5 up.
        Run("touch 1230 150", "frames 2", "release", "touch 150 270", "wait 2", "release", "wait 2");
        Vector3 expected = role.transform.position - Quaternion.Euler(0, 40, 0) * Vector3.forward * 4 + new Vector3(0, 2.5f, 0);
        Assert.InRange((Camera.main.transform.position - expected).magnitude, 0, 0.05f);
    }
}
