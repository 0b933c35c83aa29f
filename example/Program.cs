// The host's part: builds the arena scene, then runs frames with the keys read from standard input,
// one line "<frames> [KeyCode ...]" at a time, and prints what a player would see after each line.
using System;
using System.Linq;
using UnityEngine;

// Build loads the scene into the static Engine; manager is kept only to read the game's state for
// printing.
var manager = Arena.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // Every word after the first must be a KeyCode name, as in "30 RightArrow UpArrow"; Enum.Parse
    // throws on any other word, and that ends the program.
    var keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
    // The same keys are held for every frame of the line, so Input.GetKeyDown sees a press only on
    // its first frame: "60 Space" presses Space once and then holds it for one second. int.Parse
    // throws on a count that is not a number, and a count of 0 only prints. The loop stops early
    // as soon as a frame calls Application.Quit.
    for (int i = 0; i < int.Parse(words[0]) && !Application.quitRequested; i++) Engine.Step(keys);
    Console.WriteLine(Arena.Show(manager));
    // A quit ends the run even when more input lines follow.
    if (Application.quitRequested)
    {
        Console.WriteLine("quit (Escape)");
        return;
    }
}
Console.WriteLine("end of input");

public static class Arena
{
    /// <summary>
    /// Makes a root or child object at world (x, y). A positive width adds a box collider of width
    /// by height; without one the object is invisible to Physics2D.Simulate, which only handles
    /// BoxCollider2D.
    /// </summary>
    static GameObject Make(string name, float x, float y, string tag = "Untagged", float width = 0, float height = 0, bool trigger = false, GameObject parent = null)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        // The parent is set first because the Transform setter turns this world point into an
        // offset from the parent; in the other order the object would end up at the parent's
        // position plus (x, y).
        g.transform.position = new Vector3(x, y, 0);
        if (width > 0)
        {
            var box = g.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
        }
        return g;
    }

    static GameObject Player()
    {
        var g = Make("Mask", 0, 0, "Player", 1, 1);
        // A gravity scale of 3 takes 9.81 × 3 / 60 ≈ 0.49 off velocity.y each frame while the mask
        // is airborne.
        g.AddComponent<Rigidbody2D>().gravityScale = 3;
        g.AddComponent<AudioSource>();
        // Event times are seconds into each clip, and each event is sent by name to the mask's own
        // scripts when the clip reaches it.
        g.AddComponent<Animator>().clips = new[] {
            new AnimationClip("Mask_Shot", 0.3f, (0.1f, "ShootShot"), (0.25f, "CloseMouth")),
            new AnimationClip("Mask_Close", 0.2f),
            new AnimationClip("Mask_Hit", 0.8f, (0.1f, "BashRelease"), (0.7f, "DeBash")),
            new AnimationClip("Mask_Parry", 0.4f, (0.05f, "StartParry"), (0.3f, "ParryEnd"), (0.35f, "EndDodge")),
            new AnimationClip("Mask_GetHit", 0.3f) };
        var p = g.AddComponent<PlayerController>();
        p.rend = g.AddComponent<SpriteRenderer>();
        // Paint and PaintSpawn are children, so they follow the mask and mirror with its
        // localScale.x: with the mask at x 4 and scale -1, PaintSpawn sits at x 3.4.
        p.paintRend = Make("Paint", 0, 0, parent: g).AddComponent<SpriteRenderer>();
        p.paintSpawn = Make("PaintSpawn", 0.6f, 0.2f, parent: g).transform;
        (p.jPow, p.startMovPow, p.movAirPow, p.dragPow, p.dragAirPow) = (900, 48, 24, 6, 3);
        (p.bashPow, p.bashUpPow, p.bashLimit, p.pushPow, p.afterBashVel) = (600, 300, 4, 600, 2);
        (p.shootGap, p.parryTime, p.respawnTime, p.paintRevertTime, p.bashGap, p.stunTime) = (0.5f, 1, 2, 3, 1, 1);
        return g;
    }

    // The arena: a floor from x -8 to 8, Borders beyond it, one paint pot in the middle, the death prison far above.
    public static GameManager Build()
    {
        // A trigger with gravity scale 0: it keeps its velocity, never rests on a floor, and
        // reports touches as OnTriggerEnter2D.
        var ball = Make("PaintBall", 0, 0, "Untagged", 0.3f, 0.3f, true);
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        ball.AddComponent<SpriteRenderer>();
        ball.AddComponent<PaintBallScript>().moveSpeed = 12;

        var laser = Make("Laser", 0, 0);
        // The 1 by 8 box is centred 4 above the empty Laser root, so it reaches from the root's
        // height to 8 above it. It has no Rigidbody2D, so it only registers contacts with objects
        // that have one.
        var beam = Make("Beam", 0, 4, "Trap", 1, 8, parent: laser);
        beam.AddComponent<SpriteRenderer>();
        var fire = beam.AddComponent<Animator>();
        fire.clips = new[] { new AnimationClip("Laser_Fire", 1, (0.3f, "Activate"), (1f, "Disperse")) };
        // Setting the state starts Laser_Fire at time 0, which sends Activate at 0.3 s and
        // Disperse at 1 s; after that the Animator goes idle.
        fire.state = "Laser_Fire";
        beam.AddComponent<TrapScript>();
        beam.AddComponent<LaserScript>();

        // The 0.5-high pot centred at 0.25 stands on the floor's top at y 0. It starts clear and
        // with no clip playing, so it shows nothing until a script plays Pot_Prepare. LaserSpawn
        // sits on its top edge.
        var pot = Make("Pot", 0, 0.25f, "Untagged", 0.8f, 0.5f);
        pot.AddComponent<Animator>().clips = new[] { new AnimationClip("Pot_Prepare", 1.8f, (1.7f, "PotAlpha")) };
        var trap = pot.AddComponent<TrapSpawn>();
        trap.rend = pot.AddComponent<SpriteRenderer>();
        trap.rend.color = Color.clear;
        trap.spawnP = Make("LaserSpawn", 0, 0.5f, parent: pot).transform;
        (trap.minShootGap, trap.maxShootGap) = (2.5f, 4);

        var camera = Make("Camera", 0, 2, "MainCamera");
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<CameraController>();
        (follow.startPosition, follow.minZoom, follow.maxZoom) = (new Vector3(0, 2, -10), 8, 3);
        // startPosition has z -10, while Make placed the object at z 0, so the camera has to be
        // moved there explicitly.
        camera.transform.position = follow.startPosition;

        var controller = Make("GameController", 0, 0, "GameController");
        controller.AddComponent<AudioSource>().clip = new AudioClip { name = "music" };
        var manager = controller.AddComponent<GameManager>();
        (manager.playerPrefab1, manager.playerPrefab2, manager.paintBall, manager.laser) = (Player(), Player(), ball, laser);
        manager.instructions = Make("Instructions", 0, 2);
        manager.splashScreen = Make("SplashScreen", 0, 2);
        // PrisonFloor's top is at y 100, so a 1-high mask resting on it is centred at 100.5, the
        // prison's own height.
        var prison = Make("DeathPrison", 0, 100.5f, "Respawn");
        manager.deathPrison = prison.transform;
        // Spawns at y 0.5 put the bottom of a 1-high mask on the floor's top at y 0.
        manager.spawnArr = new[] { Make("Spawn1", 4, 0.5f).transform, Make("Spawn2", -4, 0.5f).transform };
        // This order fixes the indices the tests check: 5 is "fall", 6 is "zap" and 8 is "jump".
        manager.audioList = "sound0 sound1 sound2 sound3 sound4 fall zap sound7 jump".Split(' ').Select(n => new AudioClip { name = n }).ToArray();

        // This order becomes Engine.objects order, which sets the order of Awake, Start, Update
        // and physics. The floor spans x -8 to 8, and the Border triggers at x ±12 and y -6 catch
        // anything that leaves it. The masks, ball and laser are not loaded: no frame work runs on
        // them, and only copies made by Object.Instantiate join the frames.
        Engine.Load(controller, camera, prison, Make("PrisonFloor", 0, 99.5f, "Untagged", 100, 1),
            manager.spawnArr[0].gameObject, manager.spawnArr[1].gameObject, Make("Floor", 0, -0.5f, "Untagged", 16, 1),
            Make("Border", -12, 0, "Border", 1, 40, true), Make("Border", 12, 0, "Border", 1, 40, true),
            Make("Border", 0, -6, "Border", 30, 1, true), pot, manager.instructions, manager.splashScreen);
        return manager;
    }

    /// <summary>
    /// Anything above y 50 counts as dead, which covers a mask held at the death prison near y 100.
    /// </summary>
    public static bool Dead(GameObject player) => player.transform.position.y > 50;

    /// <summary>
    /// Other colours print as the record's own text, such as "Color { r = 1, g = 0, b = 0, a = 0.5
    /// }".
    /// </summary>
    static string Name(Color c) => c == Color.red ? "red" : c == Color.cyan ? "cyan" : c == Color.white ? "white" : c == Color.clear ? "clear" : c.ToString();

    /// <summary>
    /// This throws unless g has both a SpriteRenderer and an Animator; a null state prints as idle.
    /// </summary>
    static string Look(GameObject g) => $"{Name(g.GetComponent<SpriteRenderer>().color)} layer {g.layer} {g.GetComponent<Animator>().state ?? "idle"}";

    static string Mask(string label, GameObject g) =>
        $"{label} ({g.transform.position.x:0.00},{g.transform.position.y:0.00}) facing {(g.transform.localScale.x < 0 ? "left" : "right")} " +
        $"{Look(g)} sound {g.GetComponent<AudioSource>().played?.name ?? "-"}{(Dead(g) ? " dead" : "")}";

    public static string Show(GameManager m)
    {
        var cam = Camera.main.transform.position;
        // GetComponent's result converts to bool through Object's operator, so this keeps only
        // live objects that carry a LaserScript.
        var lasers = Engine.objects.Where(g => g.GetComponent<LaserScript>()).Select(Look);
        // The title reads "gone" once instructions is destroyed, because a destroyed Object
        // converts to false. First throws if no object with a TrapSpawn is left.
        return $"t={Time.time:0.00} title {(m.instructions ? "up" : "gone")} music {m.aud.played?.name ?? "-"} | {Mask("P1", m.player1)} | {Mask("P2", m.player2)} | " +
            $"score {m.player1Score}-{m.player2Score} | camera ({cam.x:0.00},{cam.y:0.00},{cam.z:0.00}) size {Camera.main.orthographicSize:0.00} | " +
            $"pot {Look(Engine.objects.First(g => g.GetComponent<TrapSpawn>()))} | balls {Engine.objects.Count(g => g.GetComponent<PaintBallScript>())} | lasers [{string.Join(", ", lasers)}]";
    }
}
