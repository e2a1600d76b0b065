// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members the game's scripts call, and Engine, the host's part that runs frames. No renderer, no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class CreateAssetMenuAttribute : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public enum KeyCode { Alpha1, Alpha2, Alpha3, Escape }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            var d = target - current;
            return d.magnitude <= maxDistanceDelta ? target : current + d.normalized * maxDistanceDelta;
        }

        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Rotations about z are all the scripts need.
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        /// <summary>
        /// Only z is read; x and y always come out 0, unlike Unity's full Euler angles.
        /// </summary>
        public Vector3 eulerAngles => new Vector3(0, 0, (MathF.Atan2(z, w) * 2 * Mathf.Rad2Deg + 360) % 360);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var a = axis.normalized * MathF.Sin(angle / Mathf.Rad2Deg / 2);
            return new Quaternion(a.x, a.y, a.z, MathF.Cos(angle / Mathf.Rad2Deg / 2));
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame lasts exactly 0.02 seconds here, so Time.time is frame × 0.02; Unity's
        /// deltaTime varies with real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    // The host sets what is held; a key put in keysDown is down for the next frame only.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// An axis never set reads 0 here; Unity throws for an axis not defined in the Input
        /// Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetMouseButton(int button) => button == 0 && mouseButton;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Object
    {
        public string name;
        internal virtual bool alive => true;
        public static implicit operator bool(Object o) => o != null && o.alive;

        /// <summary>
        /// Only GameObjects are copied here, and only their own components, shallowly. Children are
        /// left out, and references inside the copy still point at the original's objects. Unity
        /// also takes components, clones the hierarchy and remaps such references.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, activeSelf = source.activeSelf };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.Wake();
            return copy as T;
        }

        /// <summary>
        /// Only a GameObject is handled here; Unity can also destroy a single component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.doomed.Add((obj as GameObject, Time.time + t));
        public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        internal override bool alive => !destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.CompareTag(tag));

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.awake).ToArray())
                {
                    b.Send("OnEnable");
                }
                Wake();
            }
        }

        // Awake, then OnEnable, on each script not yet woken, once the object is active.
        internal void Wake()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
            {
                if (activeInHierarchy && !b.awake)
                {
                    b.awake = true;
                    b.Send("Awake");
                    b.Send("OnEnable");
                }
            }
        }

        internal void SendMessage(string message, object arg)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
            {
                b.Send(message, arg);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override bool alive => gameObject.alive;
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Positions follow the parent's; rotations and scales are the object's own.
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale do not move the child's world
            // position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.AngleAxis(value.z, new Vector3(0, 0, 1));
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            this.parent = parent;
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal void Send(string message, params object[] args)
        {
            if (!messages.TryGetValue((GetType(), message), out var method))
            {
                method = messages[(GetType(), message)] = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine. A routine whose object is inactive
        /// only pauses here, while Unity stops it when the object is deactivated.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
        public bool flipY;
    }

    public class Camera : Component
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// Returns the point unchanged, so screen and world coordinates coincide here; Unity maps
        /// through the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>
    /// velocity is stored but never applied, and MovePosition moves at once. In Unity, physics
    /// moves the body by velocity, and MovePosition takes effect in the next physics step.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public Vector2 position => transform.position;
        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // The host: one scene, run a frame at a time.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, float due)> doomed = new List<(GameObject, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        public static int frame;
        public static string loadedScene;

        public static IEnumerable<T> All<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        // A prefab is an asset, not a scene object: it gets no frames, only copies.
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            return go;
        }

        public static void LoadScene(string sceneName)
        {
            loadedScene = sceneName;
            objects.ForEach(o => Object.Destroy(o));
        }

        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            frame = 0;
            Time.time = 0;
            loadedScene = null;
            Input.axes.Clear();
            Input.keysDown.Clear();
            Input.mouseButton = false;
            Input.mousePosition = Vector3.zero;
        }

        internal static void Resume(Routine r)
        {
            r.frame = frame;
            if (!routines.Contains(r))
            {
                routines.Add(r);
            }
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.wake = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }

        public static void Step()
        {
            foreach (var d in doomed.Where(d => d.due <= Time.time).ToArray())
            {
                doomed.Remove(d);
                d.obj.destroyed = true;
                objects.Remove(d.obj);
            }
            routines.RemoveAll(r => !r.owner);
            foreach (var o in objects.ToArray())
            {
                o.Wake();
            }
            foreach (var b in All<MonoBehaviour>().Where(b => !b.started).ToArray())
            {
                b.started = true;
                b.Send("Start");
            }
            Each("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.owner.gameObject.activeInHierarchy && r.frame < frame && r.wake <= Time.time)
                {
                    Resume(r);
                }
            }
            Each("LateUpdate");
            Contacts();
            Input.keysDown.Clear();
            frame++;
            Time.time = frame * Time.deltaTime;
        }

        static void Each(string message)
        {
            foreach (var b in All<MonoBehaviour>().ToArray())
            {
                if (b.started && b.gameObject.activeInHierarchy)
                {
                    b.Send(message);
                }
            }
        }

        // Two circles that begin to overlap meet once: triggers if either is one, else a collision.
        static void Contacts()
        {
            var colliders = All<CircleCollider2D>().ToArray();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // Radii are not scaled by the transform, and no Rigidbody2D is needed here.
                    // Unity scales them and needs one on at least one collider of the pair for
                    // either message.
                    if (Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Except(touching).ToArray())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
            touching = now;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public class Text : Component
    {
        public string text;
        public Color color = new Color(1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only destroys the current objects and records the name; no new scene's objects appear,
        /// as they would in Unity.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
