// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members that src/ calls, behaving as Unity does where the game depends on it. It draws nothing and
// plays no sound. Engine, at the end, is not Unity's: it is how the host and the tests run frames
// and give input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
        static bool Dead(Object o) => o is null || o.destroyed;

        public static void Destroy(Object o) => Engine.destroys.Add(o);

        // Copies the GameObject with its components; an active copy runs Awake at once.
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            // Unlike Unity, which copies the whole hierarchy, this stub copies only the object's
            // own components, not its children. It also takes only a GameObject as the original.
            foreach (Component c in source.components.Skip(1))
            {
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            Engine.Wake(copy);
            return copy;
        }

        public static Object FindObjectOfType(Type type, bool includeInactive) =>
            Engine.objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unity also calls OnEnable and OnDisable on each change. This stub never calls them;
        /// activating only runs the first Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Engine.Wake(this);
            else
                Engine.StopRoutines();
        }

        public T GetComponent<T>() where T : Component => (T)components.FirstOrDefault(c => c is T);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                Engine.Wake(this);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// Unity's world position also applies the parents' rotation and scale. This stub only adds
        /// up local positions.
        /// </summary>
        public Vector3 position
        {
            get { return up == null ? localPosition : up.position + localPosition; }
            set { localPosition = up == null ? value : value - up.position; }
        }

        public Transform parent { get { return up; } set { SetParent(value); } }

        // Keeps the world position, as Unity's default does.
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            up?.children.Remove(this);
            up = p;
            p?.children.Add(this);
            position = world;
            Engine.Wake(gameObject);
        }

        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class SerializeFieldAttribute : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum ScreenOrientation { Portrait }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real screen size. This stub always gives 720 by 1280.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static ScreenOrientation orientation { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // One world unit per screen pixel, the screen's centre on the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
    }

    public class Renderer : Component
    {
        public virtual Bounds bounds => new Bounds();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        public override Bounds bounds => new Bounds
        {
            size = sprite == null ? new Vector3() : new Vector3(sprite.rect.width / sprite.pixelsPerUnit * transform.localScale.x,
                sprite.rect.height / sprite.pixelsPerUnit * transform.localScale.y, 0)
        };
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>
        /// Unity's sprite takes its pixels from the texture and uses the pivot. This stub ignores
        /// both and keeps only the rect and pixels per unit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Unity plays the clip when the source awakes with playOnAwake set and a clip assigned. In
        /// this stub, nothing plays until Play is called.
        /// </summary>
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TextAsset : Object
    {
        public string text;
        public override string ToString() => text;
    }

    public static class Resources
    {
        // A TextAsset from Resources/ beside the program, whatever the file's extension.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    // Kept in a plain text file beside the program, one "key<TAB>value" a line, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        // Not Unity's: the host and the tests point the prefs at another file.
        public static string path { get { return file; } set { file = value; prefs = null; } }

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : string.Empty;
        public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        // The language of the machine's culture, English when it is not one of the list.
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) && l != SystemLanguage.Unknown ? l : SystemLanguage.English;

        public static void Quit() { Engine.stopped = "Application.Quit"; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum KeyCode { Escape, RightArrow, LeftArrow }
    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static int touchCount => Engine.touches.Count;
        public static Touch GetTouch(int index) => Engine.touches[index];
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    /// <summary>
    /// Not Unity's: the player loop. One frame is 0.02 s: pending Starts, FixedUpdate, Update, due
    /// coroutines, then destroys and a scene load that was asked for.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        /// <summary>The scenes that can be loaded by name, as a build's scene list.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>Why the player stopped: Application.Quit, or a scene it does not have.</summary>
        public static string stopped;
        internal static string requested;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int wake;
            public bool done;
        }

        public static void Press(KeyCode key) => keys.Add(key);
        public static void Touch(float x, float y) => touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });

        public static void Clear()
        {
            foreach (GameObject o in objects.ToArray())
                Kill(o);
            routines.Clear();
            destroys.Clear();
            keys.Clear();
            touches.Clear();
            requested = stopped = null;
        }

        public static void Load(string scene)
        {
            Clear();
            scenes[scene]();
        }

        /// <summary>Runs n frames; false once the player has stopped.</summary>
        public static bool Frames(int n)
        {
            for (int i = 0; i < n && stopped == null; i++)
                Frame();
            return stopped == null;
        }

        static void Frame()
        {
            frame++;
            Time.time = frame * 0.02f;
            Time.deltaTime = 0.02f;
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // In Unity, FixedUpdate runs on its own fixed timestep, zero or several times a frame.
            // Here it runs exactly once a frame. LateUpdate is never called.
            foreach (MonoBehaviour b in Running())
                if (b.started && Runs(b))
                    Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in Running())
                if (b.started && Runs(b))
                    Call(b, "Update");
            foreach (Routine r in routines.ToArray())
                if (!r.done && r.wake <= frame)
                    Step(r);
            keys.Clear();
            touches.Clear();
            foreach (Object o in destroys.ToArray())
                Kill(o);
            destroys.Clear();
            if (requested != null)
            {
                if (scenes.ContainsKey(requested))
                    Load(requested);
                else
                    stopped = "scene " + requested + " is not part of this project";
            }
        }

        static MonoBehaviour[] Running() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.isActiveAndEnabled;

        // Awake for each component of an object, and of its children, that is active in the
        // hierarchy for the first time.
        internal static void Wake(GameObject o)
        {
            if (o.destroyed || !o.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in o.transform)
                Wake(child.gameObject);
        }

        // Finds the method by name, private ones and base classes' included; Unity logs what it throws.
        static void Call(MonoBehaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(b.GetType(), name)] = m;
            }
            try
            {
                // Unity runs a Start that returns IEnumerator as a coroutine. In this stub the
                // returned enumerator is dropped, so the body after the first line never runs.
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        // Runs the routine to its next yield: WaitForSeconds resumes on the first frame at or after
        // that much game time, anything else on the next frame.
        static void Step(Routine r)
        {
            if (r.body.MoveNext() && !r.done)
            {
                WaitForSeconds w = r.body.Current as WaitForSeconds;
                r.wake = frame + (w == null ? 1 : Math.Max(1, (int)Math.Ceiling(w.seconds / 0.02f - 0.001f)));
                // Waits that end in the same frame resume in the order they were asked for.
                routines.Remove(r);
                routines.Add(r);
            }
            else
            {
                r.done = true;
                routines.Remove(r);
            }
        }

        // The routines of a deactivated or destroyed object stop.
        internal static void StopRoutines()
        {
            foreach (Routine r in routines.Where(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy).ToArray())
            {
                r.done = true;
                routines.Remove(r);
            }
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform)
                    Kill(child.gameObject);
                foreach (Component c in g.components)
                    c.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
            StopRoutines();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>
    /// Unity's Button has an onClick event. This stub has none, and the host invokes the wired
    /// method itself.
    /// </summary>
    public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) { Engine.requested = sceneName; }
    }
}
