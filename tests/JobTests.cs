// Each job of the menu and the level, run through the example's scenes and typed commands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor resets what a scene load leaves
/// alone: PlayerPrefs, the time scale, the scripts' static fields and Input's touches. Parallel
/// runs are off for the assembly because every test shares Engine's static lists.
/// </summary>
public class JobTests
{
    static readonly string[] Hud = { "PauseBut", "mapbtn", "controls", "attackbutton", "runbutton", "runslidr", "healthslider" };
    readonly int mark;

    public JobTests()
    {
        PlayerPrefs.SetInt("selectedlevel", 0);
        Time.timeScale = 1;
        playerScript.ready = false;
        playerScript.health = 0;
        joystick.isJoyStickTouched = false;
        Input.touches.Clear();
        // Taken after the resets but before Setup, so Count sees this test's own lines, including
        // the menu's first frame.
        mark = Engine.Logged.Count;
        Program.Setup();
    }

    static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Do(line);
    }

    /// <summary>
    /// The load runs at the end of selectLevel's frame, so the level is built but none of its
    /// scripts has started until the next frame.
    /// </summary>
    static void InLevel() => Do("mainmenuscript.selectLevel 1");
    /// <summary>
    /// Counts exact whole-line matches only.
    /// </summary>
    int Count(string line) => Engine.Logged.Skip(mark).Count(l => l == line);
    /// <summary>
    /// True only for an object that is shown, since Find skips hidden ones.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Unlike Shown, this also finds hidden objects.
    /// </summary>
    static T Get<T>(string name) => Engine.Objects.First(o => o.name == name).GetComponent<T>();
    static Transform Player => Get<Transform>("Player");
    static string Clip => Get<Animation>("Player").clip;
    static bool Radar => Get<RadarSystem>("Player").enabled;
    static bool[] Locks() => Enumerable.Range(2, 4).Select(n => Shown("lock" + n)).ToArray();

    /// <summary>
    /// The banner line comes from the menu frame that Setup runs after mark.
    /// </summary>
    [Fact]
    public void MenuShowsBanner() => Assert.Equal(1, Count("Admob banner shown"));

    [Fact]
    public void PlayThenLevelMode()
    {
        Do("mainmenuscript.play");
        Assert.True(Shown("levelScreen"));
        Assert.False(Shown("playmode"));
        Do("mainmenuscript.levelmode");
        // Both calls play the button sound: two in all.
        Assert.Equal(2, Count("sound button plays"));
        Assert.True(Shown("levels"));
        Assert.False(Shown("levelmodebut") || Shown("freemodebut"));
    }

    [Fact]
    public void FinishedLevelsUnlockInMenu()
    {
        // Two nexts from level 1 reach level 3, home asks for scene 0, and the extra frame starts
        // the menu. The saved progress then hides lock2 and lock3 and leaves lock4 and lock5
        // shown.
        Do("mainmenuscript.selectLevel 1", "mainScript.next", "mainScript.next", "mainScript.home", "frames 1");
        Assert.Equal(new[] { false, false, true, true }, Locks());
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(2, 1)]
    [InlineData(5, 4)]
    public void LocksHiddenUpToSavedLevel(int saved, int hidden)
    {
        PlayerPrefs.SetInt("selectedlevel", saved);
        Do("frames 1");
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i >= hidden), Locks());
    }

    [Fact]
    public void SelectLevelShowsLoadingAndAdThenLoads()
    {
        // One call both shows the loading screen and loads level 2, because the requested load
        // runs at the end of that same frame.
        Do("mainmenuscript.play", "mainmenuscript.selectLevel 2");
        Assert.Equal(1, Count("loading shown"));
        Assert.Equal(1, Count("levelScreen hidden"));
        Assert.Equal(1, Count("Admob interstitial shown"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void StoreLinks()
    {
        Do("mainmenuscript.moreapps", "mainmenuscript.rateus");
        Assert.Equal(2, Count("sound button plays"));
        Assert.Equal(1, Count("open https://play.google.com/store/apps/dev?id=0000000000000000000"));
        Assert.Equal(1, Count("open https://play.google.com/store/apps/details?id=com.example.game"));
    }

    [Fact]
    public void IdleAndScreenshots()
    {
        // Each key event runs its own frame; the two presses of f give captures numbered 0 and 1.
        Do("down f", "up f", "down f");
        Assert.Equal("idle", Get<Animation>("Venom").clip);
        Assert.Equal(1, Count("screenshot image0.png at 4x"));
        Assert.Equal(1, Count("screenshot image1.png at 4x"));
        Assert.Equal(0.02f, Time.timeScale);
    }

    [Fact]
    public void PauseAndResume()
    {
        InLevel();
        Do("mainScript.pauseFun");
        Assert.Equal(0, Time.timeScale);
        // No Hud object may be shown.
        Assert.DoesNotContain(Hud, Shown);
        Assert.True(Shown("pauseScreen"));
        Assert.False(Radar);
        float health = Get<Slider>("healthslider").value;
        // At time scale 0 a frame lasts 0.02 × 0 = 0 s, so 50 frames add no time and run no
        // FixedUpdate, and the bar must not move.
        Do("frames 50");
        Assert.Equal(health, Get<Slider>("healthslider").value);
        Do("mainScript.resumeFun");
        // Two interstitials: one from selectLevel, one from resume.
        Assert.Equal(2, Count("Admob interstitial shown"));
        Assert.Equal(1, Time.timeScale);
        Assert.All(Hud, h => Assert.True(Shown(h)));
        Assert.False(Shown("pauseScreen"));
        Assert.True(Radar);
    }

    [Fact]
    public void RestartNextHome()
    {
        PlayerPrefs.SetInt("selectedlevel", 3);
        InLevel();
        // punch makes health 1; restart reloads level 1 and must reset ready and health, statics
        // that outlive a load.
        Do("playerScript.punch", "mainScript.restart");
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(playerScript.ready);
        Assert.Equal(0, playerScript.health);
        // From level 1, next reaches level 2 while the saved 3 stays; two more nexts reach level 4
        // and raise it to 4.
        Do("mainScript.next");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(3, PlayerPrefs.GetInt("selectedlevel"));
        Do("mainScript.next", "mainScript.next");
        Assert.Equal(4, PlayerPrefs.GetInt("selectedlevel"));
        Do("mainScript.home");
        Assert.Equal(0, Application.loadedLevel);
        // Six interstitials: selectLevel, restart, three nexts and home.
        Assert.Equal(6, Count("Admob interstitial shown"));
    }

    [Fact]
    public void MapAndClose()
    {
        InLevel();
        Do("mainScript.map");
        Assert.True(Shown("map") && Shown("mapclosebtn"));
        Assert.DoesNotContain(Hud, Shown);
        Assert.False(Radar);
        Do("mainScript.mapclose");
        Assert.False(Shown("map") || Shown("mapclosebtn"));
        Assert.All(Hud, h => Assert.True(Shown(h)));
        Assert.True(Radar);
    }

    [Fact]
    public void OkClosesObjective()
    {
        InLevel();
        Do("mainScript.pauseFun", "mainScript.ok");
        Assert.False(Shown("objscreen") || Shown("pauseScreen"));
        Assert.All(Hud, h => Assert.True(Shown(h)));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HealthDrainsToFailureShownOnce()
    {
        InLevel();
        Get<Slider>("healthslider").value = 0.01f;
        // 20 frames are 0.4 s: the death clip has started but the failure screen is still hidden.
        // After 100 more frames it is shown, with its sound and the death clip logged once each
        // despite all the frames in between.
        Do("frames 20");
        Assert.Equal("death", Clip);
        Assert.False(Shown("levelfailde"));
        Do("frames 100");
        Assert.True(Shown("levelfailde"));
        Assert.False(Shown("controls") || Shown("runslidr") || Shown("healthslider") || Radar);
        Assert.Equal(1, Count("sound levelfaildsfx plays"));
        Assert.Equal(1, Count("Player plays death"));
    }

    [Fact]
    public void PunchHitsZombiesInReachOnce()
    {
        InLevel();
        // The second punch adds no second sound, clip or hit, yet all seven zombies, far ones
        // included, show hit reaction.
        Do("playerScript.punch", "playerScript.punch");
        Assert.Equal(1, Count("sound pun plays"));
        Assert.Equal(1, Count("Player plays muka"));
        Assert.All(Enumerable.Range(0, 7), i => Assert.Equal("hit reaction", Get<Animation>("zombie" + i).clip));
        Assert.Equal(1, playerScript.health);
        Do("frames 50");
        Assert.Equal("idle", Clip);
        // Zombie 0 stands at z 1.5: from z -0.45 it is 1.95 away and the punch misses, from -0.35
        // it is 1.85 away and hits, so reach ends between those distances.
        Player.position = new Vector3(0, 0, -0.45f);
        Do("playerScript.punch", "frames 50");
        Assert.Equal(1, playerScript.health);
        Player.position = new Vector3(0, 0, -0.35f);
        Do("playerScript.punch");
        Assert.Equal(2, playerScript.health);
    }

    [Fact]
    public void PickupsAndFreeHealth()
    {
        InLevel();
        var health = Get<Slider>("healthslider");
        health.value = 0.5f;
        // energy1 lifts 0.5 to about 0.9, with 0.899 allowed for float rounding; after energy2 the
        // bar reads 1, its top, since Slider clamps there.
        Do("enter energy1");
        Assert.InRange(health.value, 0.899f, 0.9f);
        Assert.True(Shown("energy1particle"));
        Assert.False(Shown("energy1pickup"));
        Do("enter energy2");
        Assert.Equal(1, health.value);
        Assert.True(Shown("energy2particle"));
        Assert.Equal(2, Count("sound energy plays"));
        health.value = 0.2f;
        Do("playerScript.freehealth");
        Assert.Equal(1, health.value);
    }

    [Fact]
    public void CheckpointCompletesLevelASecondLater()
    {
        InLevel();
        Do("enter checkpoint");
        Assert.True(Shown("checkpointparticle"));
        Assert.Equal(1, Count("sound energy plays"));
        Assert.False(Shown("controls") || Shown("runslidr") || Shown("healthslider") || Radar);
        // The wait starts in the contact's frame: 49 frames are 0.98 s, short of the second, and
        // the 50th reaches it.
        Do("frames 49");
        Assert.False(Shown("levelcomp"));
        Do("frames 1");
        Assert.True(Shown("levelcomp"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AmbientSoundsStart()
    {
        InLevel();
        // The level's Start runs on its first frame, so one frame starts each ambient sound once.
        Do("frames 1");
        Assert.Equal(1, Count("sound rain plays"));
        Assert.Equal(1, Count("sound volcano plays"));
    }

    /// <summary>
    /// Gives the touch two frames, then returns the player's z gain over one more: 0.03 per 0.02 s
    /// frame is 1.5 units a second.
    /// </summary>
    float Pace(string touch)
    {
        Do(touch, "frames 2");
        float z = Player.position.z;
        Do("frames 1");
        return Player.position.z - z;
    }

    [Fact]
    public void TouchJoystickWalksTurnsAndReturns()
    {
        InLevel();
        // (120, 170) is viewport (0.15, 0.354), above centre: forward at 0.03 a frame. (120, 118)
        // is 0.246 high, below 0.27: back at 0.015. (165, 144) is x 0.206, right of centre, and
        // turns the player.
        Assert.Equal(0.03f, Pace("touch 120 170"), 4);
        Assert.Equal("walk", Clip);
        Assert.Equal(1, Count("sound walkSound plays"));
        Assert.Equal(-0.015f, Pace("touch 120 118"), 4);
        Do("touch 165 144");
        Assert.True(Player.yaw > 0);
        Do("touch end", "frames 1");
        Assert.Equal(new Vector3(0.15f, 0.3f, 0), Get<Transform>("controls").position);
        Assert.Equal("idle", Clip);
        var at = Player.position;
        // (600, 300) is viewport (0.75, 0.625), outside the stick's box. Neither that touch nor
        // one on the stick during pause may move the player.
        Do("touch 600 300", "frames 5", "touch end", "mainScript.pauseFun", "touch 120 170", "frames 5");
        Assert.Equal(at, Player.position);
    }

    [Fact]
    public void JoystickFollowsItsFingerAmongOthers()
    {
        InLevel();
        // Touches added straight to the list keep the default Began phase. Finger 1 starts at
        // index 1 and, once finger 0 is removed, walks on at 0.03 from index 0, so the stick
        // follows the finger id rather than the index. Finger 1 then lifts without an Ended phase
        // while finger 2 lands off the stick, and the stick must still reset.
        Input.touches.Add(new Touch { position = new Vector2(600, 300), fingerId = 0 });
        Input.touches.Add(new Touch { position = new Vector2(120, 170), fingerId = 1 });
        Do("frames 1");
        Input.touches.RemoveAt(0);
        float z = Player.position.z;
        Do("frames 1");
        Assert.Equal(0.03f, Player.position.z - z, 4);
        Input.touches.Insert(0, new Touch { position = new Vector2(600, 300), fingerId = 2 });
        Input.touches.RemoveAt(1);
        Do("frames 1");
        Assert.Equal("idle", Clip);
        Assert.Equal(new Vector3(0.15f, 0.3f, 0), Get<Transform>("controls").position);
    }

    [Fact]
    public void RunDrainsSliderUntilEmpty()
    {
        InLevel();
        var slider = Get<Slider>("runslidr");
        // The run call's frame plus nine more leave the bar 0.027 below full; the running pace,
        // 0.12 a frame, is four times the walk.
        Do("joystick.run", "frames 9");
        Assert.Equal(0.973f, slider.value, 3);
        Assert.Equal(0.12f, Pace("touch 120 170"), 4);
        Assert.Equal("run", Clip);
        Assert.Equal(1, Count("sound runSound plays"));
        Do("joystick.runup");
        float left = slider.value;
        Do("frames 5");
        Assert.Equal(1, Count("sound runSound stops"));
        // After runup the run sound stops and five frames refill 0.015, which is 0.003 a frame.
        Assert.Equal(left + 0.015f, slider.value, 3);
        // The touch from Pace is still down; 340 frames after the z press, running has ended and
        // the player walks.
        Do("down z", "frames 340");
        Assert.False(Get<joystick>("controls").isrunning);
        Assert.Equal("walk", Clip);
    }

    [Fact]
    public void AttackAndJump()
    {
        InLevel();
        Do("touch 120 170", "joystick.attack", "frames 1");
        Assert.Equal("attack", Clip);
        // The frame after the touch ends precedes the jump. Jump raises the controller centre from
        // the default (0, 1, 0) to (0, 2, 0), and 50 frames, one second, later it is back.
        Do("touch end", "frames 1", "joystick.JumpButtonClickListener");
        Assert.Equal("Jump", Clip);
        Assert.Equal(new Vector3(0, 2, 0), Get<CharacterController>("Player").center);
        Do("frames 50");
        Assert.Equal(new Vector3(0, 1, 0), Get<CharacterController>("Player").center);
    }

    [Fact]
    public void MouseJoystick()
    {
        InLevel();
        // (120, 150) is viewport (0.15, 0.3125), inside the stick; the drag moves the point up to
        // 170.
        Do("mouse down 120 150", "mouse move 120 170", "frames 3");
        Assert.True(Player.position.z > 0);
        Assert.Equal("walk", Clip);
        Do("playerScript.punch", "mouse up");
        Assert.Equal("muka", Clip);
        // A click without a drag leaves the player idle; (600, 300) lies outside the stick and
        // moves nothing.
        Do("frames 50", "mouse down 120 150", "mouse up");
        Assert.Equal("idle", Clip);
        var at = Player.position;
        Do("mouse down 600 300", "frames 3");
        Assert.Equal(at, Player.position);
        // Set by hand so the test can see the jump clear it within 50 frames.
        Get<CharacterMotorC>("Player").inputJump = true;
        Do("joystickmouse.JumpButtonClickListener");
        Assert.Equal("Jump", Clip);
        Do("frames 50");
        Assert.False(Get<CharacterMotorC>("Player").inputJump);
    }
}
