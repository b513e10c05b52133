// The host's part: builds the three scenes from the scripts with their inspector values, as a designer
// would, and runs frames on typed input. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayerScripts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using WorldScripts;

// A UI button: it can be clicked only while its object is active.
public class Button : MonoBehaviour
{
    public UnityEvent onClick = new UnityEvent();
}

public static class Game
{
    static readonly string[] Keys = { "left", "right", "up", "down", "esc" };

    public static void Main()
    {
        Start(Environment.TickCount);
        Console.WriteLine(State());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "click")
            {
                if (!Click(words[1])) Console.WriteLine("no button " + words[1] + " here");
            }
            else if (words.Length > 0 && int.TryParse(words[0], out int frames) && frames > 0 && words.Skip(1).All(Keys.Contains))
                Run(frames, words.Skip(1).ToArray());
            else
            {
                // Reached for a count of zero or less, an unknown key or a first word that is not
                // a number; no frames run.
                Console.WriteLine("can't read: " + line);
                // Skipping the state print and the quit check, so an unreadable line changes
                // nothing.
                continue;
            }
            Console.WriteLine(State());
            // Checked after every accepted command, so a quit click still prints its state line
            // before the loop returns.
            if (Host.QuitCalled)
            {
                Console.WriteLine("quit");
                return;
            }
        }
    }

    // Build order: 0 MenuScene, 1 GameScene, 2 LoseScene; MenuScene loads first.
    public static void Start(int seed) => Host.Run(seed, ("MenuScene", Menu), ("GameScene", Play), ("LoseScene", Lose));

    // Runs frames at 60 a second with the arrow keys held; esc presses Cancel in the first frame.
    public static void Run(int frames, params string[] keys)
    {
        // Both keys of one axis cancel, as left and right give 1 - 1 = 0, and an axis with neither
        // key is set back to 0, because Hold overwrites the value on every call.
        Host.Hold("Horizontal", (keys.Contains("right") ? 1 : 0) - (keys.Contains("left") ? 1 : 0));
        Host.Hold("Vertical", (keys.Contains("up") ? 1 : 0) - (keys.Contains("down") ? 1 : 0));
        // Host.Frame clears pressed buttons after the first frame's Update, so esc counts once per
        // command however many frames it runs.
        if (keys.Contains("esc")) Host.Press("Cancel");
        for (int i = 0; i < frames; i++) Host.Frame();
    }

    // Presses an active button of the current scene, then runs its frame, and a scene it loads runs its
    // first frame too, as a user first sees it.
    public static bool Click(string name)
    {
        // Only objects active in the hierarchy qualify, so buttons under a hidden PausePanel are
        // not found. A same-named object without a Button is skipped, and the first match wins.
        Button button = Host.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) return false;
        // The name before the click tells whether the click started a load. Host.Frame applies a
        // load only at its end, which leaves the new scene built but not yet run.
        string scene = SceneManager.GetActiveScene().name;
        button.onClick.Invoke();
        Host.Frame();
        if (SceneManager.GetActiveScene().name != scene) Host.Frame();
        return true;
    }

    /// <summary>
    /// Searches the running scene, inactive objects included, but never prefabs, which Host keeps
    /// outside it; gives null when no name matches.
    /// </summary>
    public static GameObject Find(string name) => Host.Objects.FirstOrDefault(o => o.name == name);

    public static GameObject[] With<T>() => Host.Objects.Where(o => o.GetComponent<T>() != null).ToArray();

    public static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    static int Count(Func<GameObject, bool> what) => Host.Objects.Count(what);

    /// <summary>
    /// Gives the heading of the rotated up vector in whole degrees, counterclockwise from straight
    /// up. For example, a 90° turn about z sends up to (-1, 0), and Atan2(1, 0) gives 90, while
    /// straight down reads 180 rather than -180.
    /// </summary>
    public static float Degrees(Quaternion rotation)
    {
        Vector3 up = rotation * new Vector3(0, 1, 0);
        float degrees = MathF.Round(Mathf.Atan2(-up.x, up.y) * Mathf.Rad2Deg);
        return degrees == -180 ? 180 : degrees + 0; // no -0
    }

    public static string State()
    {
        // Time.time is never reset by a load, so a scene's first state line shows the total time
        // since Start.
        string scene = SceneManager.GetActiveScene().name, state = $"{scene} time={Time.time:0.00}";
        switch (scene)
        {
            case "GameScene":
                Transform player = Find("Player").transform;
                return state + $" player=({player.position.x:0.00}, {player.position.y:0.00}) facing={Degrees(Find("PlayerSprite").transform.rotation)}"
                    + $" lives={player.GetComponent<PlayerController>().GetPlayerLives()} timer={Text("TimerText")}"
                    + $" {Text("ScoreText")} shots={With<ProjectileMovement>().Length}"
                    + $" pickups={With<HealthIncrease>().Length} splatters={Count(o => o.name == "BloodSplatter(Clone)")}"
                    + $" decals={Count(o => o.name.StartsWith("BloodDecal"))} paused={(Find("PausePanel").activeSelf ? "yes" : "no")}";
            case "LoseScene":
                return state + $" {Text("FinalScoreText")}, {Text("FinalTimeText")}";
            default:
                // Covers MenuScene; music reads yes while any object tagged Script, such as the
                // kept Music object, is in the scene.
                return state + $" shots={With<ProjectileMovement>().Length} music={(Count(o => o.CompareTag("Script")) > 0 ? "yes" : "no")}";
        }
    }

    static void Menu()
    {
        MenuController menu = Host.Add<MenuController>(Host.Make("MenuController"));
        AddButton("play", () => menu.ChangeScene(1));
        AddButton("quit", menu.QuitGame);
        GameObject music = Host.Make("Music", tag: "Script");
        Host.Add<DontDestroy>(music);
        Host.Add<AudioSource>(music);
        Volleys(Host.Add<ProjectileSpawnerMenu>(Host.Make("ProjectileSpawnerMenu")));
    }

    /// <summary>
    /// Wires the game scene as the inspector would. Host.Set writes private fields by name, so a
    /// field that a script lacks makes Set throw while the scene is built.
    /// </summary>
    static void Play()
    {
        GameObject player = Host.Make("Player", tag: "Player");
        PlayerController controller = Host.Add<PlayerController>(player);
        // The collider is there only if PlayerController's [RequireComponent] names it, since
        // Host.Add adds those first; otherwise GetComponent gives null and this line throws.
        player.GetComponent<CircleCollider2D>().radius = 0.4f;
        GameObject sprite = Host.Make("PlayerSprite", player.transform);
        Host.Add<SpriteRenderer>(sprite);
        SaveScore save = Host.Add<SaveScore>(Host.Make("SaveScore"));
        UnityEvent died = new UnityEvent();
        died.AddListener(save.InitializeScoreStatic);
        // Three scene objects, Life1 to Life3, in that order in the array.
        Host.Set(controller, "playerLivesSprites", Enumerable.Range(1, 3).Select(i => Host.Make("Life" + i)).ToArray());
        Host.Set(controller, "bloodDecalFX", new[] { Host.Prefab("BloodDecalA"), Host.Prefab("BloodDecalB") });
        Host.Set(controller, "bloodSplatterFX", Host.Prefab("BloodSplatter"));
        Host.Set(controller, "deathSoundFX", new AudioClip { name = "Death" });
        Host.Set(controller, "healthSoundFX", new AudioClip { name = "Health" });
        Host.Set(controller, "playerSprite", sprite.transform);
        Host.Set(controller, "playerDied", died);

        ProjectileSpawner spawner = Host.Add<ProjectileSpawner>(Host.Make("ProjectileSpawner"));
        Host.Set(spawner, "player", player.transform);
        Host.Set(spawner, "basicAttackSpawnTimer", 1.5f);
        Volleys(spawner);

        GameObject pickup = Host.Prefab("HealthPickup");
        Host.Add<HealthIncrease>(pickup);
        Host.Add<CircleCollider2D>(pickup).radius = 0.3f;
        Host.Set(Host.Add<BuffSpawner>(Host.Make("BuffSpawner")), "HealthPrefab", pickup);

        TimeCounter timer = Host.Add<TimeCounter>(Host.Make("TimeCounter"));
        Host.Set(timer, "timerCounter", AddText("TimerText"));
        Host.Set(timer, "scoreCounter", AddText("ScoreText"));

        // Both panel buttons are its children, so Click finds them only while the panel is active.
        GameObject panel = Host.Make("PausePanel");
        PauseGame pause = Host.Add<PauseGame>(Host.Make("PauseGame"));
        Host.Set(pause, "pausePanel", panel);
        MenuController menu = Host.Add<MenuController>(Host.Make("MenuController"));
        AddButton("resume", pause.ResumeMethod, panel.transform);
        AddButton("menu", () => menu.ChangeScene(0), panel.transform);
    }

    static void Lose()
    {
        SaveScore save = Host.Add<SaveScore>(Host.Make("SaveScore"));
        Host.Set(save, "finalScoreText", AddText("FinalScoreText"));
        Host.Set(save, "finalTimeText", AddText("FinalTimeText"));
        MenuController menu = Host.Add<MenuController>(Host.Make("MenuController"));
        AddButton("retry", () => menu.ChangeScene(1));
        AddButton("menu", () => menu.ChangeScene(0));
        AddButton("quit", menu.QuitGame);
    }

    // Two shot types flying along their local up; five groups of four spawn points on the top and bottom
    // edges, each group's event wired to its own AttackPatternN, first after 4N s, then every 10 s.
    static void Volleys(MonoBehaviour spawner)
    {
        Host.Set(spawner, "projectiles", new[] { Shot("Shot", 4), Shot("FastShot", 6) });
        for (int n = 1; n <= 5; n++)
        {
            // Odd volleys (1, 3, 5) sit on the top edge and even ones (2, 4) on the bottom.
            bool top = n % 2 == 1;
            List<Transform> points = new List<Transform>();
            for (int i = 0; i < 4; i++)
            {
                Transform point = Host.Make($"Pattern{n}Point{i}").transform;
                // x runs -9, -3, 3, 9 for i = 0..3, and y is 10 on top and -10 below.
                point.position = new Vector3(-9 + 6 * i, top ? 10 : -10, 0);
                // Top points turn 180 so that their local up faces down into the field. Each
                // volley then tilts by (n - 3) * 10, so volley 1 on top sits at 160 and volley 2
                // below at -10.
                point.rotation = Quaternion.Euler(0, 0, (top ? 180 : 0) + (n - 3) * 10);
                points.Add(point);
            }
            UnityEvent volley = new UnityEvent();
            // Binds the spawner's own AttackPatternN method by name; CreateDelegate throws when
            // the spawner's type has no such method.
            volley.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), spawner, "AttackPattern" + n));
            Host.Set(spawner, $"attackPattern{n}Locations", points.ToArray());
            // First delays of 4, 8, 12, 16 and 20 s for volleys 1 to 5.
            Host.Set(spawner, $"attackPattern{n}Timer", 4f * n);
            Host.Set(spawner, $"attackPattern{n}SpawnTimer", 10f);
            Host.Set(spawner, $"attackPattern{n}", volley);
        }
    }

    static GameObject Shot(string name, float speed)
    {
        GameObject shot = Host.Prefab(name);
        ProjectileMovement movement = Host.Add<ProjectileMovement>(shot);
        Host.Set(movement, "projectileSpeed", speed);
        Host.Set(movement, "projectileMoveDirection", new Vector2(0, 1));
        // A 0.2 collider meets the player's 0.4 one when their centres come closer than 0.6,
        // because Host's Overlap sums the radii.
        Host.Add<CircleCollider2D>(shot).radius = 0.2f;
        return shot;
    }

    static TextMeshProUGUI AddText(string name) => Host.Add<TextMeshProUGUI>(Host.Make(name));

    static void AddButton(string name, UnityAction click, Transform parent = null) =>
        Host.Add<Button>(Host.Make(name, parent)).onClick.AddListener(click);
}
