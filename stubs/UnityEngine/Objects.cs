// Stand-in for the Unity engine, not Unity's own code: objects, components, and the renderers, sound and particles
// that draw and play nothing but keep what they are given, as src/, example/ and tests/ call them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class GameObject
{
    public string name, tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    internal bool destroyed;

    // A new object joins the running scene.
    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    /// <summary>
    /// Unlike Unity, which calls Awake as a component is added to an active object, this only
    /// attaches it; Awake and Start run at the next Engine.Step.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() => Add(new T());

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name);
    public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => o.tag == tag).ToArray();
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
    internal Component Copy() => (Component)MemberwiseClone();
}

// A child's world position and turn follow its parent's; there is no scale.
public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    /// <summary>
    /// Setting the parent keeps the local position and rotation, so the world position changes;
    /// Unity's parent setter keeps the world position instead.
    /// </summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : parent.rotation.inverse * value;
    }

    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        var turn = Quaternion.AngleAxis(angle, axis);
        position = point + turn * (position - point);
        rotation = turn * rotation;
    }
}

public class MonoBehaviour : Component
{
    internal bool begun;

    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, steps = routine });

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Engine.invokes.Add(new Engine.Invoke { owner = this, name = methodName, next = Engine.now + time, rate = repeatRate });

    public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);

    /// <summary>
    /// The object and its children leave the scene at once, while Unity destroys objects only after
    /// the current update loop.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        foreach (var o in Engine.Tree(obj))
        {
            o.destroyed = true;
            Engine.scene.Remove(o);
        }
        obj.transform.parent = null;
    }
}

public class SerializeField : System.Attribute { }

public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class Collider2D : Component { public bool enabled = true; }

public class CapsuleCollider2D : Collider2D { public Vector2 size, offset; }

public class AudioClip { }

public class AudioSource : Component
{
    public AudioClip clip;
    public readonly List<AudioClip> played = new();

    public void Play() => played.Add(clip);
    public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
}

public class ParticleSystem : Component
{
    public float emissionRate;
    public int particleCount { get; private set; }

    public void Emit(int count) => particleCount += count;
}

public class TrailRenderer : Component { public float time; }

public class LineRenderer : Component
{
    readonly Vector3[] positions = new Vector3[2];

    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class Animator : Component
{
    public readonly List<string> triggers = new();

    public void SetTrigger(string name) => triggers.Add(name);
}

public class CanvasRenderer : Component
{
    float alpha = 1f;

    public void SetAlpha(float alpha) => this.alpha = alpha;
    public float GetAlpha() => alpha;
}
