// Unityエンジンのスタンドイン（代役）：スクリプトが呼ぶものと、フレーム・コルーチン・トリガー接触だけ
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class HeaderAttribute(string header) : System.Attribute;

public class RangeAttribute(float min, float max) : System.Attribute;

public class SerializeField : System.Attribute;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public override string ToString() => System.FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
}

public class GameObject
{
    public string name;
    public string tag = "Untagged";
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Only the flag changes; unlike Unity, no OnEnable or OnDisable runs.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    // private なメソッドにも届く
    public void SendMessage(string methodName, object value)
    {
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
        {
            // A missing method is silently skipped, where Unity's SendMessage logs an error by
            // default.
            Engine.Call(behaviour, methodName, value);
        }
    }
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class Transform : Component
{
    public Vector3 position;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
}

public class Camera : Component
{
    public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault();
}

public class Rigidbody2D : Component
{
    /// <summary>
    /// Nothing here adds gravity, which a default Unity Rigidbody2D has.
    /// </summary>
    public Vector2 velocity;
}

// 位置を中心にした箱
public class Collider2D : Component
{
    /// <summary>
    /// Unity's Collider2D has no size, BoxCollider2D does; here every collider is such a box.
    /// </summary>
    public Vector2 size = new Vector2(1, 1);
    public bool isTrigger;

    internal bool Overlaps(Collider2D other)
    {
        Vector3 a = transform.position, b = other.transform.position;
        return System.Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && System.Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
    }
}

public class Animator : Component
{
    private Dictionary<string, bool> bools = new();

    public void SetBool(string name, bool value) => bools[name] = value;

    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

// 空のプレースホルダー
public class Sprite
{
    public string name;
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public bool flipX;
    public bool enabled = true;
}

public class AudioClip;

// 鳴らしたクリップを覚えるだけ
public class AudioSource : Component
{
    public List<AudioClip> played = new();

    public void PlayOneShot(AudioClip clip) => played.Add(clip);
}

public static class Input
{
    // ホストが決める
    public static Dictionary<string, float> axes = new();

    /// <summary>
    /// An axis never set gives 0 here; Unity throws ArgumentException for an axis not set up.
    /// </summary>
    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Time
{
    /// <summary>
    /// Fixed in this stub; in Unity it is the last frame's varying length outside FixedUpdate.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public static class Random
{
    private static System.Random random = new();

    /// <summary>
    /// Never reaches 1 here, while Unity's value includes 1.
    /// </summary>
    public static float value => random.NextSingle();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Mathf
{
    public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class AsyncOperation
{
    public bool allowSceneActivation = true;
    public bool isDone;
    public float progress => isDone ? 1 : 0.9f;
    internal System.Action apply;
}

// フレームループ：ホストが Step で1フレームずつ進める
public static class Engine
{
    internal static List<GameObject> objects = new();
    internal static List<AsyncOperation> operations = new();
    private static List<Routine> routines = new();
    private static HashSet<(Collider2D, Collider2D)> contacts = new();
    private static int frame;

    private class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public int wake;
    }

    // 前のシーンのものを消す
    internal static void Clear()
    {
        objects.Clear();
        operations.Clear();
        routines.Clear();
        contacts.Clear();
    }

    internal static void Call(MonoBehaviour behaviour, string methodName, object value = null)
    {
        MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
    {
        Routine routine = new() { owner = owner, body = body };
        routines.Add(routine);
        Advance(routine);
    }

    // null は次のフレーム、WaitForSeconds はその秒数のあと
    private static void Advance(Routine routine)
    {
        if (!routine.body.MoveNext())
        {
            routines.Remove(routine);
        }
        float seconds = (routine.body.Current as WaitForSeconds)?.seconds ?? 0;
        routine.wake = frame + System.Math.Max(1, (int)System.Math.Ceiling(seconds / Time.deltaTime - 0.01));
    }

    public static void Step()
    {
        frame++;
        List<GameObject> active = objects.Where(o => o.activeSelf).ToList();
        List<MonoBehaviour> behaviours = active.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        behaviours.ForEach(b => Call(b, "FixedUpdate"));

        // 物理：速度で動かし、トリガーに入った時に知らせる
        foreach (Rigidbody2D body in active.Select(o => o.GetComponent<Rigidbody2D>()).Where(r => r != null))
        {
            body.transform.position.x += body.velocity.x * Time.deltaTime;
            body.transform.position.y += body.velocity.y * Time.deltaTime;
        }
        List<Collider2D> colliders = active.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
        foreach (Collider2D zone in colliders.Where(c => c.isTrigger))
        {
            foreach (Collider2D other in colliders.Where(c => c != zone))
            {
                if (!zone.Overlaps(other))
                {
                    contacts.Remove((zone, other));
                }
                else if (contacts.Add((zone, other)))
                {
                    // Only the trigger's object is told and no Rigidbody2D is needed; Unity
                    // messages both objects and needs a body on one.
                    zone.gameObject.SendMessage("OnTriggerEnter2D", other);
                }
            }
        }
        behaviours.ForEach(b => Call(b, "Update"));

        foreach (AsyncOperation operation in operations.Where(o => o.allowSceneActivation).ToList())
        {
            operations.Remove(operation);
            operation.apply();
            operation.isDone = true;
        }
        // 非表示になったオブジェクトのコルーチンは止まる
        foreach (Routine routine in routines.ToList())
        {
            if (!routine.owner.gameObject.activeSelf)
            {
                routines.Remove(routine);
            }
            else if (frame >= routine.wake && (routine.body.Current as AsyncOperation)?.isDone != false)
            {
                Advance(routine);
            }
        }
    }
}
