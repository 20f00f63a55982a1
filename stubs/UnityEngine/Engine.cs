// Stand-in for Unity's player loop and services (Time, Input, Camera, PlayerPrefs, Application,
// Screen, Debug, coroutines): Unity is not on these machines. Engine.RunFrame is the stand-in's
// own entry that the host calls to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        static bool held;
        static bool down;
        static bool up;
        static KeyCode? key;

        public static Vector3 mousePosition;
        public static Vector3 acceleration;

        /// <summary>
        /// Only one key can be down per frame here: a second PressKey in the same frame replaces
        /// the first, while Unity reports every key held.
        /// </summary>
        public static bool GetKeyDown(KeyCode k)
        {
            return key == k;
        }

        /// <summary>
        /// The button index is ignored, so every index reads the one touch, while Unity reports
        /// each mouse button on its own.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up;
        }

        public static bool GetMouseButton(int button)
        {
            return held;
        }

        /// <summary>Stand-in only: a touch begins at the point and is held.</summary>
        public static void Press(Vector3 point)
        {
            mousePosition = point;
            down = !held;
            held = true;
        }

        /// <summary>Stand-in only: the held touch ends.</summary>
        public static void Release()
        {
            up = held;
            held = false;
        }

        /// <summary>Stand-in only: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode k)
        {
            key = k;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
            key = null;
        }
    }

    /// <summary>Screen units are world units here.</summary>
    public class Camera
    {
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            // Anything yielded other than WaitForSeconds resumes on the next frame, so a yielded
            // nested coroutine is not waited on, unlike Unity.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            return true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        /// <summary>The values of the file that PLAYERPREFS_FILE names, read again when it names another.</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    // Values live in a JSON file in the working directory by default rather than
                    // in Unity's platform storage; a file that is not valid JSON throws here.
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return HasKey(key) ? int.Parse(Values[key]) : 0;
        }

        public static string GetString(string key)
        {
            return HasKey(key) ? Values[key] : "";
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Application
    {
        internal static int? pendingLevel;

        public static int loadedLevel { get; private set; }

        /// <summary>Loads at the end of the frame through the builder registered for the level.</summary>
        public static void LoadLevel(int index)
        {
            pendingLevel = index;
        }

        internal static void FinishLoad()
        {
            int index = pendingLevel.Value;
            pendingLevel = null;
            foreach (GameObject o in Engine.objects)
            {
                o.destroyed = true;
            }
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            loadedLevel = index;
            Engine.levels[index]();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            Engine.quitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }
    }

    /// <summary>Stand-in only: the player loop that Unity runs.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int frame;

        /// <summary>The builder of each level's objects, by level index.</summary>
        public static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();

        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool quitRequested;

        /// <summary>The objects of the current level.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.IsGone); } }

        internal static List<Collider2D> Colliders()
        {
            return Objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled).ToList();
        }

        /// <summary>Runs one frame of dt seconds, then loads a pending level.</summary>
        public static void RunFrame(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.Awaken();
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    b.Call("Update");
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.IsGone || c.owner.gameObject.pendingDestroy)
                {
                    coroutines.Remove(c);
                }
                else if (c.frame != frame && Time.time >= c.resumeAt && !c.Step())
                {
                    coroutines.Remove(c);
                }
            }
            SendTriggerEnters();

            foreach (GameObject o in objects.Where(o => o.pendingDestroy).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            if (Application.pendingLevel != null)
            {
                Application.FinishLoad();
            }
            Input.EndFrame();
        }

        /// <summary>Both objects of each pair of colliders that began to overlap are told.</summary>
        static void SendTriggerEnters()
        {
            // Any two live colliders of different objects count here. Unity sends OnTriggerEnter2D
            // only when one collider is a trigger and a Rigidbody2D is involved, so here
            // overlapping traffic cars or buttons are told too.
            List<Collider2D> live = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (live[i].gameObject != live[j].gameObject && live[i].Overlaps(live[j]))
                    {
                        now.Add((live[i], live[j]));
                    }
                }
            }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Tell(a.gameObject, b);
                Tell(b.gameObject, a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell(GameObject target, Collider2D other)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (target.activeInHierarchy)
                {
                    b.Call("OnTriggerEnter2D", other);
                }
            }
        }
    }
}
