/*
 * Drives the example through the stub host and reads its rules off frame counts at 60 frames a
 * second. The Scene helpers restart everything with Game.Start, spend 600 frames in the menu and
 * then load a scene, so each test begins from the same state for its seed. JobTests check play
 * behaviour end to end, while RuleTests check corners such as diagonal facing, the minute wrap,
 * pausing mid-flicker and two hits in one frame. Assertions read positions, texts and Host.Objects
 * only between whole frames.
 */
using System.Linq;
using PlayerScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: one test at a time, each starting the example afresh (Game.Start resets it).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    // After 10 s in the menu, the game is loaded as the play button does; its first frame has not run yet.
    public static Transform Play(bool shots = true, int seed = 1)
    {
        Load(1, seed);
        // Set before the scene's first frame, so an inactive spawner never gets Start or Update
        // and fires nothing.
        Game.Find("ProjectileSpawner").SetActive(shots);
        return Game.Find("Player").transform;
    }

    public static void Load(int scene, int seed = 1)
    {
        Game.Start(seed);
        Game.Run(600);
        SceneManager.LoadSceneAsync(scene);
        // The load applies at the end of this frame, with Time.time already about 10, since a load
        // never resets the clock.
        Game.Run(1);
    }

    // The game with a single aimed shot, fired at the first frame.
    public static Transform PlayOneShot()
    {
        Transform player = Play();
        // Host.Set writes the field after the scene's Awake has run but before its first Start.
        Host.Set(Game.Find("ProjectileSpawner").GetComponent<ProjectileSpawner>(), "basicAttackSpawnTimer", 100f);
        return player;
    }

    public static void RunUntilHit(Transform player)
    {
        // Runs at most 600 frames (10 s) and stops as soon as lives leave 2; the assert then
        // demands exactly one life lost.
        for (int i = 0; i < 600 && Lives(player) == 2; i++) Game.Run(1);
        Assert.Equal(1, Lives(player));
    }

    public static int Lives(Transform player) => player.GetComponent<PlayerController>().GetPlayerLives();
    /// <summary>
    /// Volley shots hang under their spawn points, so a parentless shot is an aimed one; prefabs
    /// never count, being outside Host.Objects.
    /// </summary>
    public static GameObject[] Aimed() => Game.With<ProjectileMovement>().Where(o => o.transform.parent == null).ToArray();
    public static GameObject[] Named(string name) => Host.Objects.Where(o => o.name == name).ToArray();
    public static string Active() => SceneManager.GetActiveScene().name;
    public static (string, float) LastPlayed(Transform player)
    {
        var (clip, volume) = player.GetComponent<AudioSource>().played.Last();
        return (clip.name, volume);
    }

    public static void AssertAimedAt(Transform shot, Vector3 target)
    {
        // Compares the shot's world-space up with the unit vector toward the target, per axis
        // within 0.001, ignoring z.
        Vector3 heading = shot.rotation * new Vector3(0, 1, 0), to = target - shot.position;
        float length = System.MathF.Sqrt(to.x * to.x + to.y * to.y);
        Assert.Equal(to.x / length, heading.x, 0.001f);
        Assert.Equal(to.y / length, heading.y, 0.001f);
    }

    // Volley n fires first after 4n s, one shot of one type from each of its four points, then every 10 s.
    public static void AssertVolleys()
    {
        Transform[][] points = Enumerable.Range(1, 5).Select(n => Enumerable.Range(0, 4).Select(i => Game.Find($"Pattern{n}Point{i}").transform).ToArray()).ToArray();
        GameObject[] Volley(int n) => Game.With<ProjectileMovement>().Where(s => points[n - 1].Contains(s.transform.parent)).ToArray();
        int frame = 0;
        // Frames are counted from this call, not from the scene's start, and RunTo advances to an
        // absolute count.
        void RunTo(int target)
        {
            Game.Run(target - frame);
            frame = target;
        }
        GameObject[] first = null;
        for (int n = 1; n <= 5; n++)
        {
            // 240n frames is 4n s, and the checks fall 5 frames either side, for example frames
            // 475 and 485 for volley 2.
            RunTo(240 * n - 5);
            Assert.Empty(Volley(n));
            RunTo(240 * n + 5);
            Assert.Equal(4, Volley(n).Length);
            first ??= Volley(1);
        }
        for (int n = 1; n <= 5; n++)
        {
            GameObject[] volley = Volley(n);
            // Order matters: the shots must come in point order 0 to 3, matching the creation
            // order in which With lists objects.
            Assert.Equal(points[n - 1], volley.Select(s => s.transform.parent));
            Assert.Single(volley.Select(s => s.name).Distinct());
            Assert.All(volley, s => Assert.Equal(Game.Degrees(s.transform.parent.rotation), Game.Degrees(s.transform.rotation)));
        }
        // At frame 1205 volley 1 has already fired a second time, 10 s after its first, so every
        // shot now under its points must be a new object.
        Assert.Empty(first.Intersect(Volley(1)));
    }
}

public class JobTests
{
    [Fact]
    public void ArrowKeysMoveThePlayerAtItsSpeedAndTurnItsSprite()
    {
        Transform player = Scene.Play(shots: false), sprite = Game.Find("PlayerSprite").transform;
        Game.Run(60, "right");
        // 60 frames is 1 s starting from x 0, so an x of 7.5 means a speed of 7.5 units a second.
        Assert.Equal(7.5f, player.position.x, 0.01f);
        Assert.Equal(-90, Game.Degrees(sprite.rotation));
        Game.Run(60, "up", "right");
        // Held diagonally, the same speed splits over both axes: 7.5 / √2 ≈ 5.30 each, so x ≈
        // 12.80.
        Assert.Equal(7.5f + 7.5f / System.MathF.Sqrt(2), player.position.x, 0.01f);
        Assert.Equal(7.5f / System.MathF.Sqrt(2), player.position.y, 0.01f);
        Assert.Equal(-45, Game.Degrees(sprite.rotation));
        Game.Run(1);
        // A frame with no keys sets both axes back to 0, and the sprite faces up again.
        Assert.Equal(0, Game.Degrees(sprite.rotation));
    }

    [Fact]
    public void AnAimedShotAppearsOnAnEdgeEveryIntervalFlyingAtThePlayer()
    {
        Transform player = Scene.Play();
        Game.Run(1);
        Transform shot = Assert.Single(Scene.Aimed()).transform;
        Assert.InRange(shot.position.x, -10, 10);
        Assert.Equal(10, System.MathF.Abs(shot.position.y));
        Scene.AssertAimedAt(shot, player.position);
        // Frames 86 (about 1.43 s) and 94 (about 1.57 s) bracket the 1.5 s interval set in
        // Game.Play.
        Game.Run(85);
        Assert.Single(Scene.Aimed());
        Game.Run(8);
        Assert.Equal(2, Scene.Aimed().Length);
    }

    [Fact]
    public void GameVolleysFireFromEveryPointAfterTheirDelayAndRepeat()
    {
        // The player is parked at y 30, out of reach of every shot, so no hit disturbs the counts.
        Scene.PlayOneShot().position = new Vector3(0, 30, 0);
        Scene.AssertVolleys();
    }

    [Fact]
    public void MenuVolleysFireTheSameWayWithNoAimedShots()
    {
        Scene.Load(0);
        Scene.AssertVolleys();
        // The menu spawner gets only what Volleys sets and no basic attack timer, and it must
        // leave no parentless shot.
        Assert.Empty(Scene.Aimed());
    }

    [Fact]
    public void AShotFliesAlongItsHeadingAtItsSpeedAndGoesAfterTenSeconds()
    {
        Transform player = Scene.PlayOneShot();
        Game.Run(1);
        Transform shot = Assert.Single(Scene.Aimed()).transform;
        player.position = new Vector3(50, 50, 0);
        Vector3 from = shot.position, heading = shot.rotation * new Vector3(0, 1, 0);
        // The speed is known from the prefab name: 4 for Shot and 6 for FastShot, as Game.Shot
        // sets them.
        float speed = shot.gameObject.name == "FastShot(Clone)" ? 6 : 4;
        Game.Run(60);
        Assert.Equal(from.x + heading.x * speed, shot.position.x, 0.01f);
        Assert.Equal(from.y + heading.y * speed, shot.position.y, 0.01f);
        // The shot is 595 frames (9.92 s) old here and 605 frames (10.08 s) old after the next
        // run, which brackets ten seconds.
        Game.Run(535);
        Assert.Contains(shot.gameObject, Host.Objects);
        Game.Run(10);
        Assert.DoesNotContain(shot.gameObject, Host.Objects);
    }

    [Fact]
    public void AHitCostsALifeWithSoundBloodAndAFlicker()
    {
        Transform player = Scene.PlayOneShot();
        Game.Run(1);
        GameObject shot = Assert.Single(Scene.Aimed());
        Scene.RunUntilHit(player);
        player.position = new Vector3(0, 30, 0);
        Assert.DoesNotContain(shot, Host.Objects);
        Assert.False(Game.Find("Life3").activeSelf);
        Assert.True(Game.Find("Life2").activeSelf);
        Assert.Equal(("Death", 1f), Scene.LastPlayed(player));
        Assert.Single(Scene.Named("BloodSplatter(Clone)"));
        Assert.Single(Host.Objects, o => o.name.StartsWith("BloodDecal"));
        SpriteRenderer sprite = Game.Find("PlayerSprite").GetComponent<SpriteRenderer>();
        Game.Run(4);
        // Six samples 9 frames (0.15 s) apart, the first 4 frames after the hit, must read off,
        // on, off, on, off, on.
        bool[] shown = Enumerable.Range(0, 6).Select(_ => { bool on = sprite.enabled; Game.Run(9); return on; }).ToArray();
        Assert.Equal(new[] { false, true, false, true, false, true }, shown);
        // About 3.2 s after the hit (4 + 54 + 135 frames), the splatter is gone while the decal
        // stays.
        Game.Run(135);
        Assert.Empty(Scene.Named("BloodSplatter(Clone)"));
        Assert.Single(Host.Objects, o => o.name.StartsWith("BloodDecal"));
    }

    [Fact]
    public void PickupsAppearAtOnceThenEveryTenSecondsAndGoAfterFifteen()
    {
        Scene.Play(shots: false).position = new Vector3(0, 30, 0);
        Game.Run(1);
        GameObject first = Assert.Single(Game.With<HealthIncrease>());
        Assert.InRange(first.transform.position.x, -3, 3);
        Assert.InRange(first.transform.position.y, -3, 3);
        // Frames 595 and 605 bracket 10 s, and 905 frames (15.08 s) is past the first pickup's
        // fifteen seconds.
        Game.Run(594);
        Assert.Single(Game.With<HealthIncrease>());
        Game.Run(10);
        Assert.Equal(2, Game.With<HealthIncrease>().Length);
        Game.Run(300);
        Assert.NotSame(first, Assert.Single(Game.With<HealthIncrease>()));
    }

    [Fact]
    public void APickupGivesBackALife()
    {
        Transform player = Scene.PlayOneShot();
        Scene.RunUntilHit(player);
        GameObject pickup = Game.With<HealthIncrease>().First();
        player.position = pickup.transform.position;
        Game.Run(1);
        Assert.DoesNotContain(pickup, Host.Objects);
        Assert.Equal(2, Scene.Lives(player));
        Assert.True(Game.Find("Life3").activeSelf);
        Assert.Equal(("Health", 0.25f), Scene.LastPlayed(player));
    }

    [Fact]
    public void TheTimerShowsTheTimeAndTheScoreGainsFiveEveryFiveSeconds()
    {
        Scene.Play(shots: false);
        // 297 frames is 4.95 s, just short of the first five-second step, and 303 frames (5.05 s)
        // is past it.
        Game.Run(297);
        Assert.Equal("00:04.95", Game.Text("TimerText"));
        Assert.Equal("Score: 00", Game.Text("ScoreText"));
        Game.Run(6);
        Assert.Equal("Score: 05", Game.Text("ScoreText"));
    }

    [Fact]
    public void EscapePausesEverythingAndEscapeAgainResumes()
    {
        Scene.Play();
        Game.Run(30);
        Assert.False(Game.Find("PausePanel").activeSelf);
        Game.Run(1, "esc");
        Assert.True(Game.Find("PausePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        // The state line plus every object's position, so any movement or timer change shows up.
        string Snapshot() => Game.State() + string.Join(" ", Host.Objects.Select(o => o.transform.position.x + "," + o.transform.position.y));
        string paused = Snapshot();
        // With timeScale 0, each frame's deltaTime is 0 and Time.time stands still through these
        // 600 frames.
        Game.Run(600);
        Assert.Equal(paused, Snapshot());
        Game.Run(1, "esc");
        Assert.False(Game.Find("PausePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Game.Run(1);
        Assert.NotEqual(paused, Snapshot());
    }

    [Fact]
    public void LosingTheLastLifeShowsTheFinalScoreAndTimeInLoseScene()
    {
        Transform player = Scene.Play();
        player.position = new Vector3(0, 30, 0);
        // Six seconds (360 frames) out of reach earn some score before the player is put back at
        // the centre to be hit.
        Game.Run(360);
        player.position = new Vector3(0, 0, 0);
        TimeCounter timer = Game.Find("TimeCounter").GetComponent<TimeCounter>();
        string score = null, time = null;
        for (int i = 0; i < 3600 && Scene.Active() == "GameScene"; i++)
        {
            (score, time) = ("Final Score: " + timer.GetScore(), "Final Time: " + timer.GetTime());
            Game.Run(1);
        }
        Assert.Equal("LoseScene", Scene.Active());
        // One more frame lets LoseScene's scripts run before the texts are read.
        Game.Run(1);
        Assert.NotEqual("Final Score: 0", score);
        Assert.Equal(score, Game.Text("FinalScoreText"));
        Assert.Equal(time, Game.Text("FinalTimeText"));
        Assert.True(Game.Click("retry"));
        Assert.Single(Game.With<WorldScripts.SaveScore>());
    }

    [Fact]
    public void MenuButtonsLoadScenesWithTimeRunningAndQuitEnds()
    {
        Game.Start(1);
        Assert.True(Game.Click("play"));
        Assert.Equal("GameScene", Scene.Active());
        Game.Run(1, "esc");
        Assert.True(Game.Click("menu"));
        Assert.Equal("MenuScene", Scene.Active());
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.QuitCalled);
        Assert.True(Game.Click("quit"));
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void TheMusicObjectOutlivesMenuLoadsAsOneCopyAndGoesInGameScene()
    {
        Game.Start(1);
        GameObject music = Game.Find("Music");
        SceneManager.LoadSceneAsync(0);
        // Reloading the menu builds a second Music object; two frames later only the first one is
        // left with the Script tag.
        Game.Run(2);
        Assert.Equal(new[] { music }, GameObject.FindGameObjectsWithTag("Script"));
        SceneManager.LoadSceneAsync(1);
        Game.Run(1);
        Assert.Same(music, Game.Find("Music"));
        Game.Run(1);
        Assert.Null(Game.Find("Music"));
    }
}

public class RuleTests
{
    [Theory]
    [InlineData("left", 90)]
    [InlineData("down", 180)]
    [InlineData("up", 0)]
    [InlineData("up left", 45)]
    [InlineData("down left", 135)]
    [InlineData("down right", -135)]
    public void TheSpriteFacesEachStraightAndDiagonalWay(string keys, float degrees)
    {
        Scene.Play(shots: false);
        Game.Run(1, "right");
        // A frame facing right comes first, so each case has to turn the sprite away from -90.
        Game.Run(1, keys.Split(' '));
        Assert.Equal(degrees, Game.Degrees(Game.Find("PlayerSprite").transform.rotation));
    }

    [Fact]
    public void APickupAtFullLivesOnlyPlaysTheSound()
    {
        Transform player = Scene.Play(shots: false);
        Game.Run(1);
        GameObject pickup = Assert.Single(Game.With<HealthIncrease>());
        player.position = pickup.transform.position;
        Game.Run(1);
        Assert.DoesNotContain(pickup, Host.Objects);
        Assert.Equal(2, Scene.Lives(player));
        Assert.All(new[] { "Life1", "Life2", "Life3" }, life => Assert.True(Game.Find(life).activeSelf));
        Assert.Equal(("Health", 0.25f), Assert.Single(player.GetComponent<AudioSource>().played.Select(p => (p.clip.name, p.volume))));
    }

    [Fact]
    public void AFullMinuteWrapsTheTimerAddsTenAndRestartsTheFiveSecondStep()
    {
        Scene.Play(shots: false);
        // 3603 frames is 60.05 s. The score of 65 is eleven five-second steps (5 through 55 s)
        // plus ten for the minute, and 303 more frames reach the next step at 65 s.
        Game.Run(3603);
        Assert.Matches(@"^01:00\.0\d$", Game.Text("TimerText"));
        Assert.Matches(@"^1:0\.0\d$", Game.Find("TimeCounter").GetComponent<TimeCounter>().GetTime());
        Assert.Equal("Score: 65", Game.Text("ScoreText"));
        Game.Run(303);
        Assert.Equal("Score: 70", Game.Text("ScoreText"));
    }

    [Fact]
    public void ThePanelsResumeButtonUnpausesAndAPauseHoldsTheHurtFlicker()
    {
        Transform player = Scene.PlayOneShot();
        Scene.RunUntilHit(player);
        player.position = new Vector3(0, 30, 0);
        Game.Run(1, "esc");
        SpriteRenderer sprite = Game.Find("PlayerSprite").GetComponent<SpriteRenderer>();
        Game.Run(60);
        Assert.False(sprite.enabled);
        Assert.True(Game.Click("resume"));
        Assert.False(Game.Find("PausePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Eight frames after resuming, fewer than the flicker's 9-frame spacing, the sprite shows
        // again.
        Game.Run(8);
        Assert.True(sprite.enabled);
    }

    [Fact]
    public void TwoShotsTakingTheLastLifeInOneStepEndTheGameWithoutAnError()
    {
        Transform player = Scene.PlayOneShot();
        Game.Run(1);
        GameObject shot = Assert.Single(Scene.Aimed());
        // A second shot at the same place and heading, so both overlap the player in the same
        // frame's Touch.
        Object.Instantiate(shot, shot.transform.position, shot.transform.rotation);
        // From 0 lives the two hits leave -1. Host.Send writes script exceptions to Console.Error,
        // so the captured text must stay empty.
        player.GetComponent<PlayerController>().playerLives = 0;
        player.position = shot.transform.position;
        System.IO.TextWriter stderr = System.Console.Error;
        System.IO.StringWriter errors = new System.IO.StringWriter();
        System.Console.SetError(errors);
        Game.Run(1);
        System.Console.SetError(stderr);
        Assert.Empty(errors.ToString());
        Assert.Equal(-1, Scene.Lives(player));
        Assert.Equal("LoseScene", Scene.Active());
    }

    [Fact]
    public void TheAimPointsAtThePlayerFromEitherEdge()
    {
        bool[] edges = new bool[2];
        // Seeds 0 to 9 each restart the game, and across them the first aimed shot must appear on
        // both the top and the bottom edge.
        for (int seed = 0; seed < 10; seed++)
        {
            Transform player = Scene.Play(seed: seed);
            player.position = new Vector3(4, -3, 0);
            Game.Run(1);
            Transform shot = Assert.Single(Scene.Aimed()).transform;
            Scene.AssertAimedAt(shot, player.position);
            Assert.Equal(10, System.MathF.Abs(shot.position.y));
            edges[shot.position.y > 0 ? 1 : 0] = true;
        }
        Assert.All(edges, Assert.True);
    }
}
