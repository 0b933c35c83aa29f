/*
 * Drives the whole game through the example arena, pressing keys frame by frame and checking the
 * positions, animation states, colours, layers, sounds and scores that the game scripts produce.
 * xUnit creates a new JobTests for each test, so the field initializer rebuilds the arena, and
 * Engine.Load clears the static objects, physics contacts, held keys, frame count and quit flag
 * left by the previous test. Run holds a set of keys for a number of frames. RunUntil steps with
 * no keys until a condition holds. The small readers each fetch one component value. Most tests
 * call Start first to begin a round before acting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the arena of example/ and plays it from GameManager with keys, as a player would.
public class JobTests
{
    readonly GameManager m = Arena.Build();
    GameObject P1 => m.player1;
    GameObject P2 => m.player2;

    /// <summary>
    /// Keys are held for every frame, so GetKeyDown fires only on the first one; pressing again
    /// needs at least one frame without the key in between.
    /// </summary>
    static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++) Engine.Step(keys);
    }
    static void RunUntil(System.Func<bool> done)
    {
        // The loop is capped at 600 frames (10 s), so a condition that never holds makes the next
        // assertion fail instead of hanging.
        for (int i = 0; i < 600 && !done(); i++) Engine.Step();
    }
    static Vector3 At(GameObject g) => g.transform.position;
    static Vector2 Velocity(GameObject g) => g.GetComponent<Rigidbody2D>().velocity;
    static string State(GameObject g) => g.GetComponent<Animator>().state;
    static Color Colour(GameObject g) => g.GetComponent<SpriteRenderer>().color;
    /// <summary>
    /// Returns the first live object with a T, or null; the component is tested through Object's
    /// bool operator.
    /// </summary>
    static GameObject Out<T>() where T : Component => Engine.objects.FirstOrDefault(g => g.GetComponent<T>());
    static AudioClip Sound(GameObject g) => g.GetComponent<AudioSource>().played;
    /// <summary>
    /// Holds Space for one second; GetKeyDown sees Space only in the first of these frames.
    /// </summary>
    void Start() => Run(60, KeyCode.Space);

    [Fact]
    public void KeysDoNothingUntilTheStartThenMasksLeaveThePrison()
    {
        Run(60, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.Keypad1, KeyCode.W, KeyCode.G);
        // Before the start, the masks wait at the death prison and none of the keys move them.
        Assert.Equal(m.deathPrison.position, At(P1));
        Assert.True(m.instructions && m.splashScreen && !Out<PaintBallScript>() && m.aud.played == null);
        Run(1, KeyCode.Return);
        Assert.False(m.instructions || m.splashScreen);
        Assert.Equal("music", m.aud.played.name);
        Assert.Equal(m.spawnArr[0].position, At(P1));
        Assert.Equal(m.spawnArr[1].position, At(P2));
        // P1 at x 4 faces left and P2 at x -4 faces right, towards each other.
        Assert.True(P1.transform.localScale.x < 0 && P2.transform.localScale.x > 0);
    }

    [Fact]
    public void EscapeQuits()
    {
        Run(1, KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RunningPushesAndTurnsTheMaskThenDragSlowsIt()
    {
        Start();
        Run(20, KeyCode.RightArrow);
        // Starting from spawn x 4, twenty frames of running must carry P1 past x 5 and turn it to
        // face right.
        Assert.True(At(P1).x > 5 && P1.transform.localScale.x > 0);
        float speed = Velocity(P1).x;
        Run(5, KeyCode.RightArrow, KeyCode.LeftArrow);
        // Holding both directions must leave P1 still moving right, at under 70% of its earlier
        // speed.
        Assert.InRange(Velocity(P1).x, 0.1f, speed * 0.7f);
    }

    [Fact]
    public void JumpLiftsAGroundedMaskOnly()
    {
        Start();
        Run(1, KeyCode.UpArrow);
        Assert.True(Velocity(P1).y > 0);
        Assert.Equal(m.audioList[8], Sound(P1));
        Run(10);
        float rising = Velocity(P1).y;
        // A second UpArrow 11 frames later, while airborne, must not lift the mask: velocity.y
        // keeps falling.
        Run(1, KeyCode.UpArrow);
        Assert.True(Velocity(P1).y < rising);
    }

    [Fact]
    public void ShotPaintsTheOtherMaskUntilThePaintFades()
    {
        Start();
        Run(1, KeyCode.Keypad1);
        Assert.Equal("Mask_Shot", State(P1));
        Run(20);
        var ball = Out<PaintBallScript>();
        Assert.True(At(ball).x < At(P1).x && ball.transform.localScale.x < 0);
        // This press comes 21 frames (0.35 s) after the first, inside a shootGap of 0.5, so only
        // one ball is ever out.
        Run(1, KeyCode.Keypad1);
        Run(10);
        Assert.Single(Engine.objects, g => g.GetComponent<PaintBallScript>());
        var colour = ball.GetComponent<SpriteRenderer>().color;
        RunUntil(() => !ball);
        Assert.Equal(colour, Colour(P2));
        Assert.Equal(colour, P2.GetComponent<PlayerController>().paintRend.color);
        // The layer records the paint colour: 8 for red and 20 otherwise. 180 frames later, at a
        // paintRevertTime of 3 s, P2 is white again and back on layer 29.
        Assert.Equal(colour == Color.red ? 8 : 20, P2.layer);
        Run(180);
        Assert.Equal(Color.white, Colour(P2));
        Assert.Equal(29, P2.layer);
    }

    [Fact]
    public void BashNeedsSpeedThenThrowsTheMaskAndStunsTheOneItHits()
    {
        Start();
        // A bash from a standstill starts nothing; after 8 frames of running left, the same key
        // starts Mask_Hit.
        Run(1, KeyCode.Keypad2);
        Assert.Null(State(P1));
        Run(8, KeyCode.LeftArrow);
        Run(1, KeyCode.LeftArrow, KeyCode.Keypad2);
        Assert.Equal("Mask_Hit", State(P1));
        Assert.Equal(30, P1.layer);
        Run(10);
        Assert.True(At(P1).y > 0.6f);
        RunUntil(() => State(P2) == "Mask_GetHit");
        Assert.Equal(-m.player1Script.afterBashVel, Velocity(P1).x);
        // P2 must still slide left even though D is held for 10 frames.
        Run(10, KeyCode.D);
        Assert.True(Velocity(P2).x < 0);
        Run(60);
        Assert.Equal(29, P1.layer);
    }

    [Fact]
    public void ParryDodgesForTwoRounds()
    {
        Start();
        Run(1, KeyCode.DownArrow);
        Assert.Equal("Mask_Parry", State(P1));
        Assert.Equal(31, P1.layer);
        Run(5);
        // Five frames into the parry, P1 is a trigger and has no vertical speed.
        Assert.True(P1.GetComponent<Collider2D>().isTrigger && Velocity(P1).y == 0);
        Run(20);
        Assert.False(P1.GetComponent<Collider2D>().isTrigger);
        // Twenty-six frames in, past the clip's 24 frames (0.4 s), the state still reads
        // Mask_Parry; it is idle by frame 56.
        Assert.Equal("Mask_Parry", State(P1));
        Run(30);
        Assert.Null(State(P1));
        Assert.Equal(29, P1.layer);
    }

    [Fact]
    public void BorderKillsAndTheOtherPlayerScoresThenTheMaskRespawns()
    {
        Start();
        Run(60, KeyCode.RightArrow);
        // Running right for a second carries P1 off the floor's edge at x 8 and down onto the
        // Border trigger below.
        RunUntil(() => Arena.Dead(P1));
        Assert.Equal(m.audioList[5], Sound(P1));
        Assert.Equal((0, 1), (m.player1Score, m.player2Score));
        RunUntil(() => !Arena.Dead(P1));
        Run(1);
        Assert.Equal(m.spawnArr[0].position, At(P1));
        Assert.Equal(Color.white, Colour(P1));
    }

    [Fact]
    public void LaserKillsOnlyAMaskOfItsOwnColour()
    {
        Start();
        // Walks P1 from x 4 towards the pot at x 0 and stops once it reaches x 1.2 or less.
        for (int i = 0; i < 60 && At(P1).x > 1.2f; i++) Run(1, KeyCode.LeftArrow);
        bool wasOut = false;
        for (int frame = 1; frame < 9000 && !Arena.Dead(P1); frame++)
        {
            var beam = Out<LaserScript>();
            var colour = Colour(P1);
            Run(1, beam && frame % 40 == 0 ? new[] { KeyCode.G } : new KeyCode[0]);
            // This is checked only on the frame a beam first appears: P1 must die on that frame
            // exactly when its colour equals the beam's trapColor.
            if (beam && !wasOut) Assert.Equal(colour == beam.GetComponent<TrapScript>().trapColor, Arena.Dead(P1));
            wasOut = beam;
        }
        Assert.Equal(m.audioList[6], Sound(P1));
        Assert.Equal(1, m.player2Score);
    }

    [Fact]
    public void PotsFireLasersOfTheColourTheyShow()
    {
        var pot = Out<TrapSpawn>();
        // Before the start, no laser appears in 5 s.
        Run(300);
        Assert.Null(Out<LaserScript>());
        Start();
        RunUntil(() => Out<LaserScript>());
        // Waits out a first laser so that the object count below is taken with none alive.
        RunUntil(() => !Out<LaserScript>());
        int objects = Engine.objects.Count;
        RunUntil(() => State(pot) == "Pot_Prepare");
        var colour = Colour(pot);
        float shown = Time.time;
        RunUntil(() => Out<LaserScript>());
        // The laser follows Pot_Prepare by about 1.5 s; precision 1 compares the two to one
        // decimal place.
        Assert.Equal(1.5f, Time.time - shown, 1);
        var beam = Out<LaserScript>();
        Assert.Equal(colour, Colour(beam));
        Assert.Equal(colour, beam.GetComponent<TrapScript>().trapColor);
        Run(20);
        Assert.Equal(colour == Color.red ? 11 : 23, beam.layer);
        Assert.Equal(Color.clear, Colour(pot));
        Run(60);
        // Once the beam is gone, the object count is back to its earlier value, so nothing from
        // the shot is left behind.
        Assert.Equal(objects, Engine.objects.Count);
    }

    [Fact]
    public void CameraFollowsTheMasksAndGoesBackWhileOneIsDead()
    {
        var camera = Camera.main;
        Start();
        Run(120);
        // With both masks on the floor, the camera settles near y 0.5 at size 4; while P1 is dead,
        // it returns towards y 2 and size 8, the minZoom.
        Assert.Equal(0.5f, camera.transform.position.y, 1);
        Assert.Equal(4, camera.orthographicSize);
        Run(60, KeyCode.RightArrow);
        RunUntil(() => Arena.Dead(P1));
        Run(60);
        Assert.InRange(camera.transform.position.y, 1.9f, 2);
        Assert.Equal(8, camera.orthographicSize);
    }
}
