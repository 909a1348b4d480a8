// Stand-in for the engine's runtime (its frame loop, Time, Screen, Input, Application, Resources, WaitForSeconds), with Engine as the surface the host and the tests drive.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver }

    public enum TouchPhase { Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.m_deltaTime; }
        }
    }

    /// <summary>
    /// Width and height are fixed at 800 by 480 in this stub, unlike Unity, where they give the
    /// current screen or window size in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 800; }
        }

        public static int height
        {
            get { return 480; }
        }
    }

    public static class Input
    {
        public static int touchCount
        {
            get { return Engine.m_tap == null ? 0 : 1; }
        }

        /// <summary>
        /// The tap of this frame, origin bottom-left.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            Vector2 tap = Engine.m_tap.Value;
            Touch touch = new Touch();
            touch.phase = TouchPhase.Ended;
            touch.position = new Vector2(tap.x, Screen.height - tap.y);
            return touch;
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // The PERSISTENT_DATA_PATH environment variable, or else the current directory, in
                // this stub, unlike Unity, which gives a fixed per-application folder chosen by
                // the platform.
                return string.IsNullOrEmpty(path) ? Directory.GetCurrentDirectory() : path;
            }
        }

        /// <summary>
        /// The level is replaced at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.m_nextLevel = name;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// A registered prefab, else the file of that name under Resources/ beside the program: a
        /// Font for a font, a Texture2D for an image; null where there is none.
        /// </summary>
        public static Object Load(string path, System.Type systemTypeInstance)
        {
            Object asset;
            if (!Engine.m_assets.TryGetValue(path, out asset)) {
                string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
                if (files.Length > 0) {
                    string extension = Path.GetExtension(files[0]).ToLowerInvariant();
                    asset = extension == ".ttf" || extension == ".otf" ? new Font() : new Texture2D();
                    asset.name = Path.GetFileName(path);
                }
                Engine.m_assets[path] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    /// <summary>
    /// One thing that a frame showed: a GUI label, box, button or texture, a GUIText's text, or a
    /// rendered object at its screen point; all in tap coordinates, origin top-left.
    /// </summary>
    public class Shown
    {
        public string kind;
        public string text;
        public Rect rect;
        public GameObject gameObject;

        public override string ToString()
        {
            string point = System.Math.Round(rect.x) + "," + System.Math.Round(rect.y);
            if (kind == "object") {
                return kind + " " + point + " " + text;
            }
            if (kind == "text") {
                return kind + " \"" + text.Replace("\n", "\\n") + "\"";
            }
            string shown = kind == "label" ? "\"" + text + "\"" : text;
            return kind + " " + shown + " " + point + " " + System.Math.Round(rect.width) + "x" + System.Math.Round(rect.height);
        }
    }

    /// <summary>
    /// The engine loop: levels built by registered builders, and frames at a fixed 30 a second of
    /// simulated time.
    /// </summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour m_owner;
            public IEnumerator m_body;
            public double m_resume;
        }

        /// <summary>
        /// Fixed at a thirtieth of a second in this stub, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        internal static float m_deltaTime = 1.0f / 30.0f;
        internal static List<GameObject> m_objects = new List<GameObject>();
        internal static List<Object> m_destroy = new List<Object>();
        internal static Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        internal static string m_nextLevel;
        internal static Vector2? m_tap;

        static Dictionary<string, System.Action> m_levels = new Dictionary<string, System.Action>();
        static Dictionary<(System.Type, string, int), MethodInfo> m_methods = new Dictionary<(System.Type, string, int), MethodInfo>();
        static List<Routine> m_routines = new List<Routine>();
        static List<Shown> m_shown = new List<Shown>();
        static List<Shown> m_lastFrame = new List<Shown>();
        static double m_time;

        public static void RegisterLevel(string name, System.Action builder)
        {
            m_levels[name] = builder;
        }

        /// <summary>
        /// Resources.Load finds the prefab under the path; the prefab itself leaves the scene.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            m_objects.Remove(prefab);
            m_assets[path] = prefab;
        }

        public static List<Shown> LastFrame
        {
            get { return m_lastFrame; }
        }

        /// <summary>
        /// A tap at a screen point, origin top-left, then one frame.
        /// </summary>
        public static void Tap(float x, float y)
        {
            m_tap = new Vector2(x, y);
            Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)System.Math.Round(seconds / m_deltaTime); 0 < i; i--) {
                Frame();
            }
        }

        public static void Frame()
        {
            LoadLevel();
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours) {
                if (!behaviour.m_awoken) {
                    behaviour.m_awoken = true;
                    // Awake runs here at the start of the next frame, unlike Unity, which calls it
                    // as soon as the component is added or instantiated on an active object.
                    Call(behaviour, "Awake", new object[0]);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                if (!behaviour.m_started) {
                    behaviour.m_started = true;
                    Call(behaviour, "Start", new object[0]);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                Call(behaviour, "Update", new object[0]);
            }
            foreach (Routine routine in m_routines.ToArray()) {
                if (!routine.m_owner) {
                    m_routines.Remove(routine);
                } else if (routine.m_resume <= m_time + 1e-6) {
                    Step(routine);
                }
            }

            m_shown = new List<Shown>();
            GUI.m_tap = m_tap;
            // OnGUI is called once a frame here, unlike Unity, which calls it several times a
            // frame, once for each GUI event such as layout, repaint and input.
            foreach (MonoBehaviour behaviour in Behaviours()) {
                GUI.Begin();
                Call(behaviour, "OnGUI", new object[0]);
            }
            Camera camera = Camera.main;
            foreach (GameObject obj in m_objects) {
                GUIText guiText = obj.GetComponent<GUIText>();
                if (guiText) {
                    Show("text", guiText.text, new Rect(), obj);
                }
                Renderer renderer = obj.GetComponent<Renderer>();
                if (renderer && camera) {
                    List<string> names = new List<string>();
                    foreach (Material material in renderer.materials) {
                        names.Add(material.mainTexture ? material.mainTexture.name : "-");
                    }
                    Vector2 point = camera.WorldToScreenPoint(obj.transform.position);
                    Show("object", string.Join(" ", names), new Rect(point.x, Screen.height - point.y, 0.0f, 0.0f), obj);
                }
            }
            m_lastFrame = m_shown;

            foreach (Object obj in m_destroy) {
                Kill(obj);
            }
            m_destroy.Clear();
            LoadLevel();
            m_tap = null;
            m_time += m_deltaTime;
        }

        internal static void Show(string kind, string text, Rect rect, GameObject obj)
        {
            Shown shown = new Shown();
            shown.kind = kind;
            shown.text = text;
            shown.rect = rect;
            shown.gameObject = obj;
            m_shown.Add(shown);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject obj in m_objects) {
                foreach (Component component in obj.m_components) {
                    if (component is MonoBehaviour) {
                        behaviours.Add((MonoBehaviour)component);
                    }
                }
            }
            return behaviours;
        }

        /// <summary>
        /// Destroys every object of the current level and builds the next one.
        /// </summary>
        static void LoadLevel()
        {
            if (m_nextLevel == null) {
                return;
            }
            string name = m_nextLevel;
            m_nextLevel = null;
            foreach (GameObject obj in m_objects.ToArray()) {
                Kill(obj);
            }
            m_destroy.Clear();
            m_routines.Clear();
            // A name that was never registered throws KeyNotFoundException here, unlike Unity,
            // which logs an error and keeps the current level.
            m_levels[name]();
        }

        static void Kill(Object obj)
        {
            obj.m_destroyed = true;
            GameObject gameObject = obj as GameObject;
            if (gameObject != null) {
                m_objects.Remove(gameObject);
                foreach (Component component in gameObject.m_components) {
                    component.m_destroyed = true;
                }
            }
        }

        /// <summary>
        /// Calls the instance method of that name, private ones too, where the component has one.
        /// </summary>
        internal static void Call(Component target, string methodName, object[] args)
        {
            var key = (target.GetType(), methodName, args.Length);
            MethodInfo method;
            if (!m_methods.TryGetValue(key, out method)) {
                foreach (MethodInfo candidate in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (candidate.Name == methodName && candidate.GetParameters().Length == args.Length) {
                        method = candidate;
                    }
                }
                m_methods[key] = method;
            }
            if (method != null) {
                // An exception escapes and stops the whole frame here, unlike Unity, which logs an
                // exception from a script's message and goes on with the other scripts.
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine();
            routine.m_owner = owner;
            routine.m_body = body;
            m_routines.Add(routine);
            Step(routine);
        }

        /// <summary>
        /// Runs a coroutine to its next yield; a WaitForSeconds sets when it goes on, anything
        /// else the next frame.
        /// </summary>
        static void Step(Routine routine)
        {
            if (!routine.m_body.MoveNext()) {
                m_routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.m_body.Current as WaitForSeconds;
            routine.m_resume = m_time + (wait != null ? wait.m_seconds : m_deltaTime);
        }
    }
}
