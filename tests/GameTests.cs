// A test for each thing the game does, through the scene that example/ builds, then the rules those rest on.
// The engine's state is static, as in Unity, so the tests run one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads scene 0 afresh, but the engine's clock is static and keeps running from test to
/// test, so every timing is measured from Time.time at that moment, not from zero.
/// </summary>
public class GameTests
{
    /// <summary>
    /// One frame is shorter than the engine's fixed step of 0.02 s, so each frame runs zero or one
    /// FixedUpdate, about 50 per second.
    /// </summary>
    const float Frame = 1f / 60f;

    static GameTests() => Engine.scenes.Add(Scene.Build);

    static RailMovement Load()
    {
        // The load only marks the scene; this step destroys the old one, builds the new one and
        // runs Awake and Start before the lookup.
        SceneManager.LoadScene(0);
        Engine.Step(Frame);
        return GameObject.FindWithTag("Player").GetComponent<RailMovement>();
    }

    static RailMovement Started()
    {
        var rail = Load();
        Press();
        Run(3.05f);
        return rail;
    }

    static void Press(KeyCode key = KeyCode.Space)
    {
        Engine.Press(key);
        // The key is down and up for this one step only; Input's sets are cleared at its end.
        Engine.Step(Frame);
    }

    static void Run(float seconds)
    {
        // Steps until the game clock reaches the end, so the last frame may pass it by less than
        // one Frame.
        for (var end = Time.time + seconds; Time.time < end;) Engine.Step(Frame);
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static GameObject[] Obstacles() => GameObject.FindGameObjectsWithTag("Obstacle");
    static float Alpha(Component ui) => ui.GetComponent<CanvasRenderer>().GetAlpha();
    static float Private(object o, string field) => (float)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");
    static float Degrees(Vector3 from, Vector3 to, Func<Vector3, float> x, Func<Vector3, float> y) => MathF.Atan2(y(to - from), x(to - from)) * 180f / MathF.PI;
    /// <summary>
    /// Engine.Contacts looks only at enabled colliders, so the ball can touch nothing.
    /// </summary>
    static void Untouchable(RailMovement rail) => rail.orbiter.GetComponent<CapsuleCollider2D>().enabled = false;

    static void AsPlaced(GameObject rig, RailMovement rail, float spawnXheigth, float offsetYSpawn)
    {
        // The side the rig came on decides the expected x, spawnXheigth or its negative, and where
        // its up vector must point: along x toward the other side, so a rig at positive x points
        // up toward negative x.
        var side = Math.Sign(rig.transform.position.x);
        Near(new Vector3(side * spawnXheigth, rail.transform.position.y + offsetYSpawn, 0f), rig.transform.position);
        Near(new Vector3(-side, 0f, 0f), rig.transform.rotation * Vector3.up);
    }

    [Fact]
    public void Space_on_the_title_fades_it_and_starts_the_run_three_seconds_later()
    {
        var rail = Load();
        var camera = GameObject.FindWithTag("MainCamera").transform;
        Assert.Equal(1f, Alpha(rail.title));
        Press();
        // The stub's CrossFadeAlpha sets alpha at once, so the press has already faded all three.
        Assert.Equal(0f, Alpha(rail.title) + Alpha(rail.pressSpace) + Alpha(rail.scoreText));
        Run(2.9f);
        Assert.False(rail.started);
        // 2.9 s and then 0.15 s bracket the three-second delay, allowing one frame of overshoot.
        Run(0.15f);
        Assert.True(rail.started);
        Assert.Equal(1f, Alpha(rail.scoreText));
        Assert.Contains("ScaleTrigger", rail.orbiter.GetComponent<Animator>().triggers);
        Assert.Contains("HandleTrigger", rail.handle.GetComponent<Animator>().triggers);
        var y = camera.position.y;
        Run(0.5f);
        Assert.True(camera.position.y > y);
    }

    [Fact]
    public void Scene_load_hands_the_sine_settings_to_the_rail_and_the_camera()
    {
        var rail = Load();
        Assert.Equal(Scene.Amplitude, Private(rail, "sineAmplitudeModifier"));
        Assert.Equal(Scene.Length, Private(rail, "sineLengthModifier"));
        Assert.Equal(Scene.Length, Private(Find<UpwardsMotion>("Main Camera"), "sineLengthModifier"));
    }

    [Fact]
    public void The_centre_follows_the_sine_rail_and_the_camera_climbs_with_it()
    {
        var rail = Started();
        Run(0.5f);
        var t = Time.time;
        // Worked values: at t = 4, with amplitude 2 and length 2, the centre should stand near
        // (-1.51, 8, 0).
        Near(new Vector3(Mathf.Sin(t) * Scene.Amplitude, t * Scene.Length, 0f), rail.transform.position);
        // The camera keeps x at 0 and z at -5, while its y matches the centre's.
        Near(new Vector3(0f, t * Scene.Length, -5f), GameObject.FindWithTag("MainCamera").transform.position);
    }

    [Fact]
    public void The_score_counts_fixed_steps_and_shows_a_tenth()
    {
        var rail = Started();
        var score = rail.score;
        Run(1f);
        // Fixed steps of 0.02 s give 50 per second; 49 to 51 allows for where the second's edges
        // fall between steps.
        Assert.InRange(rail.score - score, 49, 51);
        // Integer division: a score of 157 shows as 15.
        Assert.Equal((rail.score / 10).ToString(), rail.scoreText.text);
    }

    [Fact]
    public void The_ball_circles_the_centre_flips_on_space_and_the_line_joins_them()
    {
        var rail = Started();
        var ball = rail.orbiter.transform;
        float Angle() => Degrees(rail.transform.position, ball.position, v => v.x, v => v.y);
        foreach (var speed in new[] { 5f, -5f })
        {
            var (angle, time) = (Angle(), Time.time);
            Run(1f);
            // Over one second at 5 degrees per second the angle should grow by 5, to two decimals;
            // the press then flips the direction, so the second pass expects -5.
            Assert.Equal(speed * (Time.time - time), Angle() - angle, 2);
            Press();
        }
        Assert.Equal(5f, Vector3.Distance(ball.position, rail.transform.position), 3);
        // The handle's line runs from the centre at index 0 to the ball at index 1.
        Near(rail.transform.position, Find<LineRenderer>("Handle").GetPosition(0));
        Near(ball.position, Find<LineRenderer>("Handle").GetPosition(1));
    }

    [Fact]
    public void Space_during_a_run_plays_one_harmony_note()
    {
        Started();
        Press();
        // Assert.Single fails unless exactly one clip was played and returns that clip, which must
        // be one of the three harmony clips.
        var played = Assert.Single(Find<AudioSource>("Audio").played);
        Assert.InRange(Array.IndexOf(Find<AudioManager>("Audio").harmonyArray, played), 0, 2);
    }

    [Fact]
    public void Space_during_a_run_bursts_one_particle()
    {
        Started();
        Press();
        Assert.Equal(1, Find<ParticleSystem>("Burst").particleCount);
    }

    [Fact]
    public void The_trail_grows_each_frame_of_a_run_up_to_its_maximum()
    {
        var rail = Started();
        var trail = rail.orbiter.GetComponent<TrailRenderer>();
        Assert.InRange(trail.time, 0f, 0.005f);
        var time = trail.time;
        for (var i = 0; i < 10; i++) Engine.Step(Frame);
        // Ten frames add 0.01, so the trail grows by 0.001 a frame.
        Assert.Equal(time + 0.01f, trail.time, 4);
        // With the maximum set to the current length, further frames may overshoot it by at most
        // one step of 0.001.
        rail.maxTailLength = trail.time;
        Run(0.5f);
        Assert.InRange(trail.time, rail.maxTailLength, rail.maxTailLength + 0.0011f);
    }

    [Fact]
    public void Obstacles_come_during_a_run_faster_and_faster()
    {
        var rail = Load();
        // Without the scene's spawner, every rig seen comes from the run itself.
        MonoBehaviour.Destroy(GameObject.Find("Spawner"));
        Untouchable(rail);
        Press();
        Run(3.05f);
        var seen = new HashSet<GameObject>();
        var spawns = new List<float> { Time.time };
        for (var end = Time.time + 50f; Time.time < end;)
        {
            Engine.Step(Frame);
            // HashSet.Add returns true only for a rig not yet seen, so each new rig's spawn time
            // is recorded once, on the frame it appears.
            foreach (var rig in Obstacles().Where(seen.Add))
            {
                spawns.Add(Time.time);
                AsPlaced(rig, rail, rail.spawnXheigth, rail.offsetYSpawn);
            }
        }
        // The first rig comes within 5 s of the start, and the last gap between rigs is more than
        // half a second shorter than the gap between the first two.
        Assert.InRange(spawns[1] - spawns[0], 0f, 5f);
        Assert.True(spawns[^1] - spawns[^2] < spawns[2] - spawns[1] - 0.5f);
    }

    [Fact]
    public void The_spawner_places_a_rig_every_ten_seconds_run_or_no_run()
    {
        var rail = Load();
        Untouchable(rail);
        // With no press no run starts, yet no rig exists at 9.9 s, exactly one does 0.2 s later,
        // and a second appears 10 s after that.
        Run(9.9f);
        Assert.Empty(Obstacles());
        Run(0.2f);
        var spawner = Find<ObstacleSpawner>("Spawner");
        AsPlaced(Assert.Single(Obstacles()), rail, spawner.spawnXheigth, spawner.offsetYSpawn);
        Run(10f);
        Assert.Equal(2, Obstacles().Length);
    }

    [Fact]
    public void A_new_rig_lays_four_waypoints_and_draws_its_capsules_along_them()
    {
        var rail = Load();
        // A copy of the template joins the scene; its Start runs in the next step.
        var rig = MonoBehaviour.Instantiate(rail.obstacleRig, new Vector3(0f, 100f, 0f), Quaternion.identity).GetComponent<SingleObstacle>();
        Run(0.5f);
        var w = rig.waypointGameobjects.Select(o => o.transform.localPosition).ToArray();
        Near(new Vector3(), w[0]);
        // Waypoint 0 sits at the rig's origin, 1 straight up between a quarter and a half of
        // ObstacleDistance, 2 sideways from 1 by ObstacleHorizontal, and 3 at height
        // ObstacleDistance straight above 2, with the drawer at 3.
        Assert.InRange(w[1].y, rig.ObstacleDistance / 4f, rig.ObstacleDistance / 2f);
        Near(w[1] + new Vector3(Math.Sign(w[2].x) * rig.ObstacleHorizontal, 0f, 0f), w[2]);
        Near(new Vector3(w[2].x, rig.ObstacleDistance, 0f), w[3]);
        Near(w[3], rig.obstacleDrawer.transform.localPosition);
        var capsules = new[] { rig.capsule1, rig.capsule2, rig.capsule3 };
        for (var i = 0; i < 3; i++)
        {
            var length = Vector3.Distance(w[i], w[i + 1]);
            // The middle capsule lies along x and the other two along y; each is 1 wide, as long
            // as its segment and centred on its midpoint.
            Near(i == 1 ? new Vector3(length, 1f, 0f) : new Vector3(1f, length, 0f), new Vector3(capsules[i].size.x, capsules[i].size.y, 0f));
            Near(Vector3.Lerp(w[i], w[i + 1], 0.5f), new Vector3(capsules[i].offset.x, capsules[i].offset.y, 0f));
        }
    }

    [Fact]
    public void The_collector_destroys_an_obstacle_it_touches()
    {
        var rail = Load();
        // Placed at the collector, the rig overlaps it from the first fixed step.
        var rig = MonoBehaviour.Instantiate(rail.obstacleRig, GameObject.Find("Collector").transform.position, Quaternion.identity);
        Assert.Contains(rig, Obstacles());
        Run(0.1f);
        Assert.DoesNotContain(rig, Obstacles());
    }

    [Fact]
    public void Touching_an_obstacle_ends_the_run_and_reloads_the_scene()
    {
        var rail = Started();
        var ball = rail.orbiter;
        var particles = Find<ParticleSystem>("Death Particles");
        MonoBehaviour.Instantiate(rail.obstacleRig, ball.transform.position, Quaternion.identity);
        // 0.05 s covers at least two fixed steps, enough for the overlap to register.
        Run(0.05f);
        Assert.NotEmpty(ball.GetComponent<AudioSource>().played);
        Assert.Equal(0f, ball.transform.parent.GetComponent<Rotater>().rotateSpeed);
        Assert.False(rail.started);
        Assert.True(rail.gameOver);
        Assert.Equal(1f, Alpha(rail.whiteImage));
        var emitted = particles.particleCount;
        Engine.Step(Frame);
        // After the run ends, the death particles emit one per frame.
        Assert.Equal(emitted + 1, particles.particleCount);
        Run(3f);
        var fresh = GameObject.FindWithTag("Player").GetComponent<RailMovement>();
        Assert.NotSame(rail, fresh);
        Assert.False(fresh.started || fresh.gameOver || fresh.score > 0);
        Assert.Equal(1f, Alpha(fresh.title));
    }

    [Fact]
    public void Escape_quits()
    {
        Load();
        Engine.Press(KeyCode.Escape);
        // Step returns false on the very frame Escape is pressed.
        Assert.False(Engine.Step(Frame));
    }

    [Fact]
    public void The_orbiter_circles_its_cube_at_its_radius()
    {
        Load();
        var orbit = Find<Orbit>("Orbit");
        var cube = GameObject.Find("Cube").transform;
        float Angle() => Degrees(cube.position, orbit.transform.position, v => v.z, v => v.x);
        var (angle, time) = (Angle(), Time.time);
        Run(0.5f);
        Assert.Equal(orbit.rotationSpeed * (Time.time - time), Angle() - angle, 1);
        Assert.Equal(orbit.radius, Vector3.Distance(orbit.transform.position, cube.position), 3);
    }

    [Fact]
    public void StartMov_sets_the_rail_at_once_and_starts_after_the_delay()
    {
        var rail = Load();
        rail.startMov(1.5f, 3f);
        var time = Time.time;
        Assert.Equal(1.5f, Private(rail, "sineAmplitudeModifier"));
        Assert.Equal(3f, Private(rail, "sineLengthModifier"));
        Run(2.95f);
        Assert.False(rail.started);
        Run(0.1f);
        Assert.True(rail.started);
        Assert.InRange(rail.startTime, time + 2.999f, time + 3f + Frame);
    }

    [Fact]
    public void Presses_before_the_run_or_after_game_over_change_nothing()
    {
        var rail = Load();
        var rotater = rail.orbiter.transform.parent.GetComponent<Rotater>();
        Press();
        Run(1f);
        Assert.Equal(0, rail.score);
        Run(2.05f);
        // gameOver is set by hand, so the press afterwards must leave the rotation speed, the
        // notes and the bursts as they were.
        rail.gameOver = true;
        Press();
        Assert.Equal(5f, rotater.rotateSpeed);
        Assert.Empty(Find<AudioSource>("Audio").played);
        Assert.Equal(0, Find<ParticleSystem>("Burst").particleCount);
    }

    [Fact]
    public void Contacts_with_anything_but_an_obstacle_change_nothing()
    {
        var rail = Started();
        foreach (var place in new[] { rail.orbiter, GameObject.Find("Collector") })
        {
            var probe = new GameObject("Probe");
            probe.AddComponent<CapsuleCollider2D>().size = new Vector2(1f, 1f);
            // The probes sit on the ball and on the collector and keep the default Untagged tag;
            // both must still exist afterwards.
            probe.transform.position = place.transform.position;
        }
        Run(0.1f);
        Assert.False(rail.gameOver);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == "Probe"));
    }

    [Fact]
    public void Harmony_notes_never_repeat_an_index_in_a_row()
    {
        // Minimum 0 is included and maximum 3 excluded, so only 0, 1 and 2 may come, and none of
        // 200 draws may repeat the one before it.
        var last = AudioManager.generateRandomNumber(0, 3);
        for (var i = 0; i < 200; i++)
        {
            var next = AudioManager.generateRandomNumber(0, 3);
            Assert.InRange(next, 0, 2);
            Assert.NotEqual(last, next);
            last = next;
        }
    }

    [Fact]
    public void The_spawn_interval_stops_dropping_at_a_quarter_second()
    {
        var rail = Started();
        Untouchable(rail);
        // Set just above the floor; after 4.1 s it must rest at exactly 0.25.
        rail.SpawnFrequency = 0.3f;
        Run(4.1f);
        Assert.Equal(0.25f, rail.SpawnFrequency, 4);
    }
}
