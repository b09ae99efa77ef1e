// The Unity player's part: registers the game's scene as scene 0, loads it and runs its frames in real time
// at Application.targetFrameRate in this terminal. Space presses space, Escape quits.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Scene.Build goes in as index 0, so it must be added before LoadScene(0); the load only records
// the index, and the scene is built at the start of the first Engine.Step.
Engine.scenes.Add(Scene.Build);
SceneManager.LoadScene(0);
var clock = Stopwatch.StartNew();
var nextStatus = 0f;
// The default target of -1, like zero, falls back to 60, so a step is 1/60 s; a rate of 30 gives
// 1/30 s. Step returns false after Application.Quit, which ends the loop.
while (Engine.Step(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60)))
{
    // Console.KeyAvailable throws when input is redirected, so piped input skips key reading. The
    // inner loop drains every key waiting, and the scripts see each press during the next Step.
    while (!Console.IsInputRedirected && Console.KeyAvailable)
    {
        var key = Console.ReadKey(true).Key;
        if (key == ConsoleKey.Spacebar) Engine.Press(KeyCode.Space);
        if (key == ConsoleKey.Escape) Engine.Press(KeyCode.Escape);
    }
    // Prints once per second of game time; adding 1 to nextStatus, rather than setting it from
    // Time.time, keeps the prints on whole seconds.
    if (Time.time >= nextStatus)
    {
        nextStatus += 1f;
        // Looked up again on every print because a scene load destroys the old objects and builds
        // new ones.
        var rail = GameObject.FindWithTag("Player").GetComponent<RailMovement>();
        // The title part shows only while the title's renderer alpha is above zero.
        var title = rail.title.GetComponent<CanvasRenderer>().GetAlpha() > 0f ? $"{rail.title.text} - {rail.pressSpace.text}  " : "";
        Console.WriteLine($"{title}score {rail.scoreText.text}  centre {rail.transform.position}  ball {rail.orbiter.transform.position}  " +
            $"obstacles {GameObject.FindGameObjectsWithTag("Obstacle").Length}  run {(rail.gameOver ? "over" : rail.started ? "on" : "waiting")}");
    }
    // Paces game time against wall time: at 60 fps, after 60 steps Time.time is 1 s, so with 990
    // ms gone the loop sleeps 10 ms; when it is behind, the wait is 0 and steps run back to back
    // until it catches up.
    Thread.Sleep(Math.Max(0, (int)(Time.time * 1000 - clock.ElapsedMilliseconds)));
}

/// <summary>The game's scene, built in code as the scene file holds it: every script of src/ with the references
/// that its inspector sets, and SineMovement's ranges; every other field keeps the script's own value.</summary>
public static class Scene
{
    public const float Amplitude = 2f, Length = 2f;

    public static void Build()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<UpwardsMotion>();
        camera.AddComponent<LockX>();
        var collector = Child("Collector", camera, new Vector3(0f, -15f, 5f));
        collector.AddComponent<ObstacleCollection>();
        collector.AddComponent<CapsuleCollider2D>().size = new Vector2(60f, 1f);

        var centre = new GameObject("Center") { tag = "Player" };
        var rail = centre.AddComponent<RailMovement>();
        var spin = Child("Spin", centre);
        spin.AddComponent<Rotater>().centerPoint = centre;
        var ball = Child("Ball", spin);
        ball.AddComponent<playerBallManager>();
        ball.AddComponent<CapsuleCollider2D>().size = new Vector2(0.5f, 0.5f);
        ball.AddComponent<TrailRenderer>();
        ball.AddComponent<Animator>();
        var dead = ball.AddComponent<Dead>();
        dead.centerBall = centre;
        dead.diededSound = ball.AddComponent<AudioSource>();

        var handle = new GameObject("Handle");
        handle.AddComponent<LineRenderer>();
        handle.AddComponent<Animator>();
        var line = handle.AddComponent<RenderLine>();
        line.start = centre;
        line.target = ball;

        var sine = new GameObject("Sine");
        sine.AddComponent<AudioSource>();
        var settings = sine.AddComponent<SineMovement>();
        // The two fields are non-public, so they are set through reflection.
        foreach (var (field, value) in new[] { ("sineAmplitudeModifier", Amplitude), ("sineLengthModifier", Length) })
            typeof(SineMovement).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, value);

        var audio = new GameObject("Audio");
        audio.AddComponent<AudioSource>();
        var notes = audio.AddComponent<AudioManager>();
        notes.harmonyArray = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        notes.centerPoint = centre;

        var burst = new GameObject("Burst");
        burst.AddComponent<ParticleSystem>();
        burst.AddComponent<ParticleBurst>().centerPoint = centre;
        var death = new GameObject("Death Particles");
        death.AddComponent<ParticleSystem>();
        death.AddComponent<DeathParticleActivation>().centerBall = centre;

        // Template for obstacles: once it is built, Engine.Prefab takes it and its Drawer child
        // out of the scene, so tag searches skip it until copies are instantiated.
        var rig = new GameObject("Obstacle Rig") { tag = "Obstacle" };
        var obstacle = rig.AddComponent<SingleObstacle>();
        obstacle.capsule1 = rig.AddComponent<CapsuleCollider2D>();
        obstacle.capsule2 = rig.AddComponent<CapsuleCollider2D>();
        obstacle.capsule3 = rig.AddComponent<CapsuleCollider2D>();
        obstacle.obstacleDrawer = Child("Drawer", rig);
        Engine.Prefab(rig);
        var spawner = new GameObject("Spawner").AddComponent<ObstacleSpawner>();
        spawner.obstacleRig = rig;
        spawner.centerBall = centre;

        new GameObject("Orbit").AddComponent<Orbit>().cube = new GameObject("Cube");

        rail.scoreText = Ui<Text>("Score");
        rail.pressSpace = Ui<Text>("Press Space");
        rail.pressSpace.text = "press space";
        rail.title = Ui<Text>("Title");
        rail.title.text = "SINE RAIL";
        rail.whiteImage = Ui<Image>("White");
        rail.orbiter = ball;
        rail.obstacleRig = rig;
        rail.centerBall = centre;
        rail.handle = handle;
    }

    /// <summary>
    /// The position given is local, so it is an offset from the parent; the default is the parent's
    /// own origin.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// The CanvasRenderer is added first; the stub's Graphic fades by setting that renderer's
    /// alpha, which starts at 1.
    /// </summary>
    static T Ui<T>(string name) where T : Graphic, new()
    {
        var ui = new GameObject(name);
        ui.AddComponent<CanvasRenderer>();
        return ui.AddComponent<T>();
    }
}
