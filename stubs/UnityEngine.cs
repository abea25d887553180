// Stand-in for the Unity engine, which is not rebuilt: only the members that the game's scripts
// call, plus what the host (example/) needs to make objects, run a frame, press a key and select
// a UI object. Positions are 2D; a frame is a fixed 1/60 s.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    }

    public struct Quaternion { public static Quaternion identity; }
    public struct Bounds { public Vector2 size; }
    public enum KeyCode { Escape }

    public class Object
    {
        public string name;
        internal virtual bool dead => false;
        public static implicit operator bool(Object o) => o is not null && !o.dead;

        public static void DontDestroyOnLoad(GameObject g) { SceneManager.Unroot(g); SceneManager.kept.Add(g); }

        /// <summary>
        /// Destroys at once and calls only OnDisable, unlike Unity, which completes destruction
        /// after the frame's updates and also calls OnDestroy.
        /// </summary>
        public static void Destroy(GameObject g)
        {
            SceneManager.Unroot(g);
            g.transform.parent?.children.Remove(g.transform);
            g.Deactivate();
            g.destroyed = true;
        }

        /// <summary>
        /// The copy is not woken, unlike Unity, which runs Awake and OnEnable on an active instance
        /// before Instantiate returns.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector2 position, Quaternion rotation)
        {
            var copy = original.Copy(null);
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal bool destroyed;
        internal readonly List<Component> components = new();

        // A root of the active scene without a parent; a RectTransform under one or with ui set.
        public GameObject(string name, Transform parent = null, bool ui = false)
        {
            this.name = name;
            transform = Add(ui || parent is RectTransform ? new RectTransform() : new Transform());
            if (parent is null) SceneManager.GetActiveScene().roots.Add(this);
            else (transform.parent = parent).children.Add(transform);
        }

        public GameObject gameObject => this;
        internal override bool dead => destroyed || transform.parent is not null && transform.parent.gameObject.dead;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Sends no Awake or OnEnable, unlike Unity, which calls them at once on an active object;
        /// here they wait for SetActive(true) or the scene switch.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => Add(new T());

        T Add<T>(T c) where T : Component { c.gameObject = this; components.Add(c); return c; }

        public void SetActive(bool value)
        {
            if (!value) Deactivate();
            activeSelf = value;
            if (activeInHierarchy) Wake();
        }

        internal void Wake()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Wake();
            foreach (var t in transform.children.ToList()) if (t.gameObject.activeSelf) t.gameObject.Wake();
        }

        internal void Deactivate()
        {
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) { b.enabled = false; b.SendMessage("OnDisable"); }
            foreach (var t in transform.children.ToList()) t.gameObject.Deactivate();
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(parent is null ? name + "(Clone)" : name, parent) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Skip(1)) copy.Add(c.Clone());
            foreach (var t in transform.children) t.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        internal override bool dead => gameObject.dead;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector2 localPosition, localScale = new(1, 1);
        public Transform parent;
        internal readonly List<Transform> children = new();

        public Vector2 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            var world = position;
            SceneManager.Unroot(gameObject);
            parent?.children.Remove(this);
            (parent = p).children.Add(this);
            position = world;
        }
    }

    public class Collider2D : Component { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { public Vector2 size = new(1, 1); }
    public class Sprite : Object { public Vector2 size; }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component { public Sprite sprite; public Bounds bounds => new() { size = sprite.size }; }
    public class RectTransform : Transform { public Vector2 sizeDelta; }

    public class Camera : Component
    {
        public static Camera main;
        public float orthographicSize;
        /// <summary>
        /// Camera.main is the last camera made, unlike Unity, where it is an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public Camera() => main = this;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        bool muted;

        public bool mute { get => muted; set => Say((muted = value) ? "muted" : "unmuted"); }

        public void Play() => Say($"plays {clip.name} at volume {volume}{(muted ? ", muted" : "")}");
        public void PlayOneShot(AudioClip sound) => Say($"plays {sound.name}{(muted ? ", muted" : "")}");
        public void Stop() => Say("stops");
        void Say(string what) => Debug.Log($"Audio {gameObject.name} {what}");
    }

    // A message that throws is logged and the game goes on, as in Unity.
    public class MonoBehaviour : Component
    {
        internal bool awake, enabled, started;
        static readonly List<(MonoBehaviour target, string method, float time, float repeat)> invokes = new();

        /// <summary>
        /// Calls only this component's method and ignores a missing one, unlike Unity, which sends
        /// to every behaviour on the object and by default logs an error when none receives it.
        /// </summary>
        public void SendMessage(string method, params object[] args)
        {
            try { GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        internal void Wake()
        {
            if (!awake) { awake = true; SendMessage("Awake"); }
            if (!enabled) { enabled = true; SendMessage("OnEnable"); }
        }

        public void Invoke(string method, float delay) => InvokeRepeating(method, delay, 0);
        public void InvokeRepeating(string method, float delay, float rate) => invokes.Add((this, method, Time.time + delay, rate));
        public void CancelInvoke(string method) => invokes.RemoveAll(i => i.target == this && i.method == method);

        internal static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.target) continue;
                if (i.repeat > 0) invokes.Add((i.target, i.method, i.time + i.repeat, i.repeat));
                i.target.SendMessage(i.method);
            }
        }
    }

    public static class Screen { public static int width = 1080, height = 1920; }
    public static class Time { public static float deltaTime = 1f / 60, time; }

    public static class Input { public static KeyCode? pressed; public static bool GetKeyDown(KeyCode key) => pressed == key; }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Application
    {
        public static Action onBeforeRender;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        /// <summary>
        /// Values live in a text file in the working directory and are written on every set, unlike
        /// Unity, which stores them per platform.
        /// </summary>
        static readonly Dictionary<string, int> prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) { prefs[key] = value; Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
        static void Save() => File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
    }

    // The host's part: a frame runs Start, Update, Invokes, tweens, triggers, then the scene switch.
    public static class Engine
    {
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();

        static IEnumerable<GameObject> Active(IEnumerable<GameObject> objects) =>
            objects.Where(g => g.activeSelf).SelectMany(g => Active(g.transform.children.Select(t => t.gameObject)).Prepend(g));

        static List<MonoBehaviour> Behaviours() =>
            Active(SceneManager.kept.Concat(SceneManager.GetActiveScene().roots)).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        public static void Frame()
        {
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.SendMessage("Start"); }
            foreach (var b in behaviours) if (b && b.gameObject.activeInHierarchy) b.SendMessage("Update");
            MonoBehaviour.RunInvokes();
            Application.onBeforeRender?.Invoke();
            Contacts();
            Time.time += Time.deltaTime;
            Input.pressed = null;
            if (SceneManager.next != null) SceneManager.Switch();
        }

        static void Contacts()
        {
            var boxes = Active(SceneManager.GetActiveScene().roots).SelectMany(g => g.components.OfType<BoxCollider2D>()).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            // Triggers fire with no Rigidbody2D, unlike Unity, where one of the pair needs one.
            foreach (var a in boxes)
                foreach (var b in boxes)
                    if (a != b && (a.isTrigger || b.isTrigger) && Overlap(a, b) && now.Add((a, b)) && !touching.Contains((a, b)))
                        foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) m.SendMessage("OnTriggerEnter2D", b);
            touching = now;
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            var d = a.transform.position - b.transform.position;
            return Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        public readonly List<GameObject> roots = new();
    }

    public static class SceneManager
    {
        public static Action<Scene> sceneLoaded;
        public static readonly List<GameObject> kept = new();
        static Scene scene = new();
        internal static string next;

        public static Scene GetActiveScene() => scene;
        public static void LoadScene(string name) => next = name;
        internal static void Unroot(GameObject g) { scene.roots.Remove(g); kept.Remove(g); }

        internal static void Switch()
        {
            foreach (var g in scene.roots.ToList()) Object.Destroy(g);
            scene = new Scene { name = next };
            next = null;
            // sceneLoaded runs before the new objects' Awake and OnEnable, unlike Unity, where it
            // follows them.
            sceneLoaded?.Invoke(scene);
            foreach (var g in scene.roots.ToList()) if (g.activeSelf) g.Wake();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.UI { }
