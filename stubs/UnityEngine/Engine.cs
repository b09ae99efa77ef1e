// Stand-in for the Unity engine, not Unity's own code: the frame loop with coroutines, invokes, instantiation
// and trigger contacts, and time, keys and the application, as src/, example/ and tests/ call them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>The host's side, which the Unity player does: the scenes, the keys and one frame step.</summary>
public static class Engine
{
    public static readonly List<System.Action> scenes = new();
    internal static readonly List<GameObject> scene = new();
    internal static readonly List<Routine> routines = new();
    internal static readonly List<Invoke> invokes = new();
    static HashSet<(CapsuleCollider2D, CapsuleCollider2D)> touching = new();
    internal static double now;
    static double fixedTime;
    static int frame;
    internal static int sceneToLoad = -1;

    internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public double at; public int frame; }
    internal class Invoke { public MonoBehaviour owner; public string name; public double next; public float rate; }

    /// <summary>The key goes down and up in the next frame.</summary>
    public static void Press(KeyCode key) { Input.down.Add(key); Input.up.Add(key); }

    /// <summary>Takes the object and its children out of the scene, as a prefab asset is held.</summary>
    public static void Prefab(GameObject obj) { foreach (var o in Tree(obj)) scene.Remove(o); }

    /// <summary>Runs one frame; false once Application.Quit has been called.</summary>
    public static bool Step(float deltaTime)
    {
        if (sceneToLoad >= 0)
        {
            scene.ForEach(o => o.destroyed = true);
            scene.Clear();
            routines.Clear();
            invokes.Clear();
            touching.Clear();
            var index = sceneToLoad;
            sceneToLoad = -1;
            scenes[index]();
        }
        frame++;
        now += deltaTime;
        Time.deltaTime = deltaTime;
        var fresh = Behaviours().Where(b => !b.begun).ToList();
        fresh.ForEach(b => Send(b, "Awake"));
        fresh.ForEach(b => { b.begun = true; Send(b, "Start"); });
        for (; fixedTime + 0.02 <= now; fixedTime += 0.02)
        {
            Each("FixedUpdate");
            Contacts();
        }
        Each("Update");
        foreach (var i in invokes.ToList())
            for (; invokes.Contains(i) && !i.owner.gameObject.destroyed && i.next <= now; i.next += i.rate) Send(i.owner, i.name);
        foreach (var r in routines.ToList())
            if (r.frame < frame && r.at <= now && !r.owner.gameObject.destroyed) Resume(r);
        Each("LateUpdate");
        Input.down.Clear();
        Input.up.Clear();
        return !Application.quitting;
    }

    // Runs to the next yield: WaitForSeconds resumes after that much time, anything else next frame.
    internal static void Resume(Routine routine)
    {
        routines.Remove(routine);
        if (!routine.steps.MoveNext()) return;
        routine.frame = frame;
        routine.at = routine.steps.Current is WaitForSeconds wait ? now + wait.seconds : 0;
        routines.Add(routine);
    }

    internal static object Send(MonoBehaviour behaviour, string message, params object[] args) =>
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

    static List<MonoBehaviour> Behaviours() => scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static void Each(string message)
    {
        foreach (var b in Behaviours())
            if (b.begun && !b.gameObject.destroyed) Send(b, message);
    }

    internal static IEnumerable<GameObject> Tree(GameObject obj) => obj.transform.children.SelectMany(t => Tree(t.gameObject)).Prepend(obj);

    // Copies the object with its children; references inside the copy, in arrays too, point at the copy.
    internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var copy = Copy(original, copies);
        object Map(object value) => value != null && copies.TryGetValue(value, out var mapped) ? mapped : value;
        foreach (var c in copies.Values.OfType<Component>().Where(c => c is not Transform))
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.GetValue(c) is System.Array array)
                {
                    array = (System.Array)array.Clone();
                    for (var i = 0; i < array.Length; i++) array.SetValue(Map(array.GetValue(i)), i);
                    f.SetValue(c, array);
                }
                else f.SetValue(c, Map(f.GetValue(c)));
            }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject Copy(GameObject original, Dictionary<object, object> copies)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        foreach (var c in original.components.Where(c => c is not Transform)) copies[c] = copy.Add(c.Copy());
        foreach (var child in original.transform.children) Copy(child.gameObject, copies).transform.parent = copy.transform;
        return copy;
    }

    // Enabled colliders of different objects whose boxes begin to overlap tell both objects' behaviours.
    static void Contacts()
    {
        var colliders = scene.SelectMany(o => o.components.OfType<CapsuleCollider2D>()).Where(c => c.enabled).ToList();
        var boxes = colliders.Select(Box).ToList();
        var overlapping = new HashSet<(CapsuleCollider2D, CapsuleCollider2D)>();
        for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
                if (colliders[i].gameObject != colliders[j].gameObject && Overlap(boxes[i], boxes[j])) overlapping.Add((colliders[i], colliders[j]));
        foreach (var (a, b) in overlapping.Except(touching).ToList())
        {
            Tell(a, b);
            Tell(b, a);
        }
        touching = overlapping;
    }

    static void Tell(Collider2D collider, Collider2D other)
    {
        foreach (var b in collider.gameObject.components.OfType<MonoBehaviour>().ToList())
            if (!collider.gameObject.destroyed) Send(b, "OnTriggerEnter2D", other);
    }

    static Vector3[] Box(CapsuleCollider2D c) => new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) }.Select(p => c.transform.position + c.transform.rotation
        * new Vector3(c.offset.x + p.Item1 * c.size.x / 2f, c.offset.y + p.Item2 * c.size.y / 2f, 0f)).ToArray();

    // Separating axes: both boxes' edges and the world's, so that boxes of no size are points.
    static bool Overlap(Vector3[] a, Vector3[] b) =>
        !new[] { a[1] - a[0], a[2] - a[1], b[1] - b[0], b[2] - b[1], Vector3.up, new Vector3(1f, 0f, 0f) }.Any(edge =>
        {
            float Min(Vector3[] box) => box.Min(v => edge.x * v.y - edge.y * v.x);
            float Max(Vector3[] box) => box.Max(v => edge.x * v.y - edge.y * v.x);
            return Max(a) < Min(b) || Max(b) < Min(a);
        });
}

public static class Time
{
    public static float time => (float)Engine.now;
    public static float deltaTime { get; internal set; }
}

public enum KeyCode { Space, Escape }

// A key that the host gives holds for that one frame.
public static class Input
{
    internal static readonly HashSet<KeyCode> down = new(), up = new();

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    public static bool GetKeyUp(string name) => GetKeyUp(System.Enum.Parse<KeyCode>(name, true));
}

public static class Application
{
    public static int targetFrameRate = -1;
    internal static bool quitting;

    public static void Quit() => quitting = true;
}

public static class Debug
{
    public static void Log(object message) => System.Console.WriteLine(message);
}
